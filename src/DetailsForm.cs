/*
 * Shows one data block in a tool window and keeps it current as readings arrive. A caller sets
 * blockno and blocktype, then calls Populate. Populate looks the block up in the
 * semicolon-separated file in Global.csvfile and shows either the analogue panel or the
 * indication-bit grid. After that, each reading goes to UpdateAVM, which scales the raw value, or
 * to UpdateIDM, which refreshes the bit rows and adds an event row for every bit that changed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace SerialMon
{
	public class DetailsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Must be set before Populate; blockno selects configuration lines and labels events, and
		/// blocktype picks the layout.
		/// </summary>
		public long blockno;
		public datatype blocktype;
		public long value;
		public long status;
		/// <summary>
		/// Filled by Populate and used by UpdateAVM for scaling; they keep their previous value (0
		/// at first) when there is no file or no matching line.
		/// </summary>
		public long rangemin;
		public long rangemax;

        private SplitContainer splContainer;
		private System.Windows.Forms.GroupBox gbxAVM;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtRealValue;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblRangeMinus;
		private System.Windows.Forms.TextBox txtRangeMax;
		private System.Windows.Forms.TextBox txtRangeMin;
		private System.Windows.Forms.Label lblRange;
		private System.Windows.Forms.TextBox txtStatus;
		private System.Windows.Forms.TextBox txtValue;
		private System.Windows.Forms.TextBox txtUnit;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        public string[] bitnames = new string[16];
        private NineRays.Windows.Forms.Grids.Column fgcBitsBit;
        private NineRays.Windows.Forms.Grids.Column fgcBitsSD;
        private NineRays.Windows.Forms.Grids.Column fgcBitsFaulty;
        private NineRays.Windows.Forms.Grids.Column fgcBitsValue;
        private NineRays.Windows.Forms.Grids.Column fgcBitsName;
        private NineRays.Windows.Forms.Grids.DateTimeColumn fgcHistoryDateTime;
        private NineRays.Windows.Forms.Grids.Column fgcHistoryFCode;
        private NineRays.Windows.Forms.Grids.Column fgcHistoryFaulty;
        private NineRays.Windows.Forms.Grids.Column fgcHistoryValue;
        private NineRays.Windows.Forms.FlyGrid flgBits;
        public NineRays.Windows.Forms.FlyGrid fgrHistory;

        public DetailsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(DetailsForm));
            this.splContainer = new System.Windows.Forms.SplitContainer();
            this.flgBits = new NineRays.Windows.Forms.FlyGrid();
            this.fgcBitsBit = new NineRays.Windows.Forms.Grids.Column();
            this.fgcBitsSD = new NineRays.Windows.Forms.Grids.Column();
            this.fgcBitsFaulty = new NineRays.Windows.Forms.Grids.Column();
            this.fgcBitsValue = new NineRays.Windows.Forms.Grids.Column();
            this.fgcBitsName = new NineRays.Windows.Forms.Grids.Column();
            this.fgrHistory = new NineRays.Windows.Forms.FlyGrid();
            this.fgcHistoryDateTime = new NineRays.Windows.Forms.Grids.DateTimeColumn();
            this.fgcHistoryFCode = new NineRays.Windows.Forms.Grids.Column();
            this.fgcHistoryFaulty = new NineRays.Windows.Forms.Grids.Column();
            this.fgcHistoryValue = new NineRays.Windows.Forms.Grids.Column();
            this.gbxAVM = new System.Windows.Forms.GroupBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txtUnit = new System.Windows.Forms.TextBox();
            this.txtRealValue = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblRangeMinus = new System.Windows.Forms.Label();
            this.txtRangeMax = new System.Windows.Forms.TextBox();
            this.txtRangeMin = new System.Windows.Forms.TextBox();
            this.lblRange = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.splContainer.Panel1.SuspendLayout();
            this.splContainer.Panel2.SuspendLayout();
            this.splContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.flgBits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fgrHistory)).BeginInit();
            this.gbxAVM.SuspendLayout();
            this.SuspendLayout();
            // 
            // splContainer
            // 
            this.splContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splContainer.Location = new System.Drawing.Point(4, 105);
            this.splContainer.Name = "splContainer";
            this.splContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splContainer.Panel1
            // 
            this.splContainer.Panel1.Controls.Add(this.flgBits);
            // 
            // splContainer.Panel2
            // 
            this.splContainer.Panel2.Controls.Add(this.fgrHistory);
            this.splContainer.Size = new System.Drawing.Size(522, 254);
            this.splContainer.SplitterDistance = 139;
            this.splContainer.TabIndex = 3;
            // 
            // flgBits
            // 
            this.flgBits.Columns.HeadersHeight = 18;
            this.flgBits.Columns.Items.AddRange(new NineRays.Windows.Forms.Grids.Column[] {
            this.fgcBitsBit,
            this.fgcBitsSD,
            this.fgcBitsFaulty,
            this.fgcBitsValue,
            this.fgcBitsName});
            this.flgBits.Columns.Options = ((NineRays.Windows.Forms.Grids.ColumnsOptions)(((((((((NineRays.Windows.Forms.Grids.ColumnsOptions.Visible 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Movable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.ExtendToEdge) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Selectable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.PlaceHold) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Resizable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Sortable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Filterable))));
            this.flgBits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flgBits.LicenseText = resources.GetString("flgBits.LicenseText");
            this.flgBits.Location = new System.Drawing.Point(0, 0);
            this.flgBits.Name = "flgBits";
            this.flgBits.Opacity = 1;
            this.flgBits.Size = new System.Drawing.Size(522, 139);
            this.flgBits.Style = NineRays.Windows.Forms.Grids.GridStyle.Gradient;
            this.flgBits.TabIndex = 4;
            this.flgBits.Text = "flyGrid1";
            // 
            // fgcBitsBit
            // 
            this.fgcBitsBit.Caption = "Bit";
            this.fgcBitsBit.ImageKey = null;
            this.fgcBitsBit.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.fgcBitsBit.Width = 40;
            // 
            // fgcBitsSD
            // 
            this.fgcBitsSD.Caption = "S/D";
            this.fgcBitsSD.FieldName = "SD";
            this.fgcBitsSD.ImageKey = null;
            this.fgcBitsSD.Width = 40;
            // 
            // fgcBitsFaulty
            // 
            this.fgcBitsFaulty.Caption = "Faulty";
            this.fgcBitsFaulty.ImageKey = null;
            this.fgcBitsFaulty.Width = 60;
            // 
            // fgcBitsValue
            // 
            this.fgcBitsValue.Caption = "Value";
            this.fgcBitsValue.ImageKey = null;
            this.fgcBitsValue.Width = 60;
            // 
            // fgcBitsName
            // 
            this.fgcBitsName.Caption = "Name";
            this.fgcBitsName.FitMode = NineRays.Windows.Forms.Grids.ColumnFitMode.Last;
            this.fgcBitsName.ImageKey = null;
            this.fgcBitsName.Width = 315;
            // 
            // fgrHistory
            // 
            this.fgrHistory.Columns.HeadersHeight = 18;
            this.fgrHistory.Columns.Items.AddRange(new NineRays.Windows.Forms.Grids.Column[] {
            this.fgcHistoryDateTime,
            this.fgcHistoryFCode,
            this.fgcHistoryFaulty,
            this.fgcHistoryValue});
            this.fgrHistory.Columns.Options = ((NineRays.Windows.Forms.Grids.ColumnsOptions)(((((((((NineRays.Windows.Forms.Grids.ColumnsOptions.Visible 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Movable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.ExtendToEdge) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Selectable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.PlaceHold) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Resizable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Sortable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Filterable))));
            this.fgrHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fgrHistory.LicenseText = resources.GetString("fgrHistory.LicenseText");
            this.fgrHistory.Location = new System.Drawing.Point(0, 0);
            this.fgrHistory.Name = "fgrHistory";
            this.fgrHistory.Opacity = 1;
            this.fgrHistory.Size = new System.Drawing.Size(522, 111);
            this.fgrHistory.Style = NineRays.Windows.Forms.Grids.GridStyle.Gradient;
            this.fgrHistory.TabIndex = 3;
            this.fgrHistory.Text = "flyGrid1";
            // 
            // fgcHistoryDateTime
            // 
            this.fgcHistoryDateTime.Caption = "Date/Time";
            this.fgcHistoryDateTime.FieldName = "DateTime";
            this.fgcHistoryDateTime.FormatString = "yyyy-MM-dd HH:mm:ss.fff";
            this.fgcHistoryDateTime.ImageKey = null;
            this.fgcHistoryDateTime.MaxValue = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.fgcHistoryDateTime.MinValue = new System.DateTime(((long)(0)));
            this.fgcHistoryDateTime.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.fgcHistoryDateTime.Width = 134;
            // 
            // fgcHistoryFCode
            // 
            this.fgcHistoryFCode.Caption = "FCode";
            this.fgcHistoryFCode.ImageKey = null;
            // 
            // fgcHistoryFaulty
            // 
            this.fgcHistoryFaulty.Caption = "Faulty (Status)";
            this.fgcHistoryFaulty.FieldName = "Faulty";
            this.fgcHistoryFaulty.ImageKey = null;
            this.fgcHistoryFaulty.Width = 128;
            // 
            // fgcHistoryValue
            // 
            this.fgcHistoryValue.Caption = "Value";
            this.fgcHistoryValue.FitMode = NineRays.Windows.Forms.Grids.ColumnFitMode.Last;
            this.fgcHistoryValue.ImageKey = null;
            this.fgcHistoryValue.Width = 179;
            // 
            // gbxAVM
            // 
            this.gbxAVM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbxAVM.Controls.Add(this.txtName);
            this.gbxAVM.Controls.Add(this.lblName);
            this.gbxAVM.Controls.Add(this.txtUnit);
            this.gbxAVM.Controls.Add(this.txtRealValue);
            this.gbxAVM.Controls.Add(this.label3);
            this.gbxAVM.Controls.Add(this.lblRangeMinus);
            this.gbxAVM.Controls.Add(this.txtRangeMax);
            this.gbxAVM.Controls.Add(this.txtRangeMin);
            this.gbxAVM.Controls.Add(this.lblRange);
            this.gbxAVM.Controls.Add(this.txtStatus);
            this.gbxAVM.Controls.Add(this.txtValue);
            this.gbxAVM.Controls.Add(this.label2);
            this.gbxAVM.Controls.Add(this.label1);
            this.gbxAVM.Location = new System.Drawing.Point(4, 4);
            this.gbxAVM.Name = "gbxAVM";
            this.gbxAVM.Size = new System.Drawing.Size(522, 95);
            this.gbxAVM.TabIndex = 4;
            this.gbxAVM.TabStop = false;
            this.gbxAVM.Text = "Current value";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(303, 13);
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(144, 20);
            this.txtName.TabIndex = 12;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(236, 16);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 11;
            this.lblName.Text = "Name:";
            // 
            // txtUnit
            // 
            this.txtUnit.Location = new System.Drawing.Point(453, 39);
            this.txtUnit.Name = "txtUnit";
            this.txtUnit.ReadOnly = true;
            this.txtUnit.Size = new System.Drawing.Size(25, 20);
            this.txtUnit.TabIndex = 10;
            // 
            // txtRealValue
            // 
            this.txtRealValue.Location = new System.Drawing.Point(303, 39);
            this.txtRealValue.Name = "txtRealValue";
            this.txtRealValue.ReadOnly = true;
            this.txtRealValue.Size = new System.Drawing.Size(144, 20);
            this.txtRealValue.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(236, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Real value:";
            // 
            // lblRangeMinus
            // 
            this.lblRangeMinus.AutoSize = true;
            this.lblRangeMinus.Location = new System.Drawing.Point(370, 68);
            this.lblRangeMinus.Name = "lblRangeMinus";
            this.lblRangeMinus.Size = new System.Drawing.Size(10, 13);
            this.lblRangeMinus.TabIndex = 7;
            this.lblRangeMinus.Text = "-";
            this.lblRangeMinus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtRangeMax
            // 
            this.txtRangeMax.Location = new System.Drawing.Point(381, 65);
            this.txtRangeMax.Name = "txtRangeMax";
            this.txtRangeMax.ReadOnly = true;
            this.txtRangeMax.Size = new System.Drawing.Size(66, 20);
            this.txtRangeMax.TabIndex = 6;
            // 
            // txtRangeMin
            // 
            this.txtRangeMin.Location = new System.Drawing.Point(303, 65);
            this.txtRangeMin.Name = "txtRangeMin";
            this.txtRangeMin.ReadOnly = true;
            this.txtRangeMin.Size = new System.Drawing.Size(66, 20);
            this.txtRangeMin.TabIndex = 5;
            // 
            // lblRange
            // 
            this.lblRange.AutoSize = true;
            this.lblRange.Location = new System.Drawing.Point(236, 68);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(42, 13);
            this.lblRange.TabIndex = 4;
            this.lblRange.Text = "Range:";
            // 
            // txtStatus
            // 
            this.txtStatus.Location = new System.Drawing.Point(74, 65);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.Size = new System.Drawing.Size(144, 20);
            this.txtStatus.TabIndex = 3;
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(74, 39);
            this.txtValue.Name = "txtValue";
            this.txtValue.ReadOnly = true;
            this.txtValue.Size = new System.Drawing.Size(144, 20);
            this.txtValue.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Status:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Raw value:";
            // 
            // DetailsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(530, 362);
            this.Controls.Add(this.gbxAVM);
            this.Controls.Add(this.splContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DetailsForm";
            this.ShowInTaskbar = false;
            this.Text = "Details";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDetails_Closing);
            this.splContainer.Panel1.ResumeLayout(false);
            this.splContainer.Panel2.ResumeLayout(false);
            this.splContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.flgBits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fgrHistory)).EndInit();
            this.gbxAVM.ResumeLayout(false);
            this.gbxAVM.PerformLayout();
            this.ResumeLayout(false);
        }

		private void frmDetails_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}

		public void Populate()
		{
			// Both parts start hidden, so a block type other than avm or idm shows neither.
			splContainer.Panel1Collapsed = true;
			gbxAVM.Visible = false;
			if (blocktype == datatype.avm)
			{
				splContainer.Top = gbxAVM.Top + gbxAVM.Height + 4;
				gbxAVM.Visible = true;
				if (Global.csvfile != null)
				{
					gbxAVM.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
					// Stretches the panel across the form with equal side margins; without a file
					// it stays 227 wide and fixed to the left.
					gbxAVM.Width = ClientSize.Width - (gbxAVM.Left * 2);
					string name = "";
					string unit = "";
					GetPropertiesAVM(blockno, ref name, ref this.rangemin, ref this.rangemax, ref unit);
					txtName.Text = name;
					txtUnit.Text = unit;
					txtRangeMin.Text = this.rangemin.ToString();
					txtRangeMax.Text = this.rangemax.ToString();
				}
				else
				{
					gbxAVM.Anchor = (AnchorStyles.Left | AnchorStyles.Top);
					gbxAVM.Width = 227;
				}
			}

			if (blocktype == datatype.idm)
			{
				// Indication blocks have no panel, so the split starts at its left margin and
				// fills the height with equal margins.
				splContainer.Top = splContainer.Left;
				splContainer.Height = ClientSize.Height - (splContainer.Top * 2);
				if (Global.csvfile != null)
				{
					splContainer.Panel1Collapsed = false;
					for(int i=0;i<16;i++)
					{
						string name="";
						bool doubleindication=false;
						GetPropertiesIDM(blockno, i, ref name, ref doubleindication);
						string numstr=i.ToString("d2");
						string strSorD="";
						string strFaulty="";
						string strValue="";
						if (doubleindication)
						{
							strSorD="D";
							strFaulty="--";
							strValue="--";
							// A double indication takes two adjacent bits, so this extra step
							// skips the second one; a double at bit 4 gives row 04 and no row 05.
							i++;
						}
						else
						{
							strSorD="S";
							strFaulty="-";
							strValue="-";
						}
						object[] objs=new object[5];
						objs[0]=numstr;
						objs[1]=strSorD;
						objs[2]=strFaulty;
						objs[3]=strValue;
						objs[4]=name;
						NineRays.Windows.Forms.Data.Node nodenew = new NineRays.Windows.Forms.Data.Node(objs);
						this.flgBits.Rows.Items.Add(nodenew);
					}
				}
			}
		}

        /// <summary>
        /// Always returns ten fields. Up to nine semicolons are split off, the rest goes in the
        /// last field, and missing fields are empty; "AVM;12;x;Temp;0;100;C" gives seven values and
        /// three empty strings.
        /// </summary>
        private string[] SplitCSV(string txt)
		{
			string[] ret = new string[10];
			int i = 0;
			while (txt.Contains(";") && i < 9)
			{
				ret[i++] = txt.Substring(0, txt.IndexOf(";"));
				txt = txt.Substring(txt.IndexOf(";") + 1);
			}
			ret[i++] = txt;
			while (i < 10)
			{
				ret[i++] = "";
			}
			return ret;
		}

		/// <summary>
		/// Rewinds the file and stops at the first AVM line whose second field equals the block.
		/// Name, range and unit come from fields four to seven, outputs stay untouched when nothing
		/// matches, and a non-numeric range makes long.Parse throw.
		/// </summary>
		private bool GetPropertiesAVM(long block, ref string name, ref long rangemin, ref long rangemax, ref string unit)
		{
			if (Global.csvfile != null)
			{
				Global.csvfile.BaseStream.Seek(0, SeekOrigin.Begin);
				Global.csvfile.DiscardBufferedData();
				string txt;
				while ((txt = Global.csvfile.ReadLine()) != null)
				{
					string[] linearr = SplitCSV(txt);
					if (linearr[0] == "AVM" && linearr[1] == block.ToString())
					{
						name = linearr[3];
						rangemin = long.Parse(linearr[4]);
						rangemax = long.Parse(linearr[5]);
						unit = linearr[6];
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only IDM1 (single) or IDM2 (double) lines count; other types with the same block and bit
		/// are passed over.
		/// </summary>
		private bool GetPropertiesIDM(long block, int bit, ref string name, ref bool doubleindication)
		{
			if (Global.csvfile != null)
			{
				Global.csvfile.BaseStream.Seek(0, SeekOrigin.Begin);
				Global.csvfile.DiscardBufferedData();
				string txt;
				while ((txt = Global.csvfile.ReadLine()) != null)
				{
					string[] linearr = SplitCSV(txt);
					if (linearr[1] == block.ToString() && linearr[2] == bit.ToString())
					{
						if (linearr[0] == "IDM1")
						{
							name = linearr[3];
							doubleindication = false;
							return true;
						}
						if (linearr[0] == "IDM2")
						{
							name = linearr[3];
							doubleindication = true;
							return true;
						}
					}
				}
			}
			return false;
		}

		public void UpdateAVM(DateTime dt, long val, long stat)
		{
			this.value = val;
			this.status = stat;
			txtValue.Text = val.ToString();
			// Scales around the range centre: for range 0 to 100 the step is 100/4000 = 0.025 and
			// the centre 50, so raw 2000 shows 100 and raw -2000 shows 0.
			float scaled = this.rangemax - this.rangemin;
			float centre = (this.rangemax + this.rangemin) / 2f;
			scaled /= 4000;
			scaled = (scaled * val) + centre;
			txtRealValue.Text = scaled.ToString();
		}

		public void UpdateIDM(DateTime dt, long val, long stat)
		{
			long oldvalue = this.value;
			this.value = val;
			// A status of -1 keeps the stored status, so the Faulty column is filled from the
			// previous one.
			if (stat != -1)
				this.status = stat;
			foreach (NineRays.Windows.Forms.Data.Node nodeitem in this.flgBits.Rows.Items)
			{
				object[] objs=(object[])nodeitem.Value;
				int bitnum=int.Parse(objs[0].ToString());
                // Masks one bit, or two for a double row; a double at bit 4 gives mask 48, and
                // value 0x20 then reads 2.
                long bit=1;
                if (objs[1].ToString() == "D")
					bit=3;
				bit <<= bitnum;
				long data = (this.value & bit);
				data >>= bitnum;
				// Only a changed value adds an event, in the events grid's column order, with the
				// block written as block.bit.
				if (objs[3].ToString() != data.ToString())
				{
					objs[3]=data.ToString();
					object[] objs2=new object[]
					{
						dt,
						"IDM",
						blockno.ToString()+"."+bitnum.ToString(),
						"",
						data.ToString(),
						objs[4].ToString()
					};
					NineRays.Windows.Forms.Data.Node nodenew = new NineRays.Windows.Forms.Data.Node(objs2);
					Global.frmEvents.flyGrid.Rows.Items.Add(nodenew);
					if (Global.frmEvents.chkScroll.Checked && this.Visible)
					{
                        Global.frmEvents.flyGrid.Selected = nodenew;
						nodenew.Selected = false;
					}
				}
				if (status != -1)
				{
					data = (this.status & bit);
					data >>= bitnum;
					objs[2]=data.ToString();
				}
			}
		}
	}
}

/*
 * Shows a sortable, filterable grid of timestamped events under a Scroll check box and a Clear
 * button. Other windows add rows straight to the public grid, with six values per row in column
 * order: date/time, type, block number, faulty status, value and name. UpdateIDM in DetailsForm
 * also reads the public check box.
 */
using NineRays.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SerialMon
{
	public class EventsForm : System.Windows.Forms.Form
	{
		public CheckBox chkScroll;
		private Button btnClear;
		public NineRays.Windows.Forms.FlyGrid flyGrid;
		private NineRays.Windows.Forms.Grids.DateTimeColumn fgcDateTime;
		private NineRays.Windows.Forms.Grids.Column fgcType;
		private NineRays.Windows.Forms.Grids.Column fgcBlockNo;
		private NineRays.Windows.Forms.Grids.Column fgcFaulty;
		private NineRays.Windows.Forms.Grids.Column fgcValue;
		private NineRays.Windows.Forms.Grids.Column fgcName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.ListViewItem CurrentLVI;
		
		public EventsForm()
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
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(EventsForm));
            this.chkScroll = new CheckBox();
            this.btnClear = new Button();
            this.flyGrid = new FlyGrid();
            this.fgcDateTime = new NineRays.Windows.Forms.Grids.DateTimeColumn();
            this.fgcType = new NineRays.Windows.Forms.Grids.Column();
            this.fgcBlockNo = new NineRays.Windows.Forms.Grids.Column();
            this.fgcFaulty = new NineRays.Windows.Forms.Grids.Column();
            this.fgcValue = new NineRays.Windows.Forms.Grids.Column();
            this.fgcName = new NineRays.Windows.Forms.Grids.Column();
            ((System.ComponentModel.ISupportInitialize)(this.flyGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // chkScroll
            // 
            this.chkScroll.AutoSize = true;
            this.chkScroll.Checked = true;
            this.chkScroll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkScroll.Location = new System.Drawing.Point(4, 3);
            this.chkScroll.Name = "chkScroll";
            this.chkScroll.Size = new System.Drawing.Size(52, 18);
            this.chkScroll.TabIndex = 17;
            this.chkScroll.Text = "Scroll";
            this.chkScroll.UseCompatibleTextRendering = true;
            this.chkScroll.UseVisualStyleBackColor = true;
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(62, 2);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(48, 21);
            this.btnClear.TabIndex = 20;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // flyGrid
            // 
            this.flyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top 
            | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flyGrid.Columns.HeadersHeight = 18;
            this.flyGrid.Columns.Items.AddRange(new NineRays.Windows.Forms.Grids.Column[] {
            this.fgcDateTime,
            this.fgcType,
            this.fgcBlockNo,
            this.fgcFaulty,
            this.fgcValue,
            this.fgcName});
            this.flyGrid.Columns.Options = ((NineRays.Windows.Forms.Grids.ColumnsOptions)(((((((((NineRays.Windows.Forms.Grids.ColumnsOptions.Visible 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Movable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.ExtendToEdge) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Selectable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.PlaceHold) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Resizable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Sortable) 
            | NineRays.Windows.Forms.Grids.ColumnsOptions.Filterable))));
            this.flyGrid.LicenseText = resources.GetString("flyGrid.LicenseText");
            this.flyGrid.Location = new System.Drawing.Point(6, 27);
            this.flyGrid.Name = "flyGrid";
            this.flyGrid.Opacity = 1;
            this.flyGrid.Options = ((NineRays.Windows.Forms.Grids.GridOptions)((((((((((NineRays.Windows.Forms.Grids.GridOptions.AutoStoreFilter | NineRays.Windows.Forms.Grids.GridOptions.AutoStoreLayout) 
            | NineRays.Windows.Forms.Grids.GridOptions.AutoLoadFilter) 
            | NineRays.Windows.Forms.Grids.GridOptions.AutoLoadLayout) 
            | NineRays.Windows.Forms.Grids.GridOptions.EnableColumnReorder) 
            | NineRays.Windows.Forms.Grids.GridOptions.EnableColumnResize) 
            | NineRays.Windows.Forms.Grids.GridOptions.EnableHeaders) 
            | NineRays.Windows.Forms.Grids.GridOptions.EnableKeyboard) 
            | NineRays.Windows.Forms.Grids.GridOptions.EnableMouseOver) 
            | NineRays.Windows.Forms.Grids.GridOptions.EnableFocusRow) 
            | NineRays.Windows.Forms.Grids.GridOptions.RowDragMoveColumns));
            this.flyGrid.Size = new System.Drawing.Size(587, 292);
            this.flyGrid.Style = NineRays.Windows.Forms.Grids.GridStyle.Gradient;
            this.flyGrid.TabIndex = 21;
            this.flyGrid.Text = "flyGrid1";
            // 
            // fgcDateTime
            // 
            this.fgcDateTime.Caption = "Date/Time";
            this.fgcDateTime.FieldName = "DateTime";
            this.fgcDateTime.FormatString = "yyyy-MM-dd HH:mm:ss.fff";
            this.fgcDateTime.ImageKey = null;
            this.fgcDateTime.MaxValue = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.fgcDateTime.MinValue = new System.DateTime(((long)(0)));
            this.fgcDateTime.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.fgcDateTime.Width = 134;
            // 
            // fgcType
            // 
            this.fgcType.Caption = "Type";
            this.fgcType.ImageKey = null;
            this.fgcType.Width = 50;
            // 
            // fgcBlockNo
            // 
            this.fgcBlockNo.Caption = "BlockNo";
            this.fgcBlockNo.ImageKey = null;
            this.fgcBlockNo.Width = 66;
            // 
            // fgcFaulty
            // 
            this.fgcFaulty.Caption = "Faulty (Status)";
            this.fgcFaulty.FieldName = "Faulty";
            this.fgcFaulty.ImageKey = null;
            this.fgcFaulty.Width = 128;
            // 
            // fgcValue
            // 
            this.fgcValue.Caption = "Value";
            this.fgcValue.ImageKey = null;
            this.fgcValue.Width = 60;
            // 
            // fgcName
            // 
            this.fgcName.Caption = "Name";
            this.fgcName.FitMode = NineRays.Windows.Forms.Grids.ColumnFitMode.Last;
            this.fgcName.ImageKey = null;
            this.fgcName.Width = 141;
            // 
            // EventsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(598, 326);
            this.Controls.Add(this.flyGrid);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.chkScroll);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EventsForm";
            this.Text = "Events";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmEvents_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.flyGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		/// <summary>
		/// Cancelling the close and hiding keeps this one instance alive, so its rows are still
		/// there when it is shown again.
		/// </summary>
		private void frmEvents_Closing(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}

		private void btnClear_Click(object sender, System.EventArgs e)
		{
		    // Removes every event row and resets nothing else.
		    this.flyGrid.Rows.Items.Clear();
		}
	}
}

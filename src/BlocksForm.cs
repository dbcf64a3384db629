/*
 * Lists blocks in a grid, one row per block, where each row's value is an object array indexed by
 * the column fields below. Double-clicking a row opens that block's DetailsForm, kept in the same
 * array. Closing the window only hides it, so the form and its rows stay in memory and can be
 * shown again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;

using NineRays.Windows.Forms.Data;
using NineRays.Windows.Forms.Grids;

namespace SerialMon
{
	public enum protocol {none, rp570, spa};

	public class BlocksForm : System.Windows.Forms.Form
	{
		public NineRays.Windows.Forms.FlyGrid flgBlocks;
		private NineRays.Windows.Forms.Grids.Column fgcBlocksBlockNo;
		private NineRays.Windows.Forms.Grids.Column fgcBlocksType;
		private NineRays.Windows.Forms.Grids.Column fgcBlocksCount;
		private NineRays.Windows.Forms.Grids.Column fgcBlocksFaulty;
		private NineRays.Windows.Forms.Grids.Column fgcBlocksValue;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Where each value stands in a Blocks row, in the order of the grid's columns; the
		/// block's DetailsForm follows the last column.
		/// </summary>
		public readonly int columnBlocksBlockNo = 0;
		public readonly int columnBlocksCount = 2;
		public readonly int columnBlocksFaulty = 3;
		public readonly int columnBlocksValue = 4;
		/// <summary>
		/// Equals the grid's five columns, so this index points one element past the displayed
		/// values.
		/// </summary>
		public readonly int columnBlocksMax = 5;

		public BlocksForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
				if (components != null)
					components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlocksForm));
			this.flgBlocks = new NineRays.Windows.Forms.FlyGrid();
			this.fgcBlocksBlockNo = new NineRays.Windows.Forms.Grids.Column();
			this.fgcBlocksType = new NineRays.Windows.Forms.Grids.Column();
			this.fgcBlocksCount = new NineRays.Windows.Forms.Grids.Column();
			this.fgcBlocksFaulty = new NineRays.Windows.Forms.Grids.Column();
			this.fgcBlocksValue = new NineRays.Windows.Forms.Grids.Column();
			((System.ComponentModel.ISupportInitialize)(this.flgBlocks)).BeginInit();
			this.SuspendLayout();
			// 
			// flgBlocks
			// 
			this.flgBlocks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.flgBlocks.Columns.HeadersHeight = 18;
			this.flgBlocks.Columns.Items.AddRange(new NineRays.Windows.Forms.Grids.Column[] {
																								this.fgcBlocksBlockNo,
																								this.fgcBlocksType,
																								this.fgcBlocksCount,
																								this.fgcBlocksFaulty,
																								this.fgcBlocksValue});
			this.flgBlocks.Columns.Options = (NineRays.Windows.Forms.Grids.ColumnsOptions)(NineRays.Windows.Forms.Grids.ColumnsOptions.Sizable | NineRays.Windows.Forms.Grids.ColumnsOptions.ShowMovingIndicator | NineRays.Windows.Forms.Grids.ColumnsOptions.FillsLastColumn | NineRays.Windows.Forms.Grids.ColumnsOptions.Reorderable | NineRays.Windows.Forms.Grids.ColumnsOptions.MovingImage | NineRays.Windows.Forms.Grids.ColumnsOptions.ContinousColumnFollow | NineRays.Windows.Forms.Grids.ColumnsOptions.HDividers | NineRays.Windows.Forms.Grids.ColumnsOptions.VDividers);
			this.flgBlocks.LicenseText = resources.GetString("flgBlocks.LicenseText");
			this.flgBlocks.Location = new System.Drawing.Point(4, 2);
			this.flgBlocks.Name = "flgBlocks";
			this.flgBlocks.Opacity = 1;
			this.flgBlocks.Options = (NineRays.Windows.Forms.Grids.GridOptions)(NineRays.Windows.Forms.Grids.GridOptions.Sizable | NineRays.Windows.Forms.Grids.GridOptions.VerticalScrolling | NineRays.Windows.Forms.Grids.GridOptions.ShowMovingIndicator | NineRays.Windows.Forms.Grids.GridOptions.PreferLargeImage | NineRays.Windows.Forms.Grids.GridOptions.MovingImage | NineRays.Windows.Forms.Grids.GridOptions.HDividers | NineRays.Windows.Forms.Grids.GridOptions.VDividers);
			this.flgBlocks.Size = new System.Drawing.Size(464, 320);
			this.flgBlocks.Style = NineRays.Windows.Forms.Grids.GridStyle.Compact;
			this.flgBlocks.TabIndex = 1;
			this.flgBlocks.Text = "flyGrid1";
			this.flgBlocks.NodeDblClick += new NineRays.Windows.Forms.NodeClickHandler(this.flgBlocks_NodeDblClick);
			// 
			// fgcBlocksBlockNo
			// 
			this.fgcBlocksBlockNo.Caption = "Block No";
			this.fgcBlocksBlockNo.FieldName = "BlockNo";
			this.fgcBlocksBlockNo.ImageKey = null;
			this.fgcBlocksBlockNo.SortOrder = System.Windows.Forms.SortOrder.Ascending;
			// 
			// fgcBlocksType
			// 
			this.fgcBlocksType.Caption = "Type";
			this.fgcBlocksType.ImageKey = null;
			// 
			// fgcBlocksCount
			// 
			this.fgcBlocksCount.Caption = "Count";
			this.fgcBlocksCount.ImageKey = null;
			this.fgcBlocksCount.Width = 50;
			// 
			// fgcBlocksFaulty
			// 
			this.fgcBlocksFaulty.Caption = "Faulty (Status)";
			this.fgcBlocksFaulty.FieldName = "Faulty";
			this.fgcBlocksFaulty.ImageKey = null;
			this.fgcBlocksFaulty.Width = 128;
			// 
			// fgcBlocksValue
			// 
			this.fgcBlocksValue.Caption = "Value";
			this.fgcBlocksValue.FitMode = NineRays.Windows.Forms.Grids.ColumnFitMode.Fill;
			this.fgcBlocksValue.ImageKey = null;
			this.fgcBlocksValue.Width = 180;
			// 
			// BlocksForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(472, 326);
			this.Controls.Add(this.flgBlocks);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "BlocksForm";
			this.Text = "Blocks";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmBlocks_Closing);
			((System.ComponentModel.ISupportInitialize)(this.flgBlocks)).EndInit();
			this.ResumeLayout(false);

		}
		
		private void frmBlocks_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling the close and hiding instead keeps this form from being disposed.
			e.Cancel = true;
			this.Hide();
		}

		private void flgBlocks_NodeDblClick(object sender, NodeBase node, Column col)
		{
			// A null node is ignored.
			if ( node != null )
			{
				// Each row value is an object array whose element at columnBlocksMax holds that
				// block's DetailsForm; other row shapes fail the cast.
				object[]  val = (object[])node.Value;
				( (DetailsForm)val[columnBlocksMax] ).Show();
				( (DetailsForm)val[columnBlocksMax] ).BringToFront();
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			flgBlocks.Rows.RefreshNodes();
		}

	}
}

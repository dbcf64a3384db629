/*
 * The NMEA 0183 window: the time, position, speed, direction and date of the last $GPRMC sentence,
 * a tally of the GP sentence types received, and the GPS mouse Start and Stop buttons.
 */
using System;
using System.Windows.Forms;
using NineRays.Windows.Forms.Data;

namespace SerialMon
{
	public class NMEA0183Form : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTime;
		public System.Windows.Forms.TextBox txtTime;
		private System.Windows.Forms.Label lblLat;
		public System.Windows.Forms.TextBox txtLat;
		private System.Windows.Forms.Label lblLon;
		public System.Windows.Forms.TextBox txtLon;
		private System.Windows.Forms.Label lblSpeed;
		public System.Windows.Forms.TextBox txtSpeed;
		private System.Windows.Forms.Label lblDirection;
		public System.Windows.Forms.TextBox txtDirection;
		private System.Windows.Forms.Label lblDate;
		public System.Windows.Forms.TextBox txtDate;
		private System.Windows.Forms.GroupBox gbxGMouse;
		private System.Windows.Forms.Button btnGMouseStart;
		private System.Windows.Forms.Button btnGMouseStop;
		/// <summary>
		/// Each row's value is an object[] of type name, count and last time, in column order;
		/// AddMsgType reads and updates these by index, so that order and the int type of the count
		/// must stay.
		/// </summary>
		public NineRays.Windows.Forms.FlyGrid flgMsgTypes;
		private NineRays.Windows.Forms.Grids.Column fgcMsgTypesType;
		private NineRays.Windows.Forms.Grids.Column fgcMsgTypesCount;
		private NineRays.Windows.Forms.Grids.DateTimeColumn fgcMsgTypesLast;

		public NMEA0183Form()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblTime = new System.Windows.Forms.Label();
			this.txtTime = new System.Windows.Forms.TextBox();
			this.lblLat = new System.Windows.Forms.Label();
			this.txtLat = new System.Windows.Forms.TextBox();
			this.lblLon = new System.Windows.Forms.Label();
			this.txtLon = new System.Windows.Forms.TextBox();
			this.lblSpeed = new System.Windows.Forms.Label();
			this.txtSpeed = new System.Windows.Forms.TextBox();
			this.lblDirection = new System.Windows.Forms.Label();
			this.txtDirection = new System.Windows.Forms.TextBox();
			this.lblDate = new System.Windows.Forms.Label();
			this.txtDate = new System.Windows.Forms.TextBox();
			this.gbxGMouse = new System.Windows.Forms.GroupBox();
			this.btnGMouseStart = new System.Windows.Forms.Button();
			this.btnGMouseStop = new System.Windows.Forms.Button();
			this.flgMsgTypes = new NineRays.Windows.Forms.FlyGrid();
			this.fgcMsgTypesType = new NineRays.Windows.Forms.Grids.Column();
			this.fgcMsgTypesCount = new NineRays.Windows.Forms.Grids.Column();
			this.fgcMsgTypesLast = new NineRays.Windows.Forms.Grids.DateTimeColumn();
			this.gbxGMouse.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.flgMsgTypes)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTime, txtTime
			// 
			this.lblTime.AutoSize = true;
			this.lblTime.Location = new System.Drawing.Point(8, 11);
			this.lblTime.Name = "lblTime";
			this.lblTime.Text = "Time:";
			this.txtTime.Location = new System.Drawing.Point(76, 8);
			this.txtTime.Name = "txtTime";
			this.txtTime.ReadOnly = true;
			this.txtTime.Size = new System.Drawing.Size(120, 20);
			this.txtTime.TabIndex = 0;
			// 
			// lblLat, txtLat
			// 
			this.lblLat.AutoSize = true;
			this.lblLat.Location = new System.Drawing.Point(8, 37);
			this.lblLat.Name = "lblLat";
			this.lblLat.Text = "Latitude:";
			this.txtLat.Location = new System.Drawing.Point(76, 34);
			this.txtLat.Name = "txtLat";
			this.txtLat.ReadOnly = true;
			this.txtLat.Size = new System.Drawing.Size(120, 20);
			this.txtLat.TabIndex = 1;
			// 
			// lblLon, txtLon
			// 
			this.lblLon.AutoSize = true;
			this.lblLon.Location = new System.Drawing.Point(8, 63);
			this.lblLon.Name = "lblLon";
			this.lblLon.Text = "Longitude:";
			this.txtLon.Location = new System.Drawing.Point(76, 60);
			this.txtLon.Name = "txtLon";
			this.txtLon.ReadOnly = true;
			this.txtLon.Size = new System.Drawing.Size(120, 20);
			this.txtLon.TabIndex = 2;
			// 
			// lblSpeed, txtSpeed
			// 
			this.lblSpeed.AutoSize = true;
			this.lblSpeed.Location = new System.Drawing.Point(8, 89);
			this.lblSpeed.Name = "lblSpeed";
			this.lblSpeed.Text = "Speed:";
			this.txtSpeed.Location = new System.Drawing.Point(76, 86);
			this.txtSpeed.Name = "txtSpeed";
			this.txtSpeed.ReadOnly = true;
			this.txtSpeed.Size = new System.Drawing.Size(120, 20);
			this.txtSpeed.TabIndex = 3;
			// 
			// lblDirection, txtDirection
			// 
			this.lblDirection.AutoSize = true;
			this.lblDirection.Location = new System.Drawing.Point(8, 115);
			this.lblDirection.Name = "lblDirection";
			this.lblDirection.Text = "Direction:";
			this.txtDirection.Location = new System.Drawing.Point(76, 112);
			this.txtDirection.Name = "txtDirection";
			this.txtDirection.ReadOnly = true;
			this.txtDirection.Size = new System.Drawing.Size(120, 20);
			this.txtDirection.TabIndex = 4;
			// 
			// lblDate, txtDate
			// 
			this.lblDate.AutoSize = true;
			this.lblDate.Location = new System.Drawing.Point(8, 141);
			this.lblDate.Name = "lblDate";
			this.lblDate.Text = "Date:";
			this.txtDate.Location = new System.Drawing.Point(76, 138);
			this.txtDate.Name = "txtDate";
			this.txtDate.ReadOnly = true;
			this.txtDate.Size = new System.Drawing.Size(120, 20);
			this.txtDate.TabIndex = 5;
			// 
			// gbxGMouse
			// 
			this.gbxGMouse.Controls.Add(this.btnGMouseStart);
			this.gbxGMouse.Controls.Add(this.btnGMouseStop);
			this.gbxGMouse.Location = new System.Drawing.Point(8, 164);
			this.gbxGMouse.Name = "gbxGMouse";
			this.gbxGMouse.Size = new System.Drawing.Size(188, 50);
			this.gbxGMouse.Text = "GPS mouse";
			this.btnGMouseStart.Location = new System.Drawing.Point(8, 18);
			this.btnGMouseStart.Name = "btnGMouseStart";
			this.btnGMouseStart.Size = new System.Drawing.Size(80, 23);
			this.btnGMouseStart.Text = "Start";
			this.btnGMouseStart.Click += new System.EventHandler(this.btnGMouseStart_Click);
			this.btnGMouseStop.Location = new System.Drawing.Point(98, 18);
			this.btnGMouseStop.Name = "btnGMouseStop";
			this.btnGMouseStop.Size = new System.Drawing.Size(80, 23);
			this.btnGMouseStop.Text = "Stop";
			this.btnGMouseStop.Click += new System.EventHandler(this.btnGMouseStop_Click);
			// 
			// flgMsgTypes
			// 
			this.flgMsgTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.flgMsgTypes.Columns.Items.AddRange(new NineRays.Windows.Forms.Grids.Column[] {
																								  this.fgcMsgTypesType,
																								  this.fgcMsgTypesCount,
																								  this.fgcMsgTypesLast});
			this.flgMsgTypes.Location = new System.Drawing.Point(206, 8);
			this.flgMsgTypes.Name = "flgMsgTypes";
			this.flgMsgTypes.Size = new System.Drawing.Size(286, 206);
			this.fgcMsgTypesType.Caption = "Type";
			this.fgcMsgTypesType.Width = 50;
			this.fgcMsgTypesCount.Caption = "Count";
			this.fgcMsgTypesCount.Width = 60;
			this.fgcMsgTypesLast.Caption = "Last";
			this.fgcMsgTypesLast.FormatString = "yyyy-MM-dd HH:mm:ss.fff";
			this.fgcMsgTypesLast.Width = 160;
			// 
			// NMEA0183Form
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(500, 222);
			this.Controls.Add(this.flgMsgTypes);
			this.Controls.Add(this.gbxGMouse);
			this.Controls.Add(this.txtTime);
			this.Controls.Add(this.lblTime);
			this.Controls.Add(this.txtLat);
			this.Controls.Add(this.lblLat);
			this.Controls.Add(this.txtLon);
			this.Controls.Add(this.lblLon);
			this.Controls.Add(this.txtSpeed);
			this.Controls.Add(this.lblSpeed);
			this.Controls.Add(this.txtDirection);
			this.Controls.Add(this.lblDirection);
			this.Controls.Add(this.txtDate);
			this.Controls.Add(this.lblDate);
			this.Name = "NMEA0183Form";
			this.Text = "NMEA 0183";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmNMEA0183_Closing);
			this.gbxGMouse.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.flgMsgTypes)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Cancelling the close and hiding instead keeps this one instance, held in
		/// Global.frmNMEA0183, alive with its fields and tally, so it can be shown again.
		/// </summary>
		private void frmNMEA0183_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}

		public void SetFormText(ref TextBox box, string text)
		{
			box.Text = text;
		}

		/// <summary>
		/// Counts one sentence of type, received at time: one row per type, with its count and the
		/// time of the last one.
		/// </summary>
		public void AddMsgType(string type, DateTime time)
		{
			// The search is linear and the match exact and case-sensitive: a second "GPRMC" finds
			// its row and sets count 2 and the newer time, while a first "GPGGA" adds a row with
			// count 1.
			foreach (Node node in flgMsgTypes.Rows.Items)
			{
				object[] cells = (object[])node.Value;
				if ((string)cells[0] == type)
				{
					// The count is stored boxed, so it is unboxed, incremented and written back
					// into the same array.
					cells[1] = (int)cells[1] + 1;
					cells[2] = time;
					return;
				}
			}
			flgMsgTypes.Rows.Items.Add(new Node(new object[] { type, 1, time }));
		}

		private void btnGMouseStart_Click(object sender, EventArgs e)
		{
			ParserNMEA0183.SendGMouseStart();
		}

		private void btnGMouseStop_Click(object sender, EventArgs e)
		{
			ParserNMEA0183.SendGMouseStop();
		}
	}
}

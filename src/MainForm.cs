/*
 * The main window: one coloured row per telegram in the packet grid, the File and View menus that
 * the parsers add to, and the active parser's legend under the grid. A timer reads what port A
 * holds and hands it to the receive scan, which splits it into telegrams with the active parser.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using NineRays.Windows.Forms;
using NineRays.Windows.Forms.Data;
using NineRays.Windows.Forms.Grids;

namespace SerialMon
{
	public class MainForm : System.Windows.Forms.Form
	{
		private MenuStrip mnsMain;
		public ToolStripMenuItem mnuFile;
		private ToolStripMenuItem mnuFileConnect;
		private ToolStripMenuItem mnuFileDisconnect;
		private ToolStripSeparator mnuFileSep1;
		private ToolStripMenuItem mnuFileStartPolling;
		private ToolStripMenuItem mnuFileStopPolling;
		private ToolStripSeparator mnuFileSep2;
		private ToolStripMenuItem mnuFileProtocol;
		private ToolStripSeparator mnuFileSep3;
		private ToolStripSeparator mnuFileSep4;
		private ToolStripMenuItem mnuFileExit;
		public ToolStripMenuItem mnuView;
		public NineRays.Windows.Forms.FlyGrid flgPackets;
		private NineRays.Windows.Forms.Grids.Column fgcNo;
		private NineRays.Windows.Forms.Grids.DateTimeColumn fgcDateTime;
		private NineRays.Windows.Forms.Grids.Column fgcPort;
		public NineRays.Windows.Forms.Grids.Column fgcProtocolDirection;
		public NineRays.Windows.Forms.Grids.Column fgcCustom1;
		public NineRays.Windows.Forms.Grids.Column fgcCustom2;
		public NineRays.Windows.Forms.Grids.Column fgcCustom3;
		public NineRays.Windows.Forms.Grids.Column fgcCustom4;
		private NineRays.Windows.Forms.Grids.Column fgcData;
		private AsciiColumn fgcAscii;
		private HexColumn fgcHex;
		private Timer tmrReceive;
		private Timer tmrPoll;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// What has been received and not yet shown as a row.
		/// </summary>
		private Buffer buffer = new Buffer();

		public MainForm()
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
			this.components = new System.ComponentModel.Container();
			this.mnsMain = new MenuStrip();
			this.mnuFile = new ToolStripMenuItem();
			this.mnuFileConnect = new ToolStripMenuItem();
			this.mnuFileDisconnect = new ToolStripMenuItem();
			this.mnuFileSep1 = new ToolStripSeparator();
			this.mnuFileStartPolling = new ToolStripMenuItem();
			this.mnuFileStopPolling = new ToolStripMenuItem();
			this.mnuFileSep2 = new ToolStripSeparator();
			this.mnuFileProtocol = new ToolStripMenuItem();
			this.mnuFileSep3 = new ToolStripSeparator();
			this.mnuFileSep4 = new ToolStripSeparator();
			this.mnuFileExit = new ToolStripMenuItem();
			this.mnuView = new ToolStripMenuItem();
			this.flgPackets = new NineRays.Windows.Forms.FlyGrid();
			this.fgcNo = new NineRays.Windows.Forms.Grids.Column();
			this.fgcDateTime = new NineRays.Windows.Forms.Grids.DateTimeColumn();
			this.fgcPort = new NineRays.Windows.Forms.Grids.Column();
			this.fgcProtocolDirection = new NineRays.Windows.Forms.Grids.Column();
			this.fgcCustom1 = new NineRays.Windows.Forms.Grids.Column();
			this.fgcCustom2 = new NineRays.Windows.Forms.Grids.Column();
			this.fgcCustom3 = new NineRays.Windows.Forms.Grids.Column();
			this.fgcCustom4 = new NineRays.Windows.Forms.Grids.Column();
			this.fgcData = new NineRays.Windows.Forms.Grids.Column();
			this.fgcAscii = new AsciiColumn("Ascii");
			this.fgcHex = new HexColumn("Hex");
			this.tmrReceive = new Timer(this.components);
			this.tmrPoll = new Timer(this.components);
			this.mnsMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.flgPackets)).BeginInit();
			this.SuspendLayout();
			// 
			// mnsMain
			// 
			this.mnsMain.Items.AddRange(new ToolStripItem[] { this.mnuFile, this.mnuView });
			this.mnsMain.Name = "mnsMain";
			// 
			// mnuFile
			// 
			// ParserRP570 inserts its RP570 menu at index 8, between the two last separators.
			this.mnuFile.DropDownItems.AddRange(new ToolStripItem[] {
																		this.mnuFileConnect,
																		this.mnuFileDisconnect,
																		this.mnuFileSep1,
																		this.mnuFileStartPolling,
																		this.mnuFileStopPolling,
																		this.mnuFileSep2,
																		this.mnuFileProtocol,
																		this.mnuFileSep3,
																		this.mnuFileSep4,
																		this.mnuFileExit});
			this.mnuFile.Name = "mnuFile";
			this.mnuFile.Text = "&File";
			this.mnuFileConnect.Name = "mnuFileConnect";
			this.mnuFileConnect.Text = "Connect";
			this.mnuFileConnect.Click += new System.EventHandler(this.mnuFileConnect_Click);
			this.mnuFileDisconnect.Name = "mnuFileDisconnect";
			this.mnuFileDisconnect.Text = "Disconnect";
			this.mnuFileDisconnect.Click += new System.EventHandler(this.mnuFileDisconnect_Click);
			this.mnuFileStartPolling.Name = "mnuFileStartPolling";
			this.mnuFileStartPolling.Text = "Start polling";
			this.mnuFileStartPolling.Click += new System.EventHandler(this.mnuFileStartPolling_Click);
			this.mnuFileStopPolling.Name = "mnuFileStopPolling";
			this.mnuFileStopPolling.Text = "Stop polling";
			this.mnuFileStopPolling.Click += new System.EventHandler(this.mnuFileStopPolling_Click);
			this.mnuFileProtocol.Name = "mnuFileProtocol";
			this.mnuFileProtocol.Text = "Protocol";
			this.mnuFileExit.Name = "mnuFileExit";
			this.mnuFileExit.Text = "Exit";
			this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
			// 
			// mnuView
			// 
			this.mnuView.Name = "mnuView";
			this.mnuView.Text = "&View";
			// 
			// flgPackets
			// 
			this.flgPackets.Columns.Items.AddRange(new NineRays.Windows.Forms.Grids.Column[] {
																								 this.fgcNo,
																								 this.fgcDateTime,
																								 this.fgcPort,
																								 this.fgcProtocolDirection,
																								 this.fgcCustom1,
																								 this.fgcCustom2,
																								 this.fgcCustom3,
																								 this.fgcCustom4,
																								 this.fgcData,
																								 this.fgcAscii,
																								 this.fgcHex});
			this.flgPackets.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flgPackets.Name = "flgPackets";
			this.flgPackets.TabIndex = 1;
			this.fgcNo.Caption = "No";
			this.fgcNo.Width = 50;
			this.fgcDateTime.Caption = "Date/Time";
			this.fgcDateTime.FormatString = "yyyy-MM-dd HH:mm:ss.fff";
			this.fgcDateTime.Width = 134;
			this.fgcPort.Caption = "Port";
			this.fgcPort.Width = 32;
			this.fgcProtocolDirection.Caption = "Direction";
			this.fgcProtocolDirection.Width = 60;
			this.fgcData.Caption = "Data";
			this.fgcData.Width = 240;
			this.fgcAscii.Width = 240;
			this.fgcHex.Width = 240;
			// 
			// tmrReceive
			// 
			// Mono never raises SerialPort.DataReceived, so port A is read from this timer.
			this.tmrReceive.Interval = 50;
			this.tmrReceive.Enabled = true;
			this.tmrReceive.Tick += new System.EventHandler(this.tmrReceive_Tick);
			// 
			// tmrPoll
			// 
			this.tmrPoll.Interval = 1000;
			this.tmrPoll.Tick += new System.EventHandler(this.tmrPoll_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1000, 500);
			this.Controls.Add(this.flgPackets);
			this.Controls.Add(this.mnsMain);
			this.MainMenuStrip = this.mnsMain;
			this.Name = "MainForm";
			this.Text = "SerialMon";
			this.mnsMain.ResumeLayout(false);
			this.mnsMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.flgPackets)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Adds one File > Protocol entry per parser and makes the first one active.
		/// </summary>
		public void AddParsers(params ParserBase[] parsers)
		{
			foreach (ParserBase parser in parsers)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(parser.Name);
				item.Tag = parser;
				item.Click += delegate { SelectParser((ParserBase)item.Tag); };
				mnuFileProtocol.DropDownItems.Add(item);
			}
			SelectParser(parsers[0]);
		}

		/// <summary>
		/// Makes parser the active one: its entry checked, its columns and its legend alone shown.
		/// </summary>
		private void SelectParser(ParserBase parser)
		{
			Global.parser = parser;
			foreach (ToolStripMenuItem item in mnuFileProtocol.DropDownItems)
			{
				item.Checked = item.Tag == parser;
				((ParserBase)item.Tag).pnlLegend.Visible = item.Checked;
			}
			parser.SetColumns();
			flgPackets.Invalidate();
		}

		/// <summary>
		/// Adds a row to the packet grid with that back colour (Color.Empty: the grid's own) and
		/// scrolls it into view.
		/// </summary>
		public void AddPacketToGrid(object row, Color colour)
		{
			Node node = new Node(row);
			node.BackColor = colour;
			flgPackets.Rows.Items.Add(node);
			flgPackets.Selected = node;
		}

		/// <summary>
		/// The receive scan: adds the bytes to the buffer and looks for a telegram from each
		/// place in turn. The bytes before a telegram become one red garbage row; bytes that start
		/// no whole telegram yet wait for the next read.
		/// </summary>
		public void Receive(byte[] data, int count)
		{
			buffer.Add(data, count);
			for (int s = 0; s < buffer.Count; s++)
			{
				int l = Global.parser.TryBuffer(ref buffer, s, buffer.Count);
				if (l > 0)
				{
					if (s > 0)
					{
						byte[] garbage = buffer.GetBytes(0, s);
						string text = "";
						foreach (byte b in garbage)
							if (b >= 32 && b <= 126)
								text += (char)b;
						AddPacketToGrid(Packet.BuildPacket(++Global.packetcounter, DateTime.Now, "A", "", "", "", "", "", text, garbage), Color.Red);
					}
					Global.parser.AddPacket(buffer.GetBytes(s, l), DateTime.Now, Global.comportA.PortName, "A");
					buffer.Remove(s + l);
					s = -1;
				}
			}
		}

		private void tmrReceive_Tick(object sender, EventArgs e)
		{
			if (Global.comportA.IsOpen && Global.comportA.BytesToRead > 0)
			{
				byte[] data = new byte[Global.comportA.BytesToRead];
				Receive(data, Global.comportA.Read(data, 0, data.Length));
			}
		}

		/// <summary>
		/// Opens port A with the settings in App.config. A failure is shown, and the port stays
		/// closed.
		/// </summary>
		private void mnuFileConnect_Click(object sender, EventArgs e)
		{
			try
			{
				Global.comportA.PortName = ConfigurationManager.AppSettings["PortA"];
				Global.comportA.BaudRate = int.Parse(ConfigurationManager.AppSettings["BaudRate"]);
				Global.comportA.Parity = (Parity)Enum.Parse(typeof(Parity), ConfigurationManager.AppSettings["Parity"]);
				Global.comportA.DataBits = int.Parse(ConfigurationManager.AppSettings["DataBits"]);
				Global.comportA.StopBits = (StopBits)Enum.Parse(typeof(StopBits), ConfigurationManager.AppSettings["StopBits"]);
				Global.comportA.Open();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message);
			}
		}

		private void mnuFileDisconnect_Click(object sender, EventArgs e)
		{
			Global.comportA.Close();
		}

		private void mnuFileStartPolling_Click(object sender, EventArgs e)
		{
			tmrPoll.Start();
		}

		private void mnuFileStopPolling_Click(object sender, EventArgs e)
		{
			tmrPoll.Stop();
		}

		private void tmrPoll_Tick(object sender, EventArgs e)
		{
			Global.parser.DoTimer();
		}

		private void mnuFileExit_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}

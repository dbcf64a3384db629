using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace SerialMon
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Init();
			Application.Run(Global.frmMain);
		}

		/// <summary>
		/// Makes the windows, the port and the parsers. The parsers come after the main window,
		/// since their constructors add their menu entries and legend panels to it.
		/// </summary>
		public static void Init()
		{
			Global.MenuPos = 0;
			Global.packetcounter = 0;
			Global.csvfile = null;
			Global.comportA = new SerialPort();
			Global.frmEvents = new EventsForm();
			Global.frmRP570_Blocks = new BlocksForm();
			Global.frmRP570_Prefs = new PrefsForm();
			Global.frmNMEA0183 = new NMEA0183Form();
			Global.frmTime = new TimeForm();
			Global.frmMain = new MainForm();
			Global.frmMain.AddParsers(new ParserRP570(), new ParserNMEA0183(), new ParserTime());
		}
	}
}

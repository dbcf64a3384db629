using System.IO;
using System.IO.Ports;

namespace SerialMon
{
	/// <summary>
	/// The program's windows, its serial port and the state that the parsers share. Program.Init
	/// sets them.
	/// </summary>
	static class Global
	{
		public static MainForm frmMain;
		public static EventsForm frmEvents;
		public static BlocksForm frmRP570_Blocks;
		public static PrefsForm frmRP570_Prefs;
		public static NMEA0183Form frmNMEA0183;
		public static TimeForm frmTime;
		public static SerialPort comportA;
		/// <summary>
		/// The RP570 CSV name file; null until File > RP570 > Open CSV name file.
		/// </summary>
		public static StreamReader csvfile;
		/// <summary>
		/// Where the next parser inserts its entry in the View menu.
		/// </summary>
		public static int MenuPos;
		public static long packetcounter;
		/// <summary>
		/// The parser that splits and shows what is received, chosen under File > Protocol.
		/// </summary>
		public static ParserBase parser;
	}
}

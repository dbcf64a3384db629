using System;

namespace SerialMon
{
	static class Packet
	{
		/// <summary>
		/// Returns a packet grid row: its values in the order of the grid's columns, the raw bytes
		/// last, at index 9, where AsciiColumn and HexColumn read them.
		/// </summary>
		public static object BuildPacket(long counter, DateTime time, string cabledir, string direction, string custom1, string custom2, string custom3, string custom4, string text, byte[] raw)
		{
			return new object[] { counter, time, cabledir, direction, custom1, custom2, custom3, custom4, text, raw };
		}
	}
}

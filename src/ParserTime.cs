/*
 * Recognises and decodes serial time telegrams in several fixed-length layouts. TryBuffer tries
 * one validator per layout on the incoming buffer and returns the length of the first frame that
 * fits, or 0. AddPacket takes a complete frame, classifies it again from its first byte and
 * length, and pulls date and time characters from fixed offsets into year-first date text and
 * colon-separated time text before handing a row to the main form's grid. SetColumns relabels the
 * shared custom grid columns, and the constructor adds a View menu entry and a legend panel.
 */
using NineRays.Windows.Forms.Grids;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SerialMon
{
	class ParserTime : ParserBase
	{
		enum TimeProtocol
		{
			Unknown,
			MeinbergCapture,
			SAT,
			UniErlangen,
			UniErlangenPZF5xx,
			SPAbus,
			Computime,
			MeinbergStandard,
			Wharton,
			RCC8000
		}

		/// <summary>
		/// Indexed by the TimeProtocol value in AddPacket, so names must stay in enum order;
		/// Unknown at position 0 shows as "?".
		/// </summary>
		static string[] TimeProtocolNames = new string[] { "?", "Meinberg Capture", "SAT", "Uni Erlangen", "Uni Erlangen PZF5xx", "SPA-bus", "Computime", "Meinberg Standard", "Wharton", "RCC8000 Type 2" };

		private ToolStripMenuItem mnuViewTime;

		/// <summary>
		/// InitMenues uses Global.frmMain, so the main form must exist before this parser is built.
		/// </summary>
		public ParserTime()
		{
			InitMenues();
		}

		public override string Name
		{
			get
			{
				return "Time";
			}
		}
		//..................................................................

		public override void SetColumns()
		{
			// The direction column is hidden, the first three custom columns become protocol, date
			// and time, and the fourth is hidden.
			Global.frmMain.fgcProtocolDirection.Visible = false;
			// 
			// fgcCustom1
			// 
			Global.frmMain.fgcCustom1.Caption = "Protocol";
			Global.frmMain.fgcCustom1.TooltipText = "Type of time protocol.";
			Global.frmMain.fgcCustom1.Visible = true;
			Global.frmMain.fgcCustom1.Width = 110;
			Global.frmMain.fgcCustom1.TextAlign = ContentAlignment.MiddleCenter;
			//
			// fgcCustom2
			// 
			Global.frmMain.fgcCustom2.Caption = "Date";
			Global.frmMain.fgcCustom2.TooltipText = "Date.";
			Global.frmMain.fgcCustom2.Visible = true;
			Global.frmMain.fgcCustom2.Width = 66;
			// 
			// fgcCustom3
			// 
			Global.frmMain.fgcCustom3.TextAlign = ContentAlignment.MiddleLeft;
			Global.frmMain.fgcCustom3.Caption = "Time";
			Global.frmMain.fgcCustom3.TooltipText = "Time.";
			Global.frmMain.fgcCustom3.Visible = true;
			Global.frmMain.fgcCustom3.Width = 74;
			Global.frmMain.fgcCustom3.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// fgcCustom4
			// 
			Global.frmMain.fgcCustom4.Visible = false;
		}

		/// <summary>
		/// Like most validators here, it first needs the whole frame length available from start,
		/// then checks only fixed delimiter bytes, leaving digit positions and byte 2 unchecked. A
		/// match returns the frame length, 31 here; any mismatch returns 0.
		/// </summary>
		public int TryBuffer_MeinbergCapture(ref Buffer buffer, int start, int length)
		{
			if (length < 31)
				return 0;
			if (buffer[start] != (byte)'C')
				return 0;
			if (buffer[start + 1] != (byte)'H')
				return 0;
			if (buffer[start + 3] != (byte)' ')
				return 0;
			if (buffer[start + 6] != (byte)'.')
				return 0;
			if (buffer[start + 9] != (byte)'.')
				return 0;
			if (buffer[start + 12] != (byte)' ')
				return 0;
			if (buffer[start + 15] != (byte)':')
				return 0;
			if (buffer[start + 18] != (byte)':')
				return 0;
			if (buffer[start + 21] != (byte)'.')
				return 0;
			if (buffer[start + 29] != 13)
				return 0;
			if (buffer[start + 30] != 10)
				return 0;
			return 31;
		}

		/// <summary>
		/// Starts with byte 2 and ends with CR, LF and byte 3 at offsets 26 to 28; offsets 20 to 25
		/// are not checked.
		/// </summary>
		public int TryBuffer_SAT(ref Buffer buffer, int start, int length)
		{
			if (length < 29)
				return 0;
			if (buffer[start] != 2)
				return 0;
			if (buffer[start + 3] != (byte)'.')
				return 0;
			if (buffer[start + 6] != (byte)'.')
				return 0;
			if (buffer[start + 9] != (byte)'/')
				return 0;
			if (buffer[start + 11] != (byte)'/')
				return 0;
			if (buffer[start + 14] != (byte)':')
				return 0;
			if (buffer[start + 17] != (byte)':')
				return 0;
			if (buffer[start + 26] != 13)
				return 0;
			if (buffer[start + 27] != 10)
				return 0;
			if (buffer[start + 28] != 3)
				return 0;
			return 29;
		}

		/// <summary>
		/// A 66-byte frame between byte 2 and byte 3 whose ';' separators are mostly followed by a
		/// space; besides delimiters only the 'm' at 64 is checked.
		/// </summary>
		public int TryBuffer_UniErlangen(ref Buffer buffer, int start, int length)
		{
			if (length < 66)
				return 0;
			if (buffer[start] != 2)
				return 0;
			if (buffer[start + 3] != (byte)'.')
				return 0;
			if (buffer[start + 6] != (byte)'.')
				return 0;
			if (buffer[start + 9] != (byte)';')
				return 0;
			if (buffer[start + 10] != (byte)' ')
				return 0;
			if (buffer[start + 12] != (byte)';')
				return 0;
			if (buffer[start + 13] != (byte)' ')
				return 0;
			if (buffer[start + 16] != (byte)':')
				return 0;
			if (buffer[start + 19] != (byte)':')
				return 0;
			if (buffer[start + 22] != (byte) ';')
				return 0;
			if (buffer[start + 23] != (byte)' ')
				return 0;
			if (buffer[start + 27] != (byte) ':')
				return 0;
			if (buffer[start + 30] != (byte) ';')
				return 0;
			if (buffer[start + 32] != (byte)' ')
				return 0;
			if (buffer[start + 39] != (byte) ';')
				return 0;
			if (buffer[start + 49] != (byte)' ')
				return 0;
			if (buffer[start + 59] != (byte)' ')
				return 0;
			if (buffer[start + 64] != (byte)'m')
				return 0;
			if (buffer[start + 65] != 3)
				return 0;
			return 66;
		}

		/// <summary>
		/// Uses the same checks through offset 23 as the 66-byte layout but ends with byte 3 at 31;
		/// TryBuffer tries the 66-byte layout first, so a frame fitting it is never taken as this
		/// one.
		/// </summary>
		public int TryBuffer_UniErlangenPZF5xx(ref Buffer buffer, int start, int length)
		{
			if (length < 32)
				return 0;
			if (buffer[start] != 2)
				return 0;
			if (buffer[start + 3] != (byte)'.')
				return 0;
			if (buffer[start + 6] != (byte)'.')
				return 0;
			if (buffer[start + 9] != (byte)';')
				return 0;
			if (buffer[start + 10] != (byte)' ')
				return 0;
			if (buffer[start + 12] != (byte)';')
				return 0;
			if (buffer[start + 13] != (byte)' ')
				return 0;
			if (buffer[start + 16] != (byte)':')
				return 0;
			if (buffer[start + 19] != (byte)':')
				return 0;
			if (buffer[start + 22] != (byte)';')
				return 0;
			if (buffer[start + 23] != (byte)' ')
				return 0;
			if (buffer[start + 31] != 3)
				return 0;
			return 32;
		}

		/// <summary>
		/// Begins with the fixed text "&gt;900WD:" and ends with CR at 31; offsets 29 and 30 are
		/// not checked.
		/// </summary>
		public int TryBuffer_SPAbus(ref Buffer buffer, int start, int length)
		{
			if (length < 32)
				return 0;
			if (buffer[start] != (byte)'>')
				return 0;
			if (buffer[start + 1] != (byte)'9')
				return 0;
			if (buffer[start + 2] != (byte)'0')
				return 0;
			if (buffer[start + 3] != (byte)'0')
				return 0;
			if (buffer[start + 4] != (byte)'W')
				return 0;
			if (buffer[start + 5] != (byte)'D')
				return 0;
			if (buffer[start + 6] != (byte)':')
				return 0;
			if (buffer[start + 9] != (byte)'-')
				return 0;
			if (buffer[start + 12] != (byte)'-')
				return 0;
			if (buffer[start + 15] != ' ')
				return 0;
			if (buffer[start + 18] != '.')
				return 0;
			if (buffer[start + 21] != ';')
				return 0;
			if (buffer[start + 24] != (byte) '.')
				return 0;
			if (buffer[start + 28] != (byte) ':')
				return 0;
			if (buffer[start + 31] != (byte) '\r')
				return 0;
			return 32;
		}

		/// <summary>
		/// 'T' followed by seven ':'-separated two-character fields, closed by CR LF at 22 and 23.
		/// </summary>
		public int TryBuffer_Computime(ref Buffer buffer, int start, int length)
		{
			if (length < 24)
				return 0;
			if (buffer[start] != (byte)'T')
				return 0;
			if (buffer[start + 1] != (byte)':')
				return 0;
			if (buffer[start + 4] != (byte)':')
				return 0;
			if (buffer[start + 7] != (byte)':')
				return 0;
			if (buffer[start + 10] != (byte)':')
				return 0;
			if (buffer[start + 13] != (byte)':')
				return 0;
			if (buffer[start + 16] != (byte)':')
				return 0;
			if (buffer[start + 19] != (byte)':')
				return 0;
			if (buffer[start + 22] != 13)
				return 0;
			if (buffer[start + 23] != 10)
				return 0;
			return 24;
		}

		/// <summary>
		/// Byte 2, then tags 'D', 'T' and 'U', each followed by ':'. The 'D' at offset 1 is also
		/// what GetTimeProtocol uses to tell this frame from the other 32-byte frame starting with
		/// byte 2.
		/// </summary>
		public int TryBuffer_MeinbergStandard(ref Buffer buffer, int start, int length)
		{
			if (length < 32)
				return 0;
			if (buffer[start] != 2)
				return 0;
			if (buffer[start + 1] != (byte)'D')
				return 0;
			if (buffer[start + 2] != (byte)':')
				return 0;
			if (buffer[start + 5] != (byte)'.')
				return 0;
			if (buffer[start + 8] != (byte)'.')
				return 0;
			if (buffer[start + 11] != (byte)';')
				return 0;
			if (buffer[start + 12] != (byte)'T')
				return 0;
			if (buffer[start + 13] != (byte)':')
				return 0;
			if (buffer[start + 15] != (byte)';')
				return 0;
			if (buffer[start + 16] != (byte) 'U')
				return 0;
			if (buffer[start + 17] != (byte) ':')
				return 0;
			if (buffer[start + 20] !=(byte) '.')
				return 0;
			if (buffer[start + 23] != (byte) '.')
				return 0;
			if (buffer[start + 26] != (byte) ';')
				return 0;
			if (buffer[start + 31] != 3)
				return 0;
			return 32;
		}

		/// <summary>
		/// The only validator that checks digit ranges: offsets 1 to 12 must be ASCII digits, with
		/// the even offsets 2 to 10 capped as tens digits, because each two-digit field is sent
		/// units digit first.
		/// </summary>
		public int TryBuffer_Wharton(ref Buffer buffer, int start, int length)
		{
			if (length < 15)
				return 0;
			if (buffer[start] != 2)
				return 0;
			if (buffer[start + 1] < (byte)'0' || buffer[start + 1] > (byte)'9')
				return 0;
			if (buffer[start + 2] < (byte)'0' || buffer[start + 2] > (byte)'6')
				return 0;
			if (buffer[start + 3] < (byte)'0' || buffer[start + 3] > (byte)'9')
				return 0;
			if (buffer[start + 4] < (byte)'0' || buffer[start + 4] > (byte)'5')
				return 0;
			if (buffer[start + 5] < (byte)'0' || buffer[start + 5] > (byte)'9')
				return 0;
			if (buffer[start + 6] < (byte)'0' || buffer[start + 6] > (byte)'2')
				return 0;
			if (buffer[start + 7] < (byte)'0' || buffer[start + 7] > (byte)'9')
				return 0;
			if (buffer[start + 8] < (byte)'0' || buffer[start + 8] > (byte)'3')
				return 0;
			if (buffer[start + 9] < (byte)'0' || buffer[start + 9] > (byte)'9')
				return 0;
			if (buffer[start + 10] < (byte)'0' || buffer[start + 10] > (byte)'2')
				return 0;
			if (buffer[start + 11] < (byte)'0' || buffer[start + 11] > (byte)'9')
				return 0;
			if (buffer[start + 12] < (byte)'0' || buffer[start + 12] > (byte)'9')
				return 0;
			if (buffer[start + 13] < (byte)'0' || buffer[start + 13] > (byte)'?')
				return 0;
			if (buffer[start + 14] != 3)
				return 0;
			return 15;
		}

		/// <summary>
		/// No start byte is checked, only delimiters and CR LF at 29 and 30; running it last in
		/// TryBuffer lets every layout with a start byte claim a frame first.
		/// </summary>
		public int TryBuffer_RCC8000(ref Buffer buffer, int start, int length)
		{
			if (length < 31)
				return 0;
			if (buffer[start + 2] != (byte) '/')
				return 0;
			if (buffer[start + 5] != (byte) '/')
				return 0;
			if (buffer[start + 8] != (byte) '.')
				return 0;
			if (buffer[start + 11] != (byte) '/')
				return 0;
			if (buffer[start + 14] != (byte) '/')
				return 0;
			if (buffer[start + 17] != (byte) '/')
				return 0;
			if (buffer[start + 20] != (byte) ' ')
				return 0;
			if (buffer[start + 24] != (byte) ' ')
				return 0;
			if (buffer[start + 26] != (byte) ' ')
				return 0;
			if (buffer[start + 28] != (byte) ' ')
				return 0;
			if (buffer[start + 29] != 13)
				return 0;
			if (buffer[start + 30] != 10)
				return 0;
			return 31;
		}

		//..................................................................
		public override int TryBuffer(ref Buffer buffer, int start, int length)
		{
			// Validators run in this fixed order, and the first nonzero result is returned, so a
			// frame fitting two layouts gets the earlier one's length. 0 means no layout fits at
			// start with the bytes available.
			int l = 0;

			// MeinbergCapture

			l = TryBuffer_MeinbergCapture(ref buffer, start, length);
			if (l != 0)
				return l;

			// SAT

			l = TryBuffer_SAT(ref buffer, start, length);
			if (l != 0)
				return l;

			// UniErlangen

			l = TryBuffer_UniErlangen(ref buffer, start, length);
			if (l != 0)
				return l;

			// UniErlangenPZF5xx

			l = TryBuffer_UniErlangenPZF5xx(ref buffer, start, length);
			if (l != 0)
				return l;

			// SPAbus

			l = TryBuffer_SPAbus(ref buffer, start, length);
			if (l != 0)
				return l;

			// Computime

			l = TryBuffer_Computime(ref buffer, start, length);
			if (l != 0)
				return l;

			// MeinbergStandard

			l = TryBuffer_MeinbergStandard(ref buffer, start, length);
			if (l != 0)
				return l;

			// Wharton

			l = TryBuffer_Wharton(ref buffer, start, length);
			if (l != 0)
				return l;

			// RCC 8000

			l = TryBuffer_RCC8000(ref buffer, start, length);
			if (l != 0)
				return l;


			// End ______________________________________

			return 0;
		}

		private bool PrintableChar(byte b)
		{
			// printable characters, from space (32) to tilde (126)

			if (b < 32)
				return false;
			if (b > 126)
				return false;
			return true;
		}

		/// <summary>
		/// Classifies a frame cut out by TryBuffer from only its first byte and its total length,
		/// so these lengths must match the validators' lengths. For example, a 15-byte frame
		/// starting with byte 2 whose second byte is not 'D' is classed as Wharton.
		/// </summary>
		private TimeProtocol GetTimeProtocol(ref byte[] packet)
		{
			// meinberg capture

			if (packet[0] == (byte)'C')
				return TimeProtocol.MeinbergCapture;

			// SPAbus

			if (packet[0] == (byte)'>')
				return TimeProtocol.SPAbus;

			// Computime

			if (packet[0] == 'T')
				return TimeProtocol.Computime;

			// SAT, UniErlangen, Meinberg, RCC8000

			if (packet[0] == 2)
			{
				// Meinberg Standard

				if (packet[1] == (byte)'D')
					return TimeProtocol.MeinbergStandard;

				// Both 32-byte layouts start with byte 2, but the 'D' test above has already taken
				// one of them, so a 32-byte frame reaching here is the PZF5xx kind.
				if (packet.Length == 29)
					return TimeProtocol.SAT;

				if (packet.Length == 32)
					return TimeProtocol.UniErlangenPZF5xx;

				if (packet.Length == 66)
					return TimeProtocol.UniErlangen;

				if (packet.Length == 15)
					return TimeProtocol.Wharton;
			}

			// fall through

			if (packet[29] == 13)
				return TimeProtocol.RCC8000;

			return TimeProtocol.Unknown;
		}

		/// <summary>
		/// Chooses the century from the tens digit of a two-digit year: '8' gives "19" and '3'
		/// gives "20".
		/// </summary>
		string FourDigitYear(char y)
		{
			if (y >= '5')
				return "19";
			else
				return "20";
		}

		/// <summary>
		/// The fields at 4, 7 and 10 come out in reverse order, year first with its century, and
		/// the seven characters at 22 to 28 become the fraction after the dot.
		/// </summary>
		private void Analyze_MeinbergCapture(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			datetxt = FourDigitYear((char)packet[10]) + (char)packet[10] + (char)packet[11]; 
			datetxt += "-" + (char)packet[7] + (char)packet[8];
			datetxt += "-" + (char)packet[4] + (char)packet[5];

			timetxt = "" + (char)packet[13] + (char)packet[14];
			timetxt += ":" + (char)packet[16] + (char)packet[17];
			timetxt += ":" + (char)packet[19] + (char)packet[20];
			timetxt += "." + (char)packet[22] + (char)packet[23] + (char)packet[24] + (char)packet[25] + (char)packet[26] + (char)packet[27] + (char)packet[28];
		}

		/// <summary>
		/// Same date offsets as the other frames starting with byte 2; the field at 10 between the
		/// '/' separators is skipped.
		/// </summary>
		private void Analyze_SAT(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			datetxt = FourDigitYear((char)packet[7]) + (char)packet[7] + (char)packet[8]; 
			datetxt += "-" + (char)packet[4] + (char)packet[5];
			datetxt += "-" + (char)packet[1] + (char)packet[2];

			timetxt = "" + (char)packet[12] + (char)packet[13];
			timetxt += ":" + (char)packet[15] + (char)packet[16];
			timetxt += ":" + (char)packet[18] + (char)packet[19];
		}

		/// <summary>
		/// Only the date and the three time fields are taken; the character at 11 and everything
		/// from 22 onward are not shown.
		/// </summary>
		private void Analyze_UniErlangen(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			datetxt = FourDigitYear((char)packet[7]) + (char)packet[7] + (char)packet[8]; 
			datetxt += "-" + (char)packet[4] + (char)packet[5];
			datetxt += "-" + (char)packet[1] + (char)packet[2];

			timetxt = "" + (char)packet[14] + (char)packet[15];
			timetxt += ":" + (char)packet[17] + (char)packet[18];
			timetxt += ":" + (char)packet[20] + (char)packet[21];
		}

		/// <summary>
		/// Offsets are identical to Analyze_UniErlangen because both layouts share their first 24
		/// bytes.
		/// </summary>
		private void Analyze_UniErlangenPZF5xx(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			datetxt = FourDigitYear((char)packet[7]) + (char)packet[7] + (char)packet[8]; 
			datetxt += "-" + (char)packet[4] + (char)packet[5];
			datetxt += "-" + (char)packet[1] + (char)packet[2];

			timetxt = "" + (char)packet[14] + (char)packet[15];
			timetxt += ":" + (char)packet[17] + (char)packet[18];
			timetxt += ":" + (char)packet[20] + (char)packet[21];
		}

		/// <summary>
		/// The date fields are already year first at 7, 10 and 13, so only the century is added;
		/// the three characters after the dot at 24 become the fraction.
		/// </summary>
		private void Analyze_SPAbus(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			datetxt = FourDigitYear((char)packet[7]) + (char)packet[7] + (char)packet[8];
			datetxt += "-" + (char)packet[10] + (char)packet[11];
			datetxt += "-" + (char)packet[13] + (char)packet[14];

			timetxt = "" + (char)packet[16] + (char)packet[17];
			timetxt += ":" + (char)packet[19] + (char)packet[20];
			timetxt += ":" + (char)packet[22] + (char)packet[23];
			timetxt += "." + (char)packet[25] + (char)packet[26] + (char)packet[27];
		}

		/// <summary>
		/// The date is year first at 2, 5 and 8; the field at 11 and 12 is skipped and the time
		/// comes from 14 to 21.
		/// </summary>
		private void Analyze_Computime(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			datetxt = FourDigitYear((char)packet[2]) + (char)packet[2] + (char)packet[3]; 
			datetxt += "-" + (char)packet[5] + (char)packet[6];
			datetxt += "-" + (char)packet[8] + (char)packet[9];

			timetxt = "" + (char)packet[14] + (char)packet[15];
			timetxt += ":" + (char)packet[17] + (char)packet[18];
			timetxt += ":" + (char)packet[20] + (char)packet[21];
		}

		/// <summary>
		/// Reads the date after "D:" and the time after "U:"; the value after "T:" at 14 is not
		/// shown.
		/// </summary>
		private void Analyze_MeinbergStandard(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			datetxt = FourDigitYear((char)packet[9]) + (char)packet[9] + (char)packet[10]; 
			datetxt += "-" + (char)packet[6] + (char)packet[7];
			datetxt += "-" + (char)packet[3] + (char)packet[4];

			timetxt = "" + (char)packet[18] + (char)packet[19];
			timetxt += ":" + (char)packet[21] + (char)packet[22];
			timetxt += ":" + (char)packet[24] + (char)packet[25];
		}

		/// <summary>
		/// Each pair is read high offset first because units come before tens. For example, bytes
		/// '5' at 1 and '3' at 2 give seconds "35", and the year comes from 12 then 11.
		/// </summary>
		private void Analyze_Wharton(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			datetxt = FourDigitYear((char)packet[12]) + (char)packet[12] + (char)packet[11]; 
			datetxt += "-" + (char)packet[10] + (char)packet[9];
			datetxt += "-" + (char)packet[8] + (char)packet[7];

			timetxt = "" + (char)packet[6] + (char)packet[5];
			timetxt += ":" + (char)packet[4] + (char)packet[3];
			timetxt += ":" + (char)packet[2] + (char)packet[1];
		}

		/// <summary>
		/// The time comes first here, at offsets 0 to 10 with hundredths after the dot. The date
		/// dd/mm/yy follows at offsets 12 to 19.
		/// </summary>
		private void Analyze_RCC8000(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
			// The frame separates fields with '/', but the output uses '-' for the date and ':'
			// for the time, matching the other protocols.
			datetxt = FourDigitYear((char)packet[18]) + (char)packet[18] + (char)packet[19]; 
			datetxt += "-" + (char)packet[15] + (char)packet[16];
			datetxt += "-" + (char)packet[12] + (char)packet[13];

			timetxt = "" + (char)packet[0] + (char)packet[1];
			timetxt += ":" + (char)packet[3] + (char)packet[4];
			timetxt += ":" + (char)packet[6] + (char)packet[7];
			timetxt += "." + (char)packet[9] + (char)packet[10];
		}

		/// <summary>
		/// Leaves the date and time as the empty strings AddPacket started with.
		/// </summary>
		private void Analyze_Unknown(ref byte[] packet, ref string datetxt, ref string timetxt)
		{
		}

		/// <summary>
		/// Builds one grid row per frame: a printable-only text copy, the protocol name, decoded
		/// date and time, and the raw bytes.
		/// </summary>
		public override void AddPacket(byte[] packet, DateTime dt, string portname, string cabledir)
		{
			Color c = Color.Empty;
			string packettxt = "";

			// ascii

			foreach (byte b in packet)
			{
				// Control bytes such as the framing 2, 3, CR and LF are left out, so the text can
				// be shorter than the frame.
				if (PrintableChar(b))
				{
					packettxt += ((char)b);
				}
			}

			// detect protocol

			TimeProtocol timeprotocol = GetTimeProtocol(ref packet);
			string ptname = TimeProtocolNames[(int)timeprotocol];

			// analyze

			string datetxt = "";
			string timetxt = "";
			// Every enum member has a case, and each decoder writes its results through ref into
			// datetxt and timetxt.
			switch (timeprotocol)
			{
				case TimeProtocol.MeinbergCapture:
					Analyze_MeinbergCapture(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.SAT:
					Analyze_SAT(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.UniErlangen:
					Analyze_UniErlangen(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.UniErlangenPZF5xx:
					Analyze_UniErlangenPZF5xx(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.SPAbus:
					Analyze_SPAbus(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.Computime:
					Analyze_Computime(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.MeinbergStandard:
					Analyze_MeinbergStandard(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.Wharton:
					Analyze_Wharton(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.RCC8000:
					Analyze_RCC8000(ref packet, ref datetxt, ref timetxt);
					break;
				case TimeProtocol.Unknown:
					Analyze_Unknown(ref packet, ref datetxt, ref timetxt);
					break;
			}

			// add row and fields

			Global.frmMain.AddPacketToGrid(
					Packet.BuildPacket(++Global.packetcounter, dt, cabledir, "", ptname, datetxt, timetxt, "", packettxt, packet),
					c);
		}

		/// <summary>
		/// Inserts the menu item at Global.MenuPos and then advances it, so the next item inserted
		/// this way goes after this one. It also builds the legend panel and adds it to the main
		/// form.
		/// </summary>
		private void InitMenues()
		{
			this.mnuViewTime = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuViewTime.Name = "mnuViewTime";
			this.mnuViewTime.Size = new System.Drawing.Size(132, 22);
			this.mnuViewTime.Text = "Time";
			this.mnuViewTime.Click += new EventHandler(mnuViewTime_Click);
			Global.frmMain.mnuView.DropDownItems.Insert(Global.MenuPos++, mnuViewTime);
			this.pnlLegend = CreateLegendPanel(
				new PanelItem(Color.White, "Normal"),
				new PanelItem(Color.Red, "Garbage"),
				new PanelItem(Color.Magenta, "Checksum error"),
				new PanelItem(Color.Yellow, "Comment"));
			Global.frmMain.Controls.Add(this.pnlLegend);
		}

		/// <summary>
		/// Shows the shared time window and brings it in front of other windows.
		/// </summary>
		void mnuViewTime_Click(object sender, EventArgs e)
		{
			Global.frmTime.Show();
			Global.frmTime.BringToFront();
		}
	}
}

/*
 * These tests select the Time protocol from the File menu and feed one ASCII telegram per format.
 * Each format must give one row with its protocol name, the date and the time, and the raw bytes
 * in cell 9.
 */
using System;
using System.Text;
using Xunit;

namespace SerialMon.Tests
{
	public class ParserTimeTests : ProgramTest
	{
		[Theory]
		[InlineData("CH0 18.12.26 12:34:56.1234567\r\n", "Meinberg Capture", "12:34:56.1234567")]
		[InlineData("\u000218.12.26/4/12:34:56 MEZ  \r\n\u0003", "SAT", "12:34:56")]
		[InlineData("\u000218.12.26; 5; 12:34:56; +01:00;x 48.123;012345678 012345678 1234m\u0003", "Uni Erlangen", "12:34:56")]
		[InlineData("\u000218.12.26; 5; 12:34:56; 1234567\u0003", "Uni Erlangen PZF5xx", "12:34:56")]
		[InlineData(">900WD:26-12-18 12.34;56.789:00\r", "SPA-bus", "12:34:56.789")]
		[InlineData("T:26:12:18:05:12:34:56\r\n", "Computime", "12:34:56")]
		[InlineData("\u0002D:18.12.26;T:5;U:12.34.56;    \u0003", "Meinberg Standard", "12:34:56")]
		[InlineData("\u00026543218121625\u0003", "Wharton", "12:34:56")]
		[InlineData("12/34/56.78/18/12/26 UTC 1 2 \r\n", "RCC8000 Type 2", "12:34:56.78")]
		public void EachFormatGivesItsProtocolDateAndTime(string telegram, string protocol, string time)
		{
			SelectProtocol("Time");
			Receive(telegram);
			Assert.Equal(1, PacketCount);
			// Every sample encodes 2026-12-18 at 12:34:56, though each format orders its date
			// fields differently.
			Assert.Equal(new object[] { protocol, "2026-12-18", time }, new[] { PacketRow(0)[4], PacketRow(0)[5], PacketRow(0)[6] });
			Assert.Equal(Encoding.ASCII.GetBytes(telegram), PacketRow(0)[9]);
		}

		[Fact]
		public void AnUnknownTelegramGivesAQuestionMark()
		{
			SelectProtocol("Time");
			// Calls AddPacket directly, skipping Receive, with 31 'x' bytes. A telegram that
			// matches no format gives "?" and empty date and time cells.
			Global.parser.AddPacket(Encoding.ASCII.GetBytes(new string('x', 31)), DateTime.Now, "", "A");
			Assert.Equal(new object[] { "?", "", "" }, new[] { PacketRow(0)[4], PacketRow(0)[5], PacketRow(0)[6] });
		}
	}
}

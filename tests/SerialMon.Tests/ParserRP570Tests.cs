/*
 * These tests feed RP570 frames through the main form's receive path and check what they produce
 * in four places: the packet grid, the Blocks form, each block's details form and the events grid.
 * Block finds a Blocks-grid row by the text in its first cell. Details casts that row's cell at
 * columnBlocksMax to the block's details form. Find searches nested controls by name and needs
 * exactly one match.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NineRays.Windows.Forms;
using Xunit;

namespace SerialMon.Tests
{
	public class ParserRP570Tests : ProgramTest
	{
		static object[] Block(string number)
		{
			// Single throws if no row or more than one row carries the number, so a block that was
			// never created or was created twice fails the test.
			return Global.frmRP570_Blocks.flgBlocks.Rows.Items.Select(node => (object[])node.Value).Single(cells => (string)cells[0] == number);
		}

		static DetailsForm Details(string number)
		{
			return (DetailsForm)Block(number)[Global.frmRP570_Blocks.columnBlocksMax];
		}

		static T Find<T>(Control form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).Single();
		}

		[Fact]
		public void CommandAndResponseWithAWrongChecksum()
		{
			// Fixed builds a valid sum, so this SCI command is accepted. The next frame has a sum
			// byte of 0x00 where Fixed(1, 0x00) would put 0x01, so it is the wrong-checksum
			// response.
			Receive(Fixed(1, 0x3f));
			Receive(0x10, 0x01, 0x00, 0x00, 0x16);
			Assert.Equal(new object[] { "A", "CC→RTU", "1", "SCI", "0", "D" }, PacketRow(0).Skip(2).Take(6));
			Assert.Equal(Color.Empty, Global.frmMain.flgPackets.Rows.Items[0].BackColor);
			Assert.Equal(new object[] { "RTU→CC", "1", "CCR1", "", "" }, PacketRow(1).Skip(3).Take(5));
			// Only the response row with the bad sum turns orange; the command row keeps
			// Color.Empty.
			Assert.Equal(Color.Orange, Global.frmMain.flgPackets.Rows.Items[1].BackColor);
		}

		[Fact]
		public void ValueTelegramsFillTheBlocksAndTheirHistory()
		{
			Receive(Variable(1, 0x30, 5, 0x00, 0x12));                 // IDM P1: block 5 = 0x0012
			Receive(Variable(1, 0x34, 5, 0x00, 0x01, 0x00, 0x13));     // IDS P1: status 1, 0x0013
			Receive(Variable(1, 0x2c, 7, 0x02, 0x0f, 0xff));           // AVS P1: status 2, 0xFFF
			Receive(Variable(1, 0x28, 9, 0x2a, 0xbc, 0xde, 0xf0));     // AVM P1: blocks 9 and 10
			// The history count of 2 counts the IDM and then the IDS update of block 5; the third
			// and fourth cells show status and value as 16 binary digits.
			Assert.Equal(new object[] { "B0005", "Binary", 2, "0000000000000001", "0000000000010011" }, Block("B0005").Take(5));
			Assert.Equal(new object[] { "A0007", "Analog", 1, "High Alarm Zone", "0xFFF -2048" }, Block("A0007").Take(5));
			Assert.Equal(new object[] { "A0009", "Analog", 1, "", "0xABC  -701" }, Block("A0009").Take(5));
			Assert.Equal("0xDEF -1520", Block("A0010")[4]);
			// Row 3 is the fourth telegram, the AVM frame, whose text lists both blocks with
			// two-digit numbers.
			Assert.Equal("Pri 1. 09=0xABC  -701 10=0xDEF -1520 ", PacketRow(3)[8]);

			FlyGrid history = Details("B0005").fgrHistory;
			Assert.Equal(2, history.Rows.Items.Count);
			// Row 1 is the later IDS update; Skip(1) drops the first cell.
			Assert.Equal(new object[] { FCode.ids_p1, "0000000000000001", "0000000000010011" }, Row(history, 1).Skip(1));

			// A double-click on a Blocks row shows that block's details form.
			typeof(BlocksForm).GetMethod("flgBlocks_NodeDblClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(Global.frmRP570_Blocks, new object[] { Global.frmRP570_Blocks.flgBlocks, Global.frmRP570_Blocks.flgBlocks.Rows.Items[0], null });
			Assert.True(Details("B0005").Visible);
		}

		[Fact]
		public void IndicationWithStatusCCR1Response()
		{
			// Control 0x8c carries the IDS layout: block 5, status 0x0001, value 0x0021. The text
			// puts the value first and the status in parentheses.
			Receive(Variable(1, 0x8c, 5, 0x00, 0x01, 0x00, 0x21));
			Assert.Equal(new object[] { "IDS CCR1", "", "", "CCR1. 05=0021 (0001) " }, PacketRow(0).Skip(5).Take(4));
			Assert.Equal("0000000000100001", Block("B0005")[4]);
		}

		[Fact]
		public void TheCsvNameFileNamesBitsScalesValuesAndLogsEvents()
		{
			string path = Path.GetTempFileName();
			// Longer than the reader's buffer, so each lookup must read the file from its top again.
			File.WriteAllLines(path, new[] { "IDM1;5;0;Breaker open", "AVM;7;;Temperature;0;100;C", "IDM2;5;4;Switch position" }
				.Concat(Enumerable.Range(0, 100).Select(i => "IDM1;99;" + i + ";Spare")));
			// The parser reads names and ranges from Global.csvfile.
			Global.csvfile = new StreamReader(path);

			Receive(Variable(1, 0x2c, 7, 0x00, 0x08, 0x30));           // AVS: 0x830 is -49
			TextBox realValue = Find<TextBox>(Details("A0007"), "txtRealValue");
			// Both readings fit a linear map of -2000..2000 onto the CSV row's 0..100: (-49 +
			// 2000) / 4000 * 100 = 48.775, and 2000 gives 100.
			Assert.Equal(48.775, double.Parse(realValue.Text), 3);
			Assert.Equal("Temperature", Find<TextBox>(Details("A0007"), "txtName").Text);
			Receive(Variable(1, 0x2c, 7, 0x00, 0x07, 0xd0));           // 2000 is the range's top
			Assert.Equal(100.0, double.Parse(realValue.Text), 3);

			Receive(Variable(1, 0x30, 5, 0x00, 0x21));
			FlyGrid bits = Find<FlyGrid>(Details("B0005"), "flgBits");
			// The IDM2 entry makes bit 04 a two-bit row, so bit 05 has no row of its own. That
			// leaves 15 rows for 16 bits, and row 5 is bit 06.
			Assert.Equal(15, bits.Rows.Items.Count);
			Assert.Equal(new object[] { "00", "S", "0", "1", "Breaker open" }, Row(bits, 0));
			Assert.Equal(new object[] { "04", "D", "0", "2", "Switch position" }, Row(bits, 4));
			Assert.Equal("06", Row(bits, 5)[0]);
			FlyGrid events = Global.frmEvents.flyGrid;
			// The first value logs one event per bit row.
			Assert.Equal(15, events.Rows.Items.Count);

			// Only the bit that changed logs an event, and a shown details form scrolls to it.
			Details("B0005").Show();
			// 0x21 to 0x20 clears only bit 0.
			Receive(Variable(1, 0x30, 5, 0x00, 0x20));
			Assert.Equal(16, events.Rows.Items.Count);
			Assert.Equal(new object[] { "IDM", "5.0", "", "0", "Breaker open" }, Row(events, 15).Skip(1));
			Assert.Same(events.Rows.Items[15], events.Selected);
			Global.csvfile.Dispose();
			File.Delete(path);
		}
	}
}

using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SerialMon.Tests
{
	public class MainFormTests : ProgramTest
	{
		[Fact]
		public void StartJoinsTheParsersMenusAndLegends()
		{
			MainForm main = Global.frmMain;
			main.Show();
			Assert.Equal(new[] { "RP570", "NMEA 0183", "Time" }, main.mnuView.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
			ToolStripMenuItem viewRP570 = Item(main.mnuView, "RP570");
			Assert.Equal(new[] { "Blocks", "Events", "Prefs" }, viewRP570.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));
			Assert.Equal("Open CSV name file", Item(main.mnuFile, "RP570").DropDownItems[0].Text);
			Item(viewRP570, "Events").PerformClick();
			Assert.True(Global.frmEvents.Visible);

			Assert.Equal("RP570", Global.parser.Name);
			SelectProtocol("Time");
			Assert.Equal("Time", Global.parser.Name);
			Assert.Equal(new[] { "Protocol", "Date", "Time" }, new[] { main.fgcCustom1.Caption, main.fgcCustom2.Caption, main.fgcCustom3.Caption });
			Assert.False(main.fgcCustom4.Visible);
			Assert.Equal(new[] { Global.parser.pnlLegend }, main.Controls.OfType<Panel>().Where(panel => panel.Visible));
			Assert.True(Item(Item(main.mnuFile, "Protocol"), "Time").Checked);
			Assert.False(Item(Item(main.mnuFile, "Protocol"), "RP570").Checked);
		}

		[Fact]
		public void BytesBeforeATelegramBecomeOneRedGarbageRow()
		{
			Receive(new byte[] { (byte)'x', 0x01, (byte)'y' }.Concat(Fixed(1, 0x3f)).ToArray());
			Assert.Equal(2, PacketCount);
			Assert.Equal(Color.Red, Global.frmMain.flgPackets.Rows.Items[0].BackColor);
			Assert.Equal("xy", PacketRow(0)[8]);
			Assert.Equal(new byte[] { (byte)'x', 0x01, (byte)'y' }, PacketRow(0)[9]);
			Assert.Equal("SCI", PacketRow(1)[5]);
			Assert.Equal(Fixed(1, 0x3f), PacketRow(1)[9]);
		}

		[Fact]
		public void ATelegramSplitOverTwoReadsGivesOneRow()
		{
			byte[] frame = Fixed(1, 0x3f);
			Receive(frame.Take(3).ToArray());
			Assert.Equal(0, PacketCount);
			Receive(frame.Skip(3).ToArray());
			Assert.Equal(1, PacketCount);
			Assert.Equal(1L, PacketRow(0)[0]);
			Assert.Equal("SCI", PacketRow(0)[5]);
		}
	}
}

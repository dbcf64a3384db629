using System.Linq;
using System.Text;
using System.Windows.Forms;
using NineRays.Windows.Forms;
using Xunit;

// WinForms is not thread-safe: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SerialMon.Tests
{
	/// <summary>
	/// Each test starts from the program as Program.Main joins it, and feeds it as its receive
	/// timer does.
	/// </summary>
	public abstract class ProgramTest
	{
		protected ProgramTest()
		{
			Program.Init();
		}

		protected static object[] Row(FlyGrid grid, int index)
		{
			return (object[])grid.Rows.Items[index].Value;
		}

		protected static object[] PacketRow(int index)
		{
			return Row(Global.frmMain.flgPackets, index);
		}

		protected static int PacketCount
		{
			get { return Global.frmMain.flgPackets.Rows.Items.Count; }
		}

		protected static void Receive(params byte[] data)
		{
			Global.frmMain.Receive(data, data.Length);
		}

		protected static void Receive(string text)
		{
			Receive(Encoding.ASCII.GetBytes(text));
		}

		protected static ToolStripMenuItem Item(ToolStripMenuItem menu, string text)
		{
			return menu.DropDownItems.OfType<ToolStripMenuItem>().First(item => item.Text == text);
		}

		protected static void SelectProtocol(string name)
		{
			Item(Item(Global.frmMain.mnuFile, "Protocol"), name).PerformClick();
		}

		/// <summary>
		/// An RP570 fixed frame: 0x10, address, control, their sum, 0x16.
		/// </summary>
		protected static byte[] Fixed(byte rtu, byte control)
		{
			return new byte[] { 0x10, rtu, control, (byte)(rtu + control), 0x16 };
		}

		/// <summary>
		/// An RP570 variable frame around data (address, control, payload), with its sum.
		/// </summary>
		protected static byte[] Variable(params byte[] data)
		{
			byte sum = 0;
			foreach (byte b in data)
				sum += b;
			byte length = (byte)data.Length;
			return new byte[] { 0x68, length, length, 0x68 }.Concat(data).Concat(new byte[] { sum, 0x16 }).ToArray();
		}
	}
}

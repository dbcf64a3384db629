using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SerialMon.Tests
{
	/// <summary>
	/// The serial jobs over the stand-in line, stubs/serial-line: the program opens App.config's
	/// PortA, and the test plays the device at the line's other end. The test command preloads
	/// stubs/ptyline.so, without which Mono cannot open a pty.
	/// </summary>
	public class SerialLineTests : ProgramTest, IDisposable
	{
		const string DeviceEnd = "/tmp/serialmon-device";
		readonly Process line;
		readonly SerialPort device = new SerialPort(DeviceEnd);

		public SerialLineTests()
		{
			// Without the library, Connect's error box would wait for a click.
			Assert.Contains("ptyline.so", Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "");
			string stubs = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(stubs, "stubs")))
				stubs = Path.GetDirectoryName(stubs);
			File.Delete(DeviceEnd);
			File.Delete("/tmp/serialmon-A");
			line = Process.Start(new ProcessStartInfo("bash", Path.Combine(stubs, "stubs", "serial-line")) { UseShellExecute = false });
			Pump(() => File.Exists(DeviceEnd) && File.Exists("/tmp/serialmon-A"));
			Item(Global.frmMain.mnuFile, "Connect").PerformClick();
			Assert.True(Global.comportA.IsOpen);
			device.ReadTimeout = 5000;
			device.Open();
		}

		public void Dispose()
		{
			Item(Global.frmMain.mnuFile, "Disconnect").PerformClick();
			device.Close();
			line.Kill();
		}

		/// <summary>
		/// Runs the program's timers until done, for five seconds at the most.
		/// </summary>
		static void Pump(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 5000)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		byte[] Read(int count)
		{
			Pump(() => device.BytesToRead >= count);
			byte[] data = new byte[count];
			Assert.Equal(count, device.Read(data, 0, count));
			return data;
		}

		[Fact]
		public void ATelegramFromTheDeviceBecomesItsRow()
		{
			device.Write(Fixed(1, 0x3f), 0, 5);
			Pump(() => PacketCount > 0);
			Assert.Equal(1, PacketCount);
			Assert.Equal("SCI", PacketRow(0)[5]);
			Assert.Equal("/tmp/serialmon-A", Global.comportA.PortName);
		}

		[Fact]
		public void PollingSendsSciThenRbAfterAnExecutedResponse()
		{
			// The polling step is static, so each test starts it at SCI as the program does.
			typeof(ParserRP570).GetField("current_rp570_step", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
			Global.frmRP570_Prefs.nudRTU.Value = 7;
			Item(Global.frmMain.mnuFile, "Start polling").PerformClick();
			Assert.Equal(Fixed(7, 0x3f), Read(5));
			Assert.Equal(Fixed(7, 0x7f), Read(5));
			device.Write(Fixed(7, 0x06), 0, 5);
			Assert.Equal(Fixed(7, 0xb1), Read(5));
			Item(Global.frmMain.mnuFile, "Stop polling").PerformClick();
			// A variable command counts the address in its length and its sum.
			((ParserRP570)Global.parser).SendReply(new byte[] { 0x31, 5 });
			Assert.Equal(Variable(7, 0x31, 5), Read(9));
			Assert.Equal("EXR", PacketRow(0)[5]);
		}

		[Fact]
		public void TheGpsMouseButtonsWriteTheirFrames()
		{
			NMEA0183Form form = Global.frmNMEA0183;
			form.Show();
			((Button)form.Controls.Find("btnGMouseStart", true)[0]).PerformClick();
			Assert.Equal(new byte[] { 160, 162, 0, 2, 188, 1, 0, 189, 176, 179 }, Read(10));
			((Button)form.Controls.Find("btnGMouseStop", true)[0]).PerformClick();
			Assert.Equal(new byte[] { 0x02, 0x00, 0x01, 0x85, 0x84, 160, 162, 0, 2, 188, 0, 0, 188, 176, 179 }, Read(15));
		}
	}
}

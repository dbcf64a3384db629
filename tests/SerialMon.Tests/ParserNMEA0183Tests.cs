using Xunit;

namespace SerialMon.Tests
{
	public class ParserNMEA0183Tests : ProgramTest
	{
		[Fact]
		public void RmcFillsTheWindowAndOtherTalkersOnlyAddTheirRow()
		{
			SelectProtocol("NMEA 0183");
			Receive("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A\r\n");
			NMEA0183Form form = Global.frmNMEA0183;
			Assert.Equal(new[] { "123519", "4807.038", "01131.000", "022.4", "084.4", "230394" },
				new[] { form.txtTime.Text, form.txtLat.Text, form.txtLon.Text, form.txtSpeed.Text, form.txtDirection.Text, form.txtDate.Text });
			Assert.Equal("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A", PacketRow(0)[8]);
			Assert.Equal(new object[] { "RMC", 1 }, new[] { Row(form.flgMsgTypes, 0)[0], Row(form.flgMsgTypes, 0)[1] });

			Receive("$GPRMC,123520,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A\r\n");
			Receive("$GNGGA,123521,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n");
			Assert.Equal(3, PacketCount);
			Assert.Equal(1, form.flgMsgTypes.Rows.Items.Count);
			Assert.Equal(2, Row(form.flgMsgTypes, 0)[1]);
			Assert.Equal("123520", form.txtTime.Text);

			// An RMC sentence cut short still adds its row, and leaves the window as it was.
			Receive("$GPRMC,123522,A\r\n");
			Assert.Equal(4, PacketCount);
			Assert.Equal("123520", form.txtTime.Text);
		}
	}
}

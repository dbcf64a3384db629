namespace SerialMon
{
	static class Serial
	{
		/// <summary>
		/// Writes to port A only when it exists and is open; otherwise nothing is sent.
		/// </summary>
		public static void Send(byte[] data)
		{
			if (Global.comportA != null && Global.comportA.IsOpen == true)
				Global.comportA.BaseStream.Write(data, 0, data.Length);
		}
	}
}

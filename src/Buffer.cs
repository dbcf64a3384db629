using System.Collections.Generic;

namespace SerialMon
{
	/// <summary>
	/// The bytes received and not yet used. The parsers read ahead of what has arrived, so an
	/// index past the bytes held reads 0, never a stale byte.
	/// </summary>
	public class Buffer
	{
		private List<byte> bytes = new List<byte>();

		public byte this[int index]
		{
			get { return index < bytes.Count ? bytes[index] : (byte)0; }
		}

		public int Count
		{
			get { return bytes.Count; }
		}

		public void Add(byte[] data, int count)
		{
			for (int i = 0; i < count; i++)
				bytes.Add(data[i]);
		}

		public byte[] GetBytes(int start, int count)
		{
			return bytes.GetRange(start, count).ToArray();
		}

		/// <summary>
		/// Drops the first count bytes, which have been used.
		/// </summary>
		public void Remove(int count)
		{
			bytes.RemoveRange(0, count);
		}
	}
}

/*
 * Paints a grid row's raw bytes in two custom columns. Both cast the row's value to an object
 * array and take element 9 as the bytes, drawing nothing when it is null. One draws printable
 * bytes as characters and other bytes as decimal numbers in black boxes; the other draws every
 * byte as hex.
 */
using NineRays.Windows.Forms.Grids;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SerialMon
{
	public class AsciiColumn : NineRays.Windows.Forms.Grids.Column
	{
		public AsciiColumn(string fieldName) : base(fieldName, fieldName)
		{
		}

		public String ToAscii(int i)
		{
			return ((char)i).ToString();
		}

		bool PrintableChar(byte b)
		{
			// printable characters, from space (32) to tilde (126)

			if (b < 32)
				return false;
			if (b > 126)
				return false;
			return true;
		}

		public override void PaintCellValue(CellDrawInfo dci)
		{
			object[] o = (object[])dci.node.Value;
			byte[] b = (byte[])o[9];
			if (b == null)
				return;
			int x = dci.cellRect.X;
			foreach (byte v in b)
			{
				if (PrintableChar(v))
				{
					string s = ((char)v).ToString();
					dci.g.DrawString(s, dci.Font, Brushes.Black, x, dci.cellRect.Y + 1);
					// The measured width less one pixel sets where the next character starts, so
					// printable characters sit tightly together.
					x += (int)dci.g.MeasureString(s, dci.Font).Width;
					x--;
				}
				else
				{
					string s = v.ToString();
					dci.g.FillRectangle(Brushes.Black, x + 2, dci.cellRect.Top + 1, 30, dci.cellRect.Height - 3);
					int logicWidth = (int)dci.g.MeasureString(s, dci.Font).Width;
					// Centres the decimal text in the 30-pixel box; text 14 pixels wide gets
					// offset (30-14)/2 = 8, and x then moves 34 pixels for the box plus gaps.
					logicWidth = (30 - logicWidth) / 2;
					dci.g.DrawString(s, dci.Font, Brushes.White, x + logicWidth + 2, dci.cellRect.Y + 1);
					x += 30 + 4;
				}
			}
		}
	}

	public class HexColumn : NineRays.Windows.Forms.Grids.Column
	{
		public HexColumn(string fieldName) : base(fieldName, fieldName)
		{
		}

		public override void PaintCellValue(CellDrawInfo dci)
		{
			object[] o = (object[])dci.node.Value;
			byte[] b = (byte[])o[9];
			if (b == null)
				return;
			int x = dci.cellRect.X;
			string s = "";
			foreach (byte v in b)
			{
				// Each byte adds two uppercase hex digits and a space, so bytes 2 and 13 give "02
				// 0D ".
				s += String.Format("{0:X2} ", v);
			}
			dci.g.DrawString(s, dci.Font, Brushes.Black, x, dci.cellRect.Y + 1);
		}
	}
}

/*
 * Stand-in for the columns of the FlyGrid grid control, which no registry serves. Written from its
 * callers in src/ alone, with only the members they use. A column draws its cell through the
 * virtual PaintCellValue; what only styles the real grid is kept and does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NineRays.Windows.Forms.Data;

namespace NineRays.Windows.Forms.Grids
{
	[Flags]
	public enum ColumnsOptions
	{
		Sizable = 1, ShowMovingIndicator = 2, FillsLastColumn = 4, Reorderable = 8, MovingImage = 16,
		ContinousColumnFollow = 32, HDividers = 64, VDividers = 128, Visible = 256, Movable = 512,
		ExtendToEdge = 1024, Selectable = 2048, PlaceHold = 4096, Resizable = 8192, Sortable = 16384,
		Filterable = 32768
	}

	[Flags]
	public enum GridOptions
	{
		Sizable = 1, VerticalScrolling = 2, ShowMovingIndicator = 4, PreferLargeImage = 8, MovingImage = 16,
		HDividers = 32, VDividers = 64, AutoStoreFilter = 128, AutoStoreLayout = 256, AutoLoadFilter = 512,
		AutoLoadLayout = 1024, EnableColumnReorder = 2048, EnableColumnResize = 4096, EnableHeaders = 8192,
		EnableKeyboard = 16384, EnableMouseOver = 32768, EnableFocusRow = 65536, RowDragMoveColumns = 131072
	}

	public enum GridStyle { Compact, Gradient }

	public enum ColumnFitMode { Fill, Last }

	/// <summary>
	/// What a column needs to draw one cell: the row, the cell's place and the grid's graphics and
	/// font.
	/// </summary>
	public class CellDrawInfo
	{
		public NodeBase node;
		public Rectangle cellRect;
		public Graphics g;
		public Font Font;
		/// <summary>The element of the row's value array at this column's place.</summary>
		internal object value;
	}

	public class Column
	{
		public string Caption = "";
		public int Width = 75;
		public bool Visible = true;
		public ContentAlignment TextAlign = ContentAlignment.MiddleLeft;
		public string FieldName;
		public string ImageKey;
		public string TooltipText;
		public SortOrder SortOrder;
		public ColumnFitMode FitMode;

		public Column()
		{
		}

		public Column(string caption, string fieldName)
		{
			Caption = caption;
			FieldName = fieldName;
		}

		/// <summary>
		/// Draws the cell's value as text, aligned by TextAlign.
		/// </summary>
		public virtual void PaintCellValue(CellDrawInfo dci)
		{
			int align = (int)TextAlign;
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			// ContentAlignment keeps its right-hand members in 0x444 and its centred ones in 0x222.
			if ((align & 0x444) != 0)
				format.Alignment = StringAlignment.Far;
			else if ((align & 0x222) != 0)
				format.Alignment = StringAlignment.Center;
			dci.g.DrawString(FormatValue(dci.value), dci.Font, Brushes.Black, dci.cellRect, format);
		}

		protected virtual string FormatValue(object value)
		{
			return value == null ? "" : value.ToString();
		}
	}

	public class DateTimeColumn : Column
	{
		public string FormatString;
		public DateTime MinValue;
		public DateTime MaxValue;

		protected override string FormatValue(object value)
		{
			if (value is DateTime)
				return ((DateTime)value).ToString(FormatString);
			return base.FormatValue(value);
		}
	}
}

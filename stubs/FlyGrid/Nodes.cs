/*
 * Stand-in for the rows of the FlyGrid grid control, which no registry serves. Written from its
 * callers in src/ alone, with only the members they use: a node holds one row's value, an object
 * array in column order, and the grid's back colour for that row.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using NineRays.Windows.Forms.Data;

namespace NineRays.Windows.Forms.Data
{
	public class NodeBase
	{
		public object Value;
		public bool Selected;
		/// <summary>Color.Empty paints the row in the grid's own back colour.</summary>
		public Color BackColor = Color.Empty;
	}

	public class Node : NodeBase
	{
		public Node(object value)
		{
			Value = value;
		}
	}
}

namespace NineRays.Collections
{
	/// <summary>
	/// The rows of a grid, in order. Every change tells the grid, which then repaints.
	/// </summary>
	public class NodeCollection : Collection<NodeBase>
	{
		internal Action Changed = delegate { };

		protected override void InsertItem(int index, NodeBase item)
		{
			base.InsertItem(index, item);
			Changed();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			Changed();
		}
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace SerialMon
{
	/// <summary>
	/// A protocol: it finds telegrams in the received bytes, adds a row for each to the main
	/// window, and has a colour legend panel that the main window shows while it is active.
	/// </summary>
	public abstract class ParserBase
	{
		public Panel pnlLegend;

		public abstract string Name { get; }

		/// <summary>
		/// Shows and labels the packet grid's columns for this protocol.
		/// </summary>
		public abstract void SetColumns();

		/// <summary>
		/// Returns the length of the telegram that starts at start, or 0 when none is there yet.
		/// length is the end index of the bytes held.
		/// </summary>
		public abstract int TryBuffer(ref Buffer buffer, int start, int length);

		public abstract void AddPacket(byte[] packet, DateTime dt, string portname, string cabledir);

		/// <summary>
		/// Called every second while polling; a parser that polls its device overrides it.
		/// </summary>
		public virtual void DoTimer()
		{
		}

		/// <summary>
		/// Builds a panel, docked under the grid, with a colour box and the text of each item.
		/// </summary>
		protected Panel CreateLegendPanel(params PanelItem[] items)
		{
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Bottom;
			panel.Height = 24;
			foreach (PanelItem item in items)
			{
				Label box = new Label();
				box.BackColor = item.Color;
				box.BorderStyle = BorderStyle.FixedSingle;
				box.Size = new Size(14, 14);
				box.Margin = new Padding(8, 5, 0, 0);
				Label text = new Label();
				text.AutoSize = true;
				text.Text = item.Text;
				text.Margin = new Padding(2, 5, 0, 0);
				panel.Controls.Add(box);
				panel.Controls.Add(text);
			}
			return panel;
		}
	}

	public class PanelItem
	{
		public Color Color;
		public string Text;

		public PanelItem(Color color, string text)
		{
			Color = color;
			Text = text;
		}
	}
}

using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// The root element of the input panel: the items flow left to right and wrap at the panel's edge;
	/// an item with Break set ends its row.
	/// </summary>
	internal class InputPanelElement : BasePanel
	{
		private const int Spacing = 4;

		public InputPanelElement() : base(new Style { Padding = new Thickness(Spacing) })
		{
		}

		protected override void LayoutChildren(Graphics g)
		{
			Rectangle r = ContentBounds;
			Point p = r.Location;
			int rowHeight = 0;
			bool breakRow = false;
			foreach (Element child in Children)
			{
				if (!child.Visible)
					continue;
				if (child.IsDirty)
					child.Layout(g);
				if (p.X > r.X && (breakRow || p.X + child.Width > r.Right))
				{
					p.X = r.X;
					p.Y += rowHeight + Spacing;
					rowHeight = 0;
				}
				child.Location = p;
				p.X += child.Width + Spacing;
				rowHeight = Math.Max(rowHeight, child.Height);
				var input = child as XInputElement;
				breakRow = input != null && input.Component.Break;
			}
			SizeToContent(g, false, new Size(r.Width, p.Y + rowHeight - r.Y));
		}
	}
}

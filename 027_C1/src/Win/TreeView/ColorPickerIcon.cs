/*
 * Paints a color swatch inside a two-tone frame. An empty color gets a gray hatch, Transparent
 * gets a red diagonal on white, and any other color gets a solid fill.
 */
using C1.Framework;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Win.TreeView
{
	internal class ColorPickerIcon : Element
	{

		public Color Color { get; set; }
		public override void Render(Graphics g, Rectangle r)
		{
			base.Render(g, r);
			// After shrinking by one pixel, a dark gray outer frame and a white inner frame are
			// drawn, and the swatch fills the area two pixels further in.
			r.Inflate(-1, -1);
			g.DrawRectangle(Pens.DarkGray, r.X, r.Y, r.Width - 1, r.Height - 1);
			g.DrawRectangle(Pens.White, r.X + 1, r.Y + 1, r.Width - 3, r.Height - 3);
			Rectangle inner = Rectangle.Inflate(r, -2, -2);

			if (Color.IsEmpty)
			{// simple hash brush
				using (HatchBrush brush = new HatchBrush(HatchStyle.WideDownwardDiagonal,Color.Gray, Color.White))
				{
					g.RenderingOrigin = new System.Drawing.Point(r.X,r.Y);
					g.FillRectangle(brush, inner);
				}
			}
			else if (Color == Color.Transparent)
			{// (None)
				using (Pen p = new Pen(Color.Red, 3))
				{
					g.FillRectangle(Brushes.White, inner);
					// The clip is saved and then restored, so the corner-to-corner diagonal of r
					// only shows inside the swatch.
					Region c = g.Clip;
					g.IntersectClip(inner);
					g.DrawLine(p, r.Left, r.Bottom, r.Right, r.Top);
					g.Clip = c;
					c.Dispose();
				}
			}
			else
			{
				// A semi-transparent color is laid over white, so the swatch does not show what
				// was painted beneath it.
				if (Color.A < 255)
				{
						g.FillRectangle(Brushes.White, inner);
				}
					using (SolidBrush brush = new SolidBrush(Color))
					{
						g.FillRectangle(brush, inner);
					}
			}

		}
	}
}

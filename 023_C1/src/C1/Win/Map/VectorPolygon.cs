using System.Drawing;

namespace C1.Win.Map
{
	/// <summary>
	/// A polygon (or several) filled with the style's back color and outlined with its stroke.
	/// </summary>
	public class VectorPolygon : VectorItem
	{
		/// <summary>Gets <see cref="VectorItemType.Polygon"/>.</summary>
		public override VectorItemType Type
		{
			get { return VectorItemType.Polygon; }
		}

		internal override void Draw(Graphics g, C1Map map)
		{
			using (var path = CreatePath(map))
			{
				if (!Style.BackColor.IsEmpty)
				{
					using (var brush = new SolidBrush(Style.BackColor))
						g.FillPath(brush, path);
				}
				if (Style.Stroke.Width > 0)
				{
					using (var pen = CreatePen())
						g.DrawPath(pen, path);
				}
			}
		}

		internal override bool HitTest(Graphics g, C1Map map, PointF point)
		{
			using (var path = CreatePath(map))
				return path.IsVisible(point, g);
		}
	}
}

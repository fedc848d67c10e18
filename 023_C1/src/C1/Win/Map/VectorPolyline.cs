using System;
using System.Drawing;

namespace C1.Win.Map
{
	/// <summary>
	/// A line (or several) drawn with the style's stroke.
	/// </summary>
	public class VectorPolyline : VectorItem
	{
		/// <summary>Gets <see cref="VectorItemType.Polyline"/>.</summary>
		public override VectorItemType Type
		{
			get { return VectorItemType.Polyline; }
		}

		internal override void Draw(Graphics g, C1Map map)
		{
			if (Style.Stroke.Width <= 0)
				return;
			using (var path = CreatePath(map))
			using (var pen = CreatePen())
				g.DrawPath(pen, path);
		}

		/// <summary>
		/// A point within two pixels of the line's outline hits it.
		/// </summary>
		internal override bool HitTest(Graphics g, C1Map map, PointF point)
		{
			using (var path = CreatePath(map))
			using (var pen = new Pen(Color.Black, Math.Max(Style.Stroke.Width, 1) + 4))
				return path.IsOutlineVisible(point, pen, g);
		}
	}
}

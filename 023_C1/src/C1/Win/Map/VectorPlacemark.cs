using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.FlexMap;

namespace C1.Win.Map
{
	/// <summary>
	/// A marker at a point (or at several), with an optional caption.
	/// </summary>
	public class VectorPlacemark : VectorItem
	{
		/// <summary>Gets <see cref="VectorItemType.Placemark"/>.</summary>
		public override VectorItemType Type
		{
			get { return VectorItemType.Placemark; }
		}

		/// <summary>
		/// Gets the marker of the placemark (the marker of its style).
		/// </summary>
		[Browsable(false)]
		public MarkerStyle Marker
		{
			get { return Style.Marker; }
		}

		internal override void Draw(Graphics g, C1Map map)
		{
			var shape = Marker.Shape;
			foreach (var bounds in GetMarkerBounds(g, map))
			{
				if (shape != null)
				{
					shape.Draw(g, bounds, Style);
				}
				else
				{
					if (!Style.BackColor.IsEmpty)
					{
						using (var brush = new SolidBrush(Style.BackColor))
							g.FillEllipse(brush, bounds);
					}
					using (var pen = CreatePen())
						g.DrawEllipse(pen, bounds);
				}
				if (!string.IsNullOrEmpty(Marker.Caption))
				{
					using (var brush = new SolidBrush(map.ForeColor))
						g.DrawString(Marker.Caption, map.Font, brush, bounds.Right + 2, bounds.Top);
				}
			}
		}

		internal override bool HitTest(Graphics g, C1Map map, PointF point)
		{
			var shape = Marker.Shape;
			foreach (var bounds in GetMarkerBounds(g, map))
			{
				if (shape != null ? shape.IsVisible(g, bounds, point, Style) : bounds.Contains(point))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The marker's rectangle is centred on each point; a custom shape may move it.
		/// </summary>
		private IEnumerable<RectangleF> GetMarkerBounds(Graphics g, C1Map map)
		{
			var multi = Geometry as GeoMultiGeometry;
			var points = multi != null ? multi.Geometries : new GeoGeometry[] { Geometry };
			var size = Marker.Size;
			foreach (GeoPoint p in points)
			{
				var c = map.GeographicToScreen(p.X, p.Y);
				var bounds = new RectangleF(c.X - size.Width / 2, c.Y - size.Height / 2, size.Width, size.Height);
				yield return Marker.Shape != null ? Marker.Shape.GetDrawingBounds(g, bounds, Style) : bounds;
			}
		}
	}
}

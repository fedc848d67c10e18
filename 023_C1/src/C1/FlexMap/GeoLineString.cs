using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace C1.FlexMap
{
	/// <summary>
	/// A line through points; a polygon's rings are line strings whose last point repeats the first.
	/// </summary>
	public class GeoLineString : GeoGeometry
	{
		/// <summary>
		/// Initializes a new line through the points.
		/// </summary>
		public GeoLineString(IEnumerable<GeoPoint> points)
		{
			Points = new ReadOnlyCollection<GeoPoint>(points.ToList());
		}

		/// <summary>Gets the points.</summary>
		public IList<GeoPoint> Points { get; private set; }

		/// <summary>Gets <see cref="GeoGeometryType.LineString"/>.</summary>
		public override GeoGeometryType Type
		{
			get { return GeoGeometryType.LineString; }
		}
	}
}

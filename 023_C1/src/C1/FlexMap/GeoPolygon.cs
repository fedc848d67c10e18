using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace C1.FlexMap
{
	/// <summary>
	/// A polygon: the first ring is the outline, the others are holes.
	/// </summary>
	public class GeoPolygon : GeoGeometry
	{
		/// <summary>
		/// Initializes a new polygon of the rings.
		/// </summary>
		public GeoPolygon(IEnumerable<GeoLineString> rings)
		{
			Rings = new ReadOnlyCollection<GeoLineString>(rings.ToList());
		}

		/// <summary>Gets the rings.</summary>
		public IList<GeoLineString> Rings { get; private set; }

		/// <summary>Gets <see cref="GeoGeometryType.Polygon"/>.</summary>
		public override GeoGeometryType Type
		{
			get { return GeoGeometryType.Polygon; }
		}
	}
}

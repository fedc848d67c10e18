using System.Collections.Generic;

namespace C1.FlexMap
{
	/// <summary>
	/// Several polygons.
	/// </summary>
	public class GeoMultiPolygon : GeoMultiGeometry
	{
		/// <summary>
		/// Initializes a new geometry of the polygons.
		/// </summary>
		public GeoMultiPolygon(IEnumerable<GeoPolygon> geometries)
			: base(geometries)
		{
		}

		/// <summary>Gets <see cref="GeoGeometryType.MultiPolygon"/>.</summary>
		public override GeoGeometryType Type
		{
			get { return GeoGeometryType.MultiPolygon; }
		}
	}
}

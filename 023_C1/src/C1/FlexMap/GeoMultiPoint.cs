using System.Collections.Generic;

namespace C1.FlexMap
{
	/// <summary>
	/// Several points.
	/// </summary>
	public class GeoMultiPoint : GeoMultiGeometry
	{
		/// <summary>
		/// Initializes a new geometry of the points.
		/// </summary>
		public GeoMultiPoint(IEnumerable<GeoPoint> geometries)
			: base(geometries)
		{
		}

		/// <summary>Gets <see cref="GeoGeometryType.MultiPoint"/>.</summary>
		public override GeoGeometryType Type
		{
			get { return GeoGeometryType.MultiPoint; }
		}
	}
}

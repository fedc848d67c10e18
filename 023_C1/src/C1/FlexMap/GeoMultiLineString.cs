using System.Collections.Generic;

namespace C1.FlexMap
{
	/// <summary>
	/// Several lines.
	/// </summary>
	public class GeoMultiLineString : GeoMultiGeometry
	{
		/// <summary>
		/// Initializes a new geometry of the lines.
		/// </summary>
		public GeoMultiLineString(IEnumerable<GeoLineString> geometries)
			: base(geometries)
		{
		}

		/// <summary>Gets <see cref="GeoGeometryType.MultiLineString"/>.</summary>
		public override GeoGeometryType Type
		{
			get { return GeoGeometryType.MultiLineString; }
		}
	}
}

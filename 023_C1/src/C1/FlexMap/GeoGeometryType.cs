namespace C1.FlexMap
{
	/// <summary>
	/// Specifies the kind of a geometry; the values are the type codes of the well-known binary format.
	/// </summary>
	public enum GeoGeometryType
	{
		/// <summary>A single point.</summary>
		Point = 1,
		/// <summary>A line through points.</summary>
		LineString = 2,
		/// <summary>A polygon with an outer ring and optional holes.</summary>
		Polygon = 3,
		/// <summary>Several points.</summary>
		MultiPoint = 4,
		/// <summary>Several lines.</summary>
		MultiLineString = 5,
		/// <summary>Several polygons.</summary>
		MultiPolygon = 6
	}
}

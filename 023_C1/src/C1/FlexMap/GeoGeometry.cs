namespace C1.FlexMap
{
	/// <summary>
	/// The base class of geometries in geographic coordinates (X is the longitude, Y the latitude).
	/// </summary>
	public abstract class GeoGeometry
	{
		/// <summary>
		/// Gets the kind of the geometry.
		/// </summary>
		public abstract GeoGeometryType Type { get; }
	}
}

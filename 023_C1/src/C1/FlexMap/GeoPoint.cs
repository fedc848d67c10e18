namespace C1.FlexMap
{
	/// <summary>
	/// A point: X is the longitude, Y the latitude.
	/// </summary>
	public class GeoPoint : GeoGeometry
	{
		/// <summary>
		/// Initializes a new point.
		/// </summary>
		public GeoPoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		/// <summary>Gets the longitude.</summary>
		public double X { get; private set; }

		/// <summary>Gets the latitude.</summary>
		public double Y { get; private set; }

		/// <summary>Gets <see cref="GeoGeometryType.Point"/>.</summary>
		public override GeoGeometryType Type
		{
			get { return GeoGeometryType.Point; }
		}
	}
}

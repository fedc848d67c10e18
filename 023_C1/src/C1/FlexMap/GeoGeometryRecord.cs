using System.Collections;

namespace C1.FlexMap
{
	/// <summary>
	/// A geometry read from a file with its attributes (a missing attribute reads as null).
	/// </summary>
	public class GeoGeometryRecord
	{
		/// <summary>
		/// Initializes a new record.
		/// </summary>
		public GeoGeometryRecord(GeoGeometry geometry, IDictionary data)
		{
			Geometry = geometry;
			Data = data;
		}

		/// <summary>Gets the geometry.</summary>
		public GeoGeometry Geometry { get; private set; }

		/// <summary>Gets the attributes by name.</summary>
		public IDictionary Data { get; private set; }
	}
}

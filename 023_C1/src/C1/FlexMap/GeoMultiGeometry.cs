using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace C1.FlexMap
{
	/// <summary>
	/// The base class of the geometries made of several parts of one kind.
	/// </summary>
	public abstract class GeoMultiGeometry : GeoGeometry
	{
		/// <summary>
		/// Initializes a new geometry of the parts.
		/// </summary>
		protected GeoMultiGeometry(IEnumerable<GeoGeometry> geometries)
		{
			Geometries = new ReadOnlyCollection<GeoGeometry>(geometries.ToList());
		}

		/// <summary>Gets the parts.</summary>
		public IList<GeoGeometry> Geometries { get; private set; }
	}
}

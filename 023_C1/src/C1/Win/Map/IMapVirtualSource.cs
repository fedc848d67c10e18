using System.Collections.Generic;
using C1.FlexMap;

namespace C1.Win.Map
{
	/// <summary>
	/// Supplies a <see cref="VirtualLayer"/> with the vector items of one cell of a slice, when the map
	/// first shows that cell at the slice's zoom.
	/// </summary>
	public interface IMapVirtualSource
	{
		/// <summary>
		/// Returns the items of a cell.
		/// </summary>
		/// <param name="minZoom">The zoom of the slice.</param>
		/// <param name="maxZoom">The zoom of the next slice (infinity for the last).</param>
		/// <param name="lowerLeft">The south-west corner of the cell (longitude, latitude).</param>
		/// <param name="upperRight">The north-east corner of the cell.</param>
		IEnumerable<VectorItem> Request(double minZoom, double maxZoom, GeoPoint lowerLeft, GeoPoint upperRight);
	}
}

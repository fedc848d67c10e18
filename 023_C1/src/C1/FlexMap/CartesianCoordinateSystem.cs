using System.ComponentModel;
using C1.Win.Map.Design;

namespace C1.FlexMap
{
	/// <summary>
	/// A plane coordinate system whose coordinates are lengths in a unit.
	/// </summary>
	public class CartesianCoordinateSystem
	{
		private IMapUnit _unit = MapUnit.Meter;

		/// <summary>
		/// Gets or sets the unit of the coordinates.
		/// </summary>
		[TypeConverter(typeof(MapUnitConverter))]
		public IMapUnit Unit
		{
			get { return _unit; }
			set { _unit = value; }
		}
	}
}

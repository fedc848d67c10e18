namespace C1.FlexMap
{
	/// <summary>
	/// A unit of length.
	/// </summary>
	public interface IMapUnit
	{
		/// <summary>Gets the name of the unit.</summary>
		string Name { get; }

		/// <summary>Gets the short form of the name.</summary>
		string Abbreviation { get; }

		/// <summary>Gets the length of the unit in meters.</summary>
		double MetersPerUnit { get; }
	}
}

namespace C1.Chart
{
	/// <summary>
	/// The shape drawn at each data point of a series.
	/// </summary>
	public enum SymbolMarker
	{
		/// <summary>A circle.</summary>
		Dot,
		/// <summary>A square.</summary>
		Box
	}
}

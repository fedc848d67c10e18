namespace C1.Win.Map
{
	/// <summary>
	/// Specifies what a <see cref="HitTestInfo"/> found.
	/// </summary>
	public enum HitTestType
	{
		/// <summary>A vector item of a layer.</summary>
		VectorItem,
		/// <summary>A map item such as a legend.</summary>
		MapItem
	}
}

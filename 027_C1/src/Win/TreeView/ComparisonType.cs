namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies how a search compares the cell text with the value.
	/// </summary>
	public enum ComparisonType
	{
		/// <summary>The text equals the value.</summary>
		Equal,
		/// <summary>The text contains the value.</summary>
		Contains,
		/// <summary>The text starts with the value.</summary>
		StartsWith
	}
}

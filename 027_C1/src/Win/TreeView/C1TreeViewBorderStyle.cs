namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies the border of a C1TreeView.
	/// </summary>
	public enum C1TreeViewBorderStyle
	{
		/// <summary>No border.</summary>
		None,
		/// <summary>A single line.</summary>
		FixedSingle
	}
}

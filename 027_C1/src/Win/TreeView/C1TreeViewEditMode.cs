namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies how editing of a node cell starts.
	/// </summary>
	public enum C1TreeViewEditMode
	{
		/// <summary>A double click or F2 starts editing.</summary>
		Default
	}
}

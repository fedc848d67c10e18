namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies the default editor of a column.
	/// </summary>
	public enum C1TreeViewEditorType
	{
		/// <summary>A text box.</summary>
		Text
	}
}

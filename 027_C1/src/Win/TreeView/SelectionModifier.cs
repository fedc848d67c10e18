namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies the key that adds nodes to the selection.
	/// </summary>
	public enum SelectionModifier
	{
		/// <summary>The Control key.</summary>
		Ctrl,
		/// <summary>The Shift key.</summary>
		Shift,
		/// <summary>The Alt key.</summary>
		Alt
	}
}

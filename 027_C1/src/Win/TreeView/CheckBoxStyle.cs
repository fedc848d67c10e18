namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies how the check boxes of nodes are drawn.
	/// </summary>
	public enum CheckBoxStyle
	{
		/// <summary>The system check box.</summary>
		System,
		/// <summary>A flat check box.</summary>
		Flat
	}
}

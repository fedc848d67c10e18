namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies how the expand buttons of nodes are drawn.
	/// </summary>
	public enum ExpandButtonStyle
	{
		/// <summary>A box with a plus or minus sign.</summary>
		PlusMinus,
		/// <summary>A triangle pointing right or down.</summary>
		Triangle
	}
}

namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies how nodes can be selected in a C1TreeView.
	/// </summary>
	public enum C1TreeViewSelectionMode
	{
		/// <summary>No node can be selected.</summary>
		None,
		/// <summary>One node at a time.</summary>
		Single,
		/// <summary>Any number of nodes.</summary>
		Multi,
		/// <summary>Any number of nodes that share one parent.</summary>
		MultiSibling
	}
}

namespace C1.Win.TreeView
{
	/// <summary>
	/// Specifies whether changes to the nodes are written back to the data source.
	/// </summary>
	public enum BindingMode
	{
		/// <summary>Data flows from the source to the nodes only.</summary>
		OneWay,
		/// <summary>Node changes are written back to the data source.</summary>
		TwoWay
	}
}

namespace C1.Win.TreeView
{
	/// <summary>
	/// The kind of change a <see cref="C1TreeViewChangedEventArgs"/> reports.
	/// </summary>
	internal enum C1TreeViewChangedAction
	{
		Reset,
		Invalidate,
		AddedNode,
		InsertedNode,
		RemovedNode,
		MovedNode,
		ClearedNode,
		NodeChanged,
		AddedColunm,
		InsertColumn,
		UpdateColumnHeader,
		UpdateCheckBoxes,
		UpdateImages,
		UpdateStyleNode
	}
}

namespace C1.Win.TreeView
{
	/// <summary>
	/// Represents the method that handles the node events of <see cref="C1TreeView"/>.
	/// </summary>
	public delegate void C1TreeViewEventHandler(object sender, C1TreeViewEventArgs e);

	/// <summary>
	/// Represents the method that handles the cancelable node events of <see cref="C1TreeView"/>.
	/// </summary>
	public delegate void C1TreeViewCancelEventHandler(object sender, C1TreeViewCancelEventArgs e);

	/// <summary>
	/// Represents the method that handles the node cell events of <see cref="C1TreeView"/>.
	/// </summary>
	public delegate void C1TreeViewNodeCellEventHandler(object sender, C1TreeViewNodeCellEventArgs e);

	/// <summary>
	/// Represents the method that handles the cancelable node cell events of <see cref="C1TreeView"/>.
	/// </summary>
	public delegate void C1TreeViewNodeCellCancelEventHandler(object sender, C1TreeViewNodeCellCancelEventArgs e);

	/// <summary>
	/// Represents the method that handles the tooltip event of <see cref="C1TreeView"/>.
	/// </summary>
	public delegate void C1TreeViewToolTipTextEventHandler(object sender, C1TreeViewToolTipTextEventArgs e);

	/// <summary>
	/// Represents the method that handles the <see cref="C1TreeView.ItemDrag"/> event.
	/// </summary>
	public delegate void C1TreeViewItemDragEventHandler(object sender, C1TreeViewItemDragEventArgs e);

	/// <summary>
	/// Represents the method that handles the node cell styles event of <see cref="C1TreeView"/>.
	/// </summary>
	public delegate void C1TreeViewNodeCellStylesEventHandler(object sender, C1TreeViewNodeCellStylesEventArgs e);

	/// <summary>
	/// Represents the method that handles the node styles event of <see cref="C1TreeView"/>.
	/// </summary>
	public delegate void C1TreeViewNodeStylesEventHandler(object sender, C1TreeViewNodeStylesEventArgs e);

	/// <summary>
	/// Represents the method that handles the changes of the tree model.
	/// </summary>
	internal delegate void C1TreeViewChangedEventHandler(object sender, C1TreeViewChangedEventArgs e);
}

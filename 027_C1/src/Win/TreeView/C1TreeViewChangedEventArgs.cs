/*
 * Bundles the details of one tree change: the node, its children and parent, a column, the kind of
 * action, and the new and old indexes.
 */
using System;

namespace C1.Win.TreeView
{
	internal class C1TreeViewChangedEventArgs : EventArgs
	{
		public C1TreeNode Node { get; set; }
		public C1TreeNode[] NodeChilds { get; set; }
		public C1TreeNode ParentNode { get; set; }

		public C1TreeColumn Column { get; set; }
		public C1TreeViewChangedAction Action { get; set; }

		public int NewIndex { get; set; }
		public int OldIndex { get; set; }
	}
}

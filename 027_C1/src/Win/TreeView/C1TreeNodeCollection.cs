using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.Win.TreeView
{
	/// <summary>
	/// The nodes of a <see cref="C1TreeView"/> or the child nodes of a <see cref="C1TreeNode"/>.
	/// Every change is reported to the tree, which repaints and, when bound two-way, writes it to
	/// the data source.
	/// </summary>
	public class C1TreeNodeCollection : IEnumerable<C1TreeNode>
	{
		private readonly List<C1TreeNode> _list = new List<C1TreeNode>();
		private readonly TreeModel _model;
		private readonly C1TreeNode _parent;

		internal C1TreeNodeCollection(TreeModel model, C1TreeNode parent)
		{
			_model = model;
			_parent = parent;
		}

		/// <summary>
		/// Gets the node that owns this collection, or null for the top-level nodes.
		/// </summary>
		public C1TreeNode Parent
		{
			get { return _parent; }
		}

		internal TreeModel TreeModel
		{
			get { return _model ?? _parent?.TreeModel; }
		}

		/// <summary>
		/// Gets the number of nodes.
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Gets the node at an index.
		/// </summary>
		public C1TreeNode this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>
		/// Adds a node, or a new node for a value (the first column's text, or a bound tree's data item).
		/// </summary>
		/// <returns>The added node.</returns>
		public C1TreeNode Add(object value)
		{
			C1TreeNode node = value as C1TreeNode ?? new C1TreeNode(value);
			Attach(node);
			_list.Add(node);
			OnChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.AddedNode, Node = node, ParentNode = _parent, NewIndex = _list.Count - 1 });
			return node;
		}

		/// <summary>
		/// Inserts a node at an index.
		/// </summary>
		public void Insert(int index, C1TreeNode node)
		{
			Attach(node);
			_list.Insert(index, node);
			OnChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.InsertedNode, Node = node, ParentNode = _parent, NewIndex = index });
		}

		/// <summary>
		/// Removes a node.
		/// </summary>
		public void Remove(C1TreeNode node)
		{
			int index = _list.IndexOf(node);
			if (index >= 0)
				RemoveAt(index);
		}

		/// <summary>
		/// Removes the node at an index.
		/// </summary>
		public void RemoveAt(int index)
		{
			C1TreeNode node = _list[index];
			_list.RemoveAt(index);
			OnChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.RemovedNode, Node = node, ParentNode = _parent, OldIndex = index });
			node.ParentCollection = null;
		}

		/// <summary>
		/// Removes all nodes.
		/// </summary>
		public void Clear()
		{
			C1TreeNode[] nodes = _list.ToArray();
			_list.Clear();
			OnChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.ClearedNode, ParentNode = _parent, NodeChilds = nodes });
			foreach (C1TreeNode node in nodes)
				node.ParentCollection = null;
		}

		/// <summary>
		/// Moves the node at oldIndex to newIndex.
		/// </summary>
		public void Move(int oldIndex, int newIndex)
		{
			C1TreeNode node = _list[oldIndex];
			_list.RemoveAt(oldIndex);
			_list.Insert(newIndex, node);
			OnChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.MovedNode, Node = node, ParentNode = _parent, OldIndex = oldIndex, NewIndex = newIndex });
		}

		/// <summary>
		/// Gets the index of a node, or -1.
		/// </summary>
		public int IndexOf(C1TreeNode node)
		{
			return _list.IndexOf(node);
		}

		/// <summary>
		/// A node belongs to one collection: it leaves the one it was in.
		/// </summary>
		private void Attach(C1TreeNode node)
		{
			node.ParentCollection?.Remove(node);
			node.ParentCollection = this;
			node.UpdateBinding();
		}

		private void OnChanged(C1TreeViewChangedEventArgs e)
		{
			TreeModel?.OnTreeChanged(e);
		}

		/// <summary>
		/// Returns an enumerator over the nodes.
		/// </summary>
		public IEnumerator<C1TreeNode> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

using System;
using System.Collections.Generic;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Compares the text of node cells with a searched value and walks the nodes of a tree.
	/// </summary>
	internal abstract class BaseSearchService
	{
		protected BaseSearchService(TreeModel model)
		{
			Model = model;
		}

		protected TreeModel Model { get; private set; }

		public ComparisonType ComparisonType { get; set; }

		/// <summary>
		/// Searches the nodes for the value in a column; true when a node was found and selected.
		/// </summary>
		public abstract bool Search(string value, int columnIndex);

		/// <summary>
		/// Compares the cell's text, ignoring case.
		/// </summary>
		protected bool IsMatch(C1TreeNode node, string value, int columnIndex)
		{
			object cell = node.GetValue(columnIndex);
			string text = cell == null ? string.Empty : cell.ToString();
			switch (ComparisonType)
			{
				case ComparisonType.Contains:
					return text.IndexOf(value, StringComparison.CurrentCultureIgnoreCase) >= 0;
				case ComparisonType.StartsWith:
					return text.StartsWith(value, StringComparison.CurrentCultureIgnoreCase);
				default:
					return string.Equals(text, value, StringComparison.CurrentCultureIgnoreCase);
			}
		}

		/// <summary>
		/// All nodes, parents before children: depth first, or level by level.
		/// </summary>
		protected IEnumerable<C1TreeNode> GetNodes(bool dfs)
		{
			if (dfs)
			{
				var stack = new Stack<C1TreeNode>();
				for (int i = Model.Nodes.Count - 1; i >= 0; i--)
					stack.Push(Model.Nodes[i]);
				while (stack.Count > 0)
				{
					C1TreeNode node = stack.Pop();
					yield return node;
					for (int i = node.Nodes.Count - 1; i >= 0; i--)
						stack.Push(node.Nodes[i]);
				}
			}
			else
			{
				var queue = new Queue<C1TreeNode>(Model.Nodes);
				while (queue.Count > 0)
				{
					C1TreeNode node = queue.Dequeue();
					yield return node;
					foreach (C1TreeNode child in node.Nodes)
						queue.Enqueue(child);
				}
			}
		}

		/// <summary>
		/// Expands the ancestors, so the found node is shown.
		/// </summary>
		protected static void ExpandParents(C1TreeNode node)
		{
			for (C1TreeNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				parent.Expanded = true;
		}
	}
}

using System.Collections.Generic;
using System.Linq;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Finds the next node after the selected one whose cell matches, going round to the first
	/// node, and selects it.
	/// </summary>
	internal class AutoSearchService : BaseSearchService
	{
		public AutoSearchService(TreeModel model) : base(model)
		{
			DFS = true;
		}

		/// <summary>
		/// Gets or sets whether the nodes are walked depth first; otherwise level by level.
		/// </summary>
		public bool DFS { get; set; }

		public override bool Search(string value, int columnIndex)
		{
			List<C1TreeNode> nodes = GetNodes(DFS).ToList();
			C1TreeNode current = Model.SelectedNodes.FirstOrDefault();
			int start = current == null ? 0 : nodes.IndexOf(current) + 1;
			for (int i = 0; i < nodes.Count; i++)
			{
				C1TreeNode node = nodes[(start + i) % nodes.Count];
				if (IsMatch(node, value, columnIndex))
				{
					ExpandParents(node);
					Model.ClearSelectedNodes(node);
					return true;
				}
			}
			return false;
		}
	}
}

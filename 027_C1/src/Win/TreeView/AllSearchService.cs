using System.Linq;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Selects every node whose cell matches, in place of the selection before.
	/// </summary>
	internal class AllSearchService : BaseSearchService
	{
		public AllSearchService(TreeModel model) : base(model)
		{
		}

		public override bool Search(string value, int columnIndex)
		{
			C1TreeNode[] found = GetNodes(true).Where(node => IsMatch(node, value, columnIndex)).ToArray();
			Model.BeginMultiSelection();
			Model.ClearSelectedNodes();
			foreach (C1TreeNode node in found)
			{
				ExpandParents(node);
				node.Selected = true;
			}
			Model.EndMultiSelection();
			return found.Length > 0;
		}
	}
}

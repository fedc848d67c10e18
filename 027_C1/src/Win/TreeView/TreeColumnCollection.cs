using C1.Framework;

namespace C1.Win.TreeView
{
	/// <summary>
	/// The columns of a <see cref="TreePanel"/>: their widths, positions and visibility.
	/// </summary>
	internal class TreeColumnCollection : ElementList
	{
		public TreeColumnCollection(TreePanel panel) : base(panel)
		{
		}

		public new GridColumn this[int index]
		{
			get { return (GridColumn)base[index]; }
		}
	}
}

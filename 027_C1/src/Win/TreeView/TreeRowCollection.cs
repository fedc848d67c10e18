using C1.Framework;

namespace C1.Win.TreeView
{
	/// <summary>
	/// The rows of a <see cref="TreePanel"/>; it is also the panel's children.
	/// </summary>
	internal class TreeRowCollection : ElementList
	{
		public TreeRowCollection(TreePanel panel) : base(panel)
		{
		}

		public new TreeRow this[int index]
		{
			get { return (TreeRow)base[index]; }
		}
	}
}

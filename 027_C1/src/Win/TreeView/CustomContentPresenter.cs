using System.Drawing;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Draws the content of the node cells of a column in place of the built-in presenters.
	/// </summary>
	public abstract class CustomContentPresenter
	{
		/// <summary>
		/// Draws the content of a node cell.
		/// </summary>
		/// <param name="g">The graphics to draw on.</param>
		/// <param name="bounds">The bounds of the cell content.</param>
		/// <param name="node">The node.</param>
		/// <param name="columnIndex">The index of the column.</param>
		public abstract void Draw(Graphics g, Rectangle bounds, C1TreeNode node, int columnIndex);
	}
}

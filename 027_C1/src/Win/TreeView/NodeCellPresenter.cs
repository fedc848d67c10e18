using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.TreeView
{
	/// <summary>
	/// The cell of a node in a column: it holds the node's check box in the first column and the
	/// element that shows the value, selects the node when pressed and starts editing on a double
	/// click.
	/// </summary>
	internal class NodeCellPresenter : StackPanel
	{
		public NodeCellPresenter(C1TreeNode node, int columnIndex)
			: base(new Style(), true)
		{
			Node = node;
			ColumnIndex = columnIndex;
			HitTestable = true;
		}

		public C1TreeNode Node { get; private set; }

		public int ColumnIndex { get; private set; }

		/// <summary>
		/// Gets or sets the element that shows the value.
		/// </summary>
		public Element Content { get; set; }

		/// <summary>
		/// Gets or sets the presenter that draws the content in place of <see cref="Content"/>.
		/// </summary>
		public CustomContentPresenter CustomContentPresenter { get; set; }

		private TreePresenter Presenter
		{
			get { return (TreePresenter)GetParentOfType(typeof(TreePresenter)); }
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			TreePresenter presenter = Presenter;
			if (presenter != null && Node.Enabled && (e.Button == MouseButtons.Left || (e.Button == MouseButtons.Right && presenter.Model.RightClickSelect)))
			{
				presenter.SelectNode(Node);
			}
			// The content presenters are not hit-testable themselves: the cell hands them the press.
			Content?.OnMouseDown(e);
			base.OnMouseDown(e);
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			Content?.OnMouseUp(e);
			base.OnMouseUp(e);
		}

		public override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			C1TreeView treeView = HostControl as C1TreeView;
			if (treeView == null || !treeView.BeginEdit(Node, ColumnIndex))
			{
				Node.Expanded = !Node.Expanded;
			}
		}

		public override void Render(Graphics g, Rectangle r)
		{
			if (CustomContentPresenter == null)
			{
				base.Render(g, r);
				return;
			}
			RenderContent(g, r);
			CustomContentPresenter.Draw(g, RenderStyle.Deflate(r), Node, ColumnIndex);
		}
	}
}

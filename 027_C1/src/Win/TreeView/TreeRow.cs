using System;
using System.Drawing;
using C1.Framework;

namespace C1.Win.TreeView
{
	/// <summary>
	/// A row of the <see cref="TreePanel"/>: the header (no node) or a node, with one cell element
	/// for each column. A node row starts after its indent and expand button.
	/// </summary>
	internal class TreeRow : GridRow
	{
		public TreeRow(C1TreeNode node)
		{
			Node = node;
			SetFlags(ElementFlags.AutoHeight, true);
		}

		/// <summary>
		/// Gets the node of the row; null for the header.
		/// </summary>
		public C1TreeNode Node { get; private set; }

		/// <summary>
		/// Gets the level of the row's node.
		/// </summary>
		public int Level
		{
			get { return Node == null ? 0 : Node.Level; }
		}

		/// <summary>
		/// Gets or sets the expand button of the node; null when it has no children.
		/// </summary>
		public ExpandButtonElement ExpandButton { get; set; }

		private TreePanel Panel
		{
			get { return (TreePanel)Parent; }
		}

		/// <summary>
		/// Gets the width of the indent with the expand button: none for the header.
		/// </summary>
		public int OffsetLevel()
		{
			return Node == null ? 0 : (Level + 1) * Panel.LevelWidth;
		}

		/// <summary>
		/// Moves the row behind its indent within the panel's content; its right edge stays at the end
		/// of the columns.
		/// </summary>
		public void UpdateBounds(Size size)
		{
			int width = 0;
			foreach (GridColumn column in Panel.Columns)
			{
				if (column.Visible)
					width += column.Width;
			}
			int offset = OffsetLevel();
			Location = new Point(Panel.ContentBounds.X + offset, Top);
			SetWidth(Math.Max(0, width - offset));
		}

		/// <summary>
		/// Renders the cells of the visible columns.
		/// </summary>
		public override void Render(Graphics g, Rectangle r)
		{
			if (!g.IsVisible(r))
				return;
			RenderContent(g, r);
			int count = Math.Min(Children.Count, Panel.Columns.Count);
			for (int j = 0; j < count; j++)
			{
				Element child = Children[j];
				if (child != null && child.Visible && Panel.Columns[j].Visible)
				{
					Rectangle bounds = child.Bounds;
					bounds.Offset(r.Location);
					if (g.IsVisible(bounds))
						child.Render(g, bounds);
				}
			}
		}
	}
}

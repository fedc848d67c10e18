using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The outline tree of the grid: the column it is drawn in, its indent, style, lines and node
	/// images. Node rows get an expand/collapse button at their level; the other rows are indented
	/// below their node.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GridTree : IDisposable
	{
		private GridModel _grid;
		private int _column = -1;
		private int _indent = 15;
		private TreeStyleFlags _style = TreeStyleFlags.Lines | TreeStyleFlags.Symbols;
		private Color _lineColor = Color.DarkGray;
		private DashStyle _lineStyle = DashStyle.Dot;
		internal bool _cancel;

		internal GridTree(GridModel grid)
		{
			_grid = grid;
		}

		/// <summary>Gets or sets the column that shows the tree (-1 for none).</summary>
		[DefaultValue(-1)]
		public int Column
		{
			get { return _column; }
			set
			{
				_column = value;
				Repaint();
			}
		}

		/// <summary>Gets or sets the indent of each level, in pixels.</summary>
		[DefaultValue(15)]
		public int Indent
		{
			get { return _indent; }
			set
			{
				_indent = Math.Max(0, value);
				Repaint();
			}
		}

		/// <summary>Gets or sets how the tree is drawn.</summary>
		public TreeStyleFlags Style
		{
			get { return _style; }
			set
			{
				_style = value;
				Repaint();
			}
		}

		/// <summary>Gets or sets the colour of the tree lines.</summary>
		public Color LineColor
		{
			get { return _lineColor; }
			set
			{
				_lineColor = value;
				Repaint();
			}
		}

		/// <summary>Gets or sets the dash style of the tree lines.</summary>
		[DefaultValue(DashStyle.Dot)]
		public DashStyle LineStyle
		{
			get { return _lineStyle; }
			set
			{
				_lineStyle = value;
				Repaint();
			}
		}

		/// <summary>Gets or sets the image of collapsed nodes (null draws a plus button).</summary>
		[DefaultValue(null)]
		public C1Icon NodeImageCollapsed { get; set; }

		/// <summary>Gets or sets the image of expanded nodes (null draws a minus button).</summary>
		[DefaultValue(null)]
		public C1Icon NodeImageExpanded { get; set; }

		internal bool IsFlagSet(TreeStyleFlags flag)
		{
			return (_style & flag) != 0;
		}

		/// <summary>
		/// Gets the room the tree takes in a column: the indents of the deepest level, or 0 outside the
		/// tree column or when there are no nodes.
		/// </summary>
		internal int TreeWidth(int col)
		{
			if (col != _column || _grid._rows == null || _grid._rows.MaxNodeLevel < 0)
				return 0;
			return (_grid._rows.MaxNodeLevel + 2) * _indent;
		}

		/// <summary>
		/// Gets the indent of a cell's content in the tree column: a node's button goes before it, other
		/// rows sit one level below their node.
		/// </summary>
		internal int GetCellIndent(int row, int col)
		{
			if (TreeWidth(col) == 0 || row < 0 || row >= _grid._rows.Count)
				return 0;
			Row r = _grid._rows[row];
			if (r.IsFooter)
				return 0;
			if (r.IsNode)
				return (r._nodeLevel + 1) * _indent;
			Node parent = r.Node.GetNode(NodeTypeEnum.Parent);
			return parent != null ? (parent.Level + 2) * _indent : 0;
		}

		/// <summary>
		/// Gets the rectangle of the i-th button of the button bar.
		/// </summary>
		internal Rectangle GetButtonRect(Rectangle rc, int i, bool rtl)
		{
			int x = rtl ? rc.Right - (i + 1) * _indent : rc.X + i * _indent;
			return new Rectangle(x, rc.Y, _indent, rc.Height);
		}

		/// <summary>
		/// Gets the rectangle of a node row's expand/collapse button, in client coordinates.
		/// </summary>
		internal Rectangle GetButtonRect(int row, int col)
		{
			C1FlexGridBase view = _grid.View;
			if (view == null || row < 0 || row >= _grid._rows.Count || !_grid._rows[row].IsNode)
				return Rectangle.Empty;
			return GetNodeButtonRect(view.GetCellRectDisplay(row, col), _grid._rows[row].Node, view.Rtl);
		}

		/// <summary>
		/// Gets the rectangle of a node's expand/collapse button inside its cell.
		/// </summary>
		internal Rectangle GetNodeButtonRect(Rectangle rc, Node node, bool rtl)
		{
			int size = Math.Min(9, Math.Min(_indent, rc.Height) - 2);
			int x = node.Level * _indent + (_indent - size) / 2;
			x = rtl ? rc.Right - x - size : rc.X + x;
			return new Rectangle(x, rc.Y + (rc.Height - size) / 2, size, size);
		}

		/// <summary>
		/// Draws the button (or image) and the line of a node.
		/// </summary>
		internal void DrawNode(C1FlexGridBase view, Graphics g, Rectangle rc, Node node, int row)
		{
			if (!IsFlagSet(TreeStyleFlags.Symbols) && !IsFlagSet(TreeStyleFlags.Lines))
				return;
			Rectangle btn = GetNodeButtonRect(rc, node, view.Rtl);
			bool hasChildren = node.GetNode(NodeTypeEnum.FirstChild) != null;
			if (IsFlagSet(TreeStyleFlags.Lines))
			{
				using (Pen pen = new Pen(_lineColor) { DashStyle = _lineStyle })
				{
					int cx = btn.X + btn.Width / 2;
					if (hasChildren && !node.Collapsed)
						g.DrawLine(pen, cx, btn.Bottom, cx, rc.Bottom);
					if (node.GetNode(NodeTypeEnum.Parent) != null)
					{
						int px = view.Rtl ? btn.Right : btn.X;
						g.DrawLine(pen, view.Rtl ? px + _indent / 2 : px - _indent / 2, btn.Y + btn.Height / 2, px, btn.Y + btn.Height / 2);
					}
				}
			}
			if (!hasChildren || !IsFlagSet(TreeStyleFlags.Symbols))
				return;
			C1Icon icon = node.Collapsed ? NodeImageCollapsed : NodeImageExpanded;
			C1BitmapIcon bmp = icon as C1BitmapIcon;
			if (bmp != null && bmp.Source != null)
			{
				g.DrawImage(bmp.Source, btn);
				return;
			}
			g.FillRectangle(Brushes.White, btn);
			using (Pen pen = new Pen(_lineColor))
			{
				g.DrawRectangle(pen, btn);
				int cy = btn.Y + btn.Height / 2, cx = btn.X + btn.Width / 2;
				g.DrawLine(Pens.Black, btn.X + 2, cy, btn.Right - 2, cy);
				if (node.Collapsed)
					g.DrawLine(Pens.Black, cx, btn.Y + 2, cx, btn.Bottom - 2);
			}
		}

		/// <summary>
		/// Left collapses an expanded node (or goes to the node above), right expands a collapsed one.
		/// </summary>
		/// <returns>The row the cursor goes to.</returns>
		internal int HandleKey(int row, MoveCursorEnum move)
		{
			if (row < 0 || row >= _grid._rows.Count)
				return row;
			Node node = _grid._rows[row].Node;
			if (move == MoveCursorEnum.CellLeft)
			{
				if (node.Level >= 0 && !node.Collapsed && node.GetNode(NodeTypeEnum.FirstChild) != null)
				{
					node.Collapsed = true;
					return row;
				}
				Node parent = node.GetNode(NodeTypeEnum.Parent);
				return parent != null ? parent.Row.Index : row;
			}
			if (move == MoveCursorEnum.CellRight && node.Level >= 0 && node.Collapsed)
				node.Collapsed = false;
			return row;
		}

		private void Repaint()
		{
			if (_grid != null && _grid._rows != null)
				_grid.NotifyViews(GridChangedTypeEnum.RepaintGrid);
		}

		public void Dispose()
		{
			_grid = null;
		}
	}
}

using System;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A node of the grid's outline tree. A node row heads the rows below it down to the next node
	/// of the same or a lower level; other rows are leaves whose parent is the node above them.
	/// </summary>
	public class Node
	{
		private Row _row;

		internal Node(Row row)
		{
			_row = row;
		}

		/// <summary>Gets the row of the node.</summary>
		public Row Row
		{
			get { return _row; }
		}

		private RowCollection Rows
		{
			get { return (RowCollection)_row._coll; }
		}

		/// <summary>
		/// Gets or sets the outline level of the node (-1 for a row that is not a node).
		/// </summary>
		public int Level
		{
			get { return _row.IsNode ? _row._nodeLevel : -1; }
			set
			{
				_row._nodeLevel = (short)value;
				Rows.SetDirty();
				Rows.NotifyViews(GridChangedTypeEnum.RepaintGrid);
			}
		}

		/// <summary>
		/// Gets or sets whether the node hides its children.
		/// </summary>
		public bool Collapsed
		{
			get { return _row.IsNode && (_row._flags & RowColFlags.Collapsed) != 0; }
			set
			{
				if (!_row.IsNode || Collapsed == value)
					return;
				GridModel grid = _row.Grid;
				int index = _row.Index;
				GridTree tree = grid.Tree;
				tree._cancel = false;
				grid.NotifyViews(GridChangedTypeEnum.BeforeCollapse, index, -1);
				if (tree._cancel)
					return;
				_row.SetFlags(RowColFlags.Collapsed, value);
				UpdateChildren(index);
				Rows.SetDirty();
				grid.NotifyViews(GridChangedTypeEnum.AfterCollapse, index, -1);
			}
		}

		/// <summary>
		/// Gets or sets whether the node shows its children.
		/// </summary>
		public bool Expanded
		{
			get { return !Collapsed; }
			set { Collapsed = !value; }
		}

		/// <summary>
		/// Gets a node related to this one, or null.
		/// </summary>
		public Node GetNode(NodeTypeEnum type)
		{
			RowCollection rows = Rows;
			if (rows == null)
				return null;
			int index = _row.Index;
			int level = Level;
			switch (type)
			{
				case NodeTypeEnum.Parent:
					for (int i = index - 1; i >= rows.Fixed; i--)
						if (rows[i].IsNode && (!_row.IsNode || rows[i]._nodeLevel < level))
							return rows[i].Node;
					return null;
				case NodeTypeEnum.FirstChild:
					if (!_row.IsNode || index + 1 >= rows.Count)
						return null;
					Row next = rows[index + 1];
					return !next.IsNode || next._nodeLevel > level ? next.Node : null;
				case NodeTypeEnum.Root:
					Node n = this;
					for (Node p = GetNode(NodeTypeEnum.Parent); p != null; p = p.GetNode(NodeTypeEnum.Parent))
						n = p;
					return n;
				default:
					throw new NotSupportedException(type.ToString());
			}
		}

		/// <summary>
		/// Gets the range of the node: its row and the rows below it, down to the next node of the
		/// same or a lower level (or footer), across the scrollable columns.
		/// </summary>
		public CellRange GetCellRange()
		{
			RowCollection rows = Rows;
			int index = _row.Index, last = index;
			if (_row.IsNode)
			{
				for (int i = index + 1; i < rows.Count; i++, last++)
				{
					Row r = rows[i];
					if ((r.IsNode || r.IsFooter) && r._nodeLevel <= _row._nodeLevel)
						break;
				}
			}
			GridModel grid = _row.Grid;
			return new CellRange(grid, index, grid._cols.Fixed, last, grid._cols.Count - 1);
		}

		/// <summary>
		/// Hides or shows the rows below the node: a row is hidden when any node above it within this
		/// node is collapsed.
		/// </summary>
		private void UpdateChildren(int index)
		{
			RowCollection rows = Rows;
			int level = _row._nodeLevel;
			bool selfHides = Collapsed || _row.IsCollapsed;
			// levels of the collapsed nodes below this one whose rows come next
			var collapsed = new System.Collections.Generic.Stack<int>();
			for (int i = index + 1; i < rows.Count; i++)
			{
				Row r = rows[i];
				if ((r.IsNode || r.IsFooter) && r._nodeLevel <= level)
					break;
				if (r.IsNode)
					while (collapsed.Count > 0 && collapsed.Peek() >= r._nodeLevel)
						collapsed.Pop();
				r.SetFlags(RowColFlags.IsCollapsed, selfHides || collapsed.Count > 0);
				if (r.IsNode && (r._flags & RowColFlags.Collapsed) != 0)
					collapsed.Push(r._nodeLevel);
			}
		}
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The accessible object of a cell: its text, bounds and selection; a node cell of the tree column
	/// has the outline button as its child.
	/// </summary>
	internal class CellAccessibleObject : AccessibleObject
	{
		private readonly AccessibleObject _parent;
		private readonly int _row, _col;

		internal CellAccessibleObject(C1FlexGridBase grid, AccessibleObject parent, int row, int col)
		{
			Grid = grid;
			_parent = parent;
			_row = row;
			_col = col;
		}

		internal C1FlexGridBase Grid { get; private set; }

		public override AccessibleObject Parent
		{
			get { return _parent; }
		}

		public override AccessibleRole Role
		{
			// Every fixed cell, row headers included, reports the column-header role.
			get { return Grid.IsCellFixed(_row, _col) ? AccessibleRole.ColumnHeader : AccessibleRole.Cell; }
		}

		public override string Name
		{
			get { return string.Format("Row {0}, Column {1}", _row, _col); }
		}

		public override string Value
		{
			get { return Grid.GetDataDisplay(_row, _col); }
		}

		public override Rectangle Bounds
		{
			// Accessibility clients expect screen coordinates, so the client-area cell rectangle
			// is converted.
			get { return Grid.RectangleToScreen(Grid.GetCellRectDisplay(_row, _col)); }
		}

		public override AccessibleStates State
		{
			get
			{
				AccessibleStates state = AccessibleStates.Selectable | AccessibleStates.Focusable;
				if (Grid.IsCellSelected(_row, _col)) state |= AccessibleStates.Selected;
				if (Grid.IsCellCursor(_row, _col)) state |= AccessibleStates.Focused;
				return state;
			}
		}

		public override int GetChildCount()
		{
			// Only a node row's cell in the tree column has a child: its outline button.
			return Grid.Rows[_row].IsNode && _col == Grid.Tree.Column ? 1 : 0;
		}

		public override AccessibleObject GetChild(int index)
		{
			// A new button object is made on each call. Any other index, or a cell without a
			// button, gives null.
			return index == 0 && GetChildCount() == 1 ? new TreeButtonAccessibleObject(this, _row, _col) : null;
		}

		public override void Select(AccessibleSelection flags)
		{
			// Either flag moves the cursor to the cell; other flags are ignored.
			if ((flags & (AccessibleSelection.TakeSelection | AccessibleSelection.TakeFocus)) != 0)
				Grid.Select(_row, _col);
		}
	}
}

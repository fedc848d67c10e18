using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The accessible object of the grid: a table whose children are the cells of the visible rows.
	/// </summary>
	internal class GridAccessibleObject : Control.ControlAccessibleObject
	{
		private readonly C1FlexGridBase _grid;

		internal GridAccessibleObject(C1FlexGridBase grid) : base(grid)
		{
			_grid = grid;
		}

		public override AccessibleRole Role
		{
			get { return AccessibleRole.Table; }
		}

		public override int GetChildCount()
		{
			return _grid.Rows.Count * _grid.Cols.Count;
		}

		public override AccessibleObject GetChild(int index)
		{
			int cols = _grid.Cols.Count;
			if (cols == 0 || index < 0 || index >= GetChildCount())
				return null;
			return new CellAccessibleObject(_grid, this, index / cols, index % cols);
		}

		public override AccessibleObject GetFocused()
		{
			return _grid.Row >= 0 && _grid.Col >= 0 ? new CellAccessibleObject(_grid, this, _grid.Row, _grid.Col) : null;
		}
	}
}

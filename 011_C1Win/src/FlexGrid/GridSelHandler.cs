using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Keeps the cursor cell (r1, c1) and the selection (to r2, c2) of the grid. A selection change
	/// goes through BeforeSelChange (which may cancel it) and AfterSelChange.
	/// </summary>
	internal class GridSelHandler
	{
		private GridModel _grid;
		internal CellRange _range;
		internal CellRange _oldRange;
		internal CellRange _newRange;
		internal bool _selCancel;
		private SelectionModeEnum _selectionMode = SelectionModeEnum.Default;

		internal GridSelHandler(GridModel grid)
		{
			_grid = grid;
			_range = new CellRange(grid, -1, -1);
		}

		internal SelectionModeEnum SelectionMode
		{
			get { return _selectionMode; }
			set { _selectionMode = value; }
		}

		internal CellRange GetRange()
		{
			return _range;
		}

		/// <summary>
		/// Gets the cursor cell.
		/// </summary>
		internal CellRange GetCursor()
		{
			return new CellRange(_grid, _range.r1, _range.c1);
		}

		/// <summary>
		/// Gets the range the clipboard commands work on: the selection, normalized.
		/// </summary>
		internal CellRange GetClipRange()
		{
			CellRange rg = _range;
			rg.Normalize();
			return rg;
		}

		internal bool HasCursor()
		{
			return _range.r1 >= 0 && _range.c1 >= 0;
		}

		internal bool IsCellCursor(int row, int col)
		{
			return row == _range.r1 && col == _range.c1;
		}

		internal bool IsCellSelected(int row, int col)
		{
			if (_selectionMode == SelectionModeEnum.ListBox)
				return row >= 0 && row < _grid._rows.Count && _grid._rows[row].Selected && col >= _grid._cols.Fixed;
			if (row >= 0 && row < _grid._rows.Count && _grid._rows[row].Selected)
				return true;
			if (col >= 0 && col < _grid._cols.Count && _grid._cols[col].Selected)
				return true;
			return HasCursor() && _range.Contains(row, col);
		}

		/// <summary>
		/// Sets the selection without events (used to restore it after a sort).
		/// </summary>
		internal void SaveRange(CellRange rg)
		{
			_range = rg;
		}

		/// <summary>
		/// Selects a range as the selection mode allows, raising the selection events, and scrolls it into
		/// view when asked.
		/// </summary>
		internal void Select(C1FlexGridBase view, CellRange rg, bool show, bool force)
		{
			rg._grid = _grid;
			rg = Adjust(rg);
			if (!force && rg.r1 == _range.r1 && rg.c1 == _range.c1 && rg.r2 == _range.r2 && rg.c2 == _range.c2
				&& !_grid._rows._selChanged && !_grid._cols._selChanged)
			{
				if (show) _grid.NotifyViews(GridChangedTypeEnum.EnsureVisible, rg.r2, rg.c2);
				return;
			}
			_oldRange = _range;
			_newRange = rg;
			_selCancel = false;
			_grid.NotifyViews(GridChangedTypeEnum.BeforeSelChange);
			if (_selCancel)
				return;
			_range = rg;
			if (_selectionMode == SelectionModeEnum.ListBox)
				SelectRows(rg);
			_grid.NotifyViews(GridChangedTypeEnum.AfterSelChange, rg.r1, rg.c1, rg.r2, rg.c2);
			_grid.NotifyViews(GridChangedTypeEnum.RepaintGrid);
			if (show && rg.r2 >= 0 && rg.c2 >= 0)
				_grid.NotifyViews(GridChangedTypeEnum.EnsureVisible, rg.r2, rg.c2);
		}

		/// <summary>
		/// Selects or deselects the rows from the cursor row to a row (list-box selection).
		/// </summary>
		internal void SelectList(C1FlexGridBase view, int row, int col, bool select, RowCollection selRows)
		{
			int r1 = Math.Min(_range.r1 < 0 ? row : _range.r1, row);
			int r2 = Math.Max(_range.r1 < 0 ? row : _range.r1, row);
			for (int r = r1; r <= r2; r++)
				if (r >= _grid._rows.Fixed && r < _grid._rows.Count)
					_grid._rows[r].Selected = select;
			if (selRows != null)
				foreach (Row r in selRows)
					r.Selected = true;
			_range = new CellRange(_grid, row, col);
			_grid.NotifyViews(GridChangedTypeEnum.RepaintGrid);
		}

		/// <summary>
		/// Keeps the selection inside the grid after rows or columns changed.
		/// </summary>
		internal void Validate(GridChangedTypeEnum action)
		{
			if (_grid._rows == null || _grid._cols == null)
				return;
			int rows = _grid._rows.Count, cols = _grid._cols.Count;
			int fr = _grid._rows.Fixed, fc = _grid._cols.Fixed;
			if (rows <= fr || cols <= fc)
			{
				_range = new CellRange(_grid, -1, -1);
				return;
			}
			if (_range.r1 < 0 || _range.c1 < 0)
			{
				// a grid with scrollable cells gets the cursor on its first scrollable cell
				if (_range.r1 == -1 || _range.r1 == -2)
					_range = Adjust(new CellRange(_grid, fr, fc));
				return;
			}
			_range = Adjust(new CellRange(_grid, Clamp(_range.r1, fr, rows - 1), Clamp(_range.c1, fc, cols - 1),
				Clamp(_range.r2, fr, rows - 1), Clamp(_range.c2, fc, cols - 1)));
		}

		private static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		/// <summary>
		/// Shapes a range as the selection mode wants it.
		/// </summary>
		private CellRange Adjust(CellRange rg)
		{
			int lastRow = _grid._rows.Count - 1, lastCol = _grid._cols.Count - 1;
			switch (_selectionMode)
			{
				case SelectionModeEnum.Cell:
					rg.r2 = rg.r1;
					rg.c2 = rg.c1;
					break;
				case SelectionModeEnum.Row:
					rg.r2 = rg.r1;
					rg.c1 = _grid._cols.Fixed;
					rg.c2 = lastCol;
					break;
				case SelectionModeEnum.RowRange:
				case SelectionModeEnum.ListBox:
					rg.c1 = _grid._cols.Fixed;
					rg.c2 = lastCol;
					break;
				case SelectionModeEnum.Column:
					rg.c2 = rg.c1;
					rg.r1 = _grid._rows.Fixed;
					rg.r2 = lastRow;
					break;
				case SelectionModeEnum.ColumnRange:
					rg.r1 = _grid._rows.Fixed;
					rg.r2 = lastRow;
					break;
			}
			return rg;
		}

		private void SelectRows(CellRange rg)
		{
			foreach (Row r in _grid._rows)
				r._selected = false;
			for (int r = Math.Max(_grid._rows.Fixed, rg.TopRow); r <= rg.BottomRow && r < _grid._rows.Count; r++)
				_grid._rows[r]._selected = true;
		}
	}
}

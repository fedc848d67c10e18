using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Handles the mouse: hit-testing, selecting cells (Shift extends, dragging extends, Ctrl toggles
	/// rows in list-box mode), resizing columns and rows at their edges, sorting by a header click,
	/// outline buttons, check boxes, filter and expression icons and editing on double click.
	/// </summary>
	internal class GridMouseHandler : IDisposable
	{
		private const int ResizeMargin = 3;
		private const int GlyphWidth = 16;
		private C1FlexGridBase _grid;
		private MouseStateEnum _state = MouseStateEnum.None;
		private int _resizeIndex = -1;
		private int _resizeStart;
		private int _resizeSize;
		private HitTestInfo _down;

		internal GridMouseHandler(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>The super error provider that shows cell errors (a component of the form).</summary>
		internal Component C1SuperErrorProvider { get; set; }

		internal MouseStateEnum State
		{
			get { return _state; }
		}

		/// <summary>
		/// Finds what lies at a point of the grid.
		/// </summary>
		internal HitTestInfo HitTest(int x, int y)
		{
			Point cell = _grid.GetCellAt(x, y);
			int row = cell.Y, col = cell.X;
			if (row < 0 || col < 0)
				return new HitTestInfo(x, y, row, col, HitTestTypeEnum.None, false);
			Rectangle rc = _grid.GetCellRectDisplay(row, col);
			// In RTL the x position is mirrored, so column edges are measured from the right side.
			int px = _grid.Rtl ? _grid.ClientRectangle.Width - x : x;
			bool fixedRow = row < _grid.Rows.Fixed, fixedCol = col < _grid.Cols.Fixed;
			if (fixedRow)
			{
				// A point within 3 pixels of a column's trailing edge counts as resize. This is
				// tested before the glyphs, so the edge wins.
				if (Math.Abs(px - (_grid.Rtl ? _grid.ClientRectangle.Width - rc.Left : rc.Right)) <= ResizeMargin && AllowResize(true))
					return new HitTestInfo(x, y, row, col, HitTestTypeEnum.ColumnResize, false);
				// The filter glyph covers the last 16 pixels of the glyph-row cell. For example,
				// with Right at 200 it covers x from 184 to 200.
				if (row == _grid.Rows.GetGlyphRow() && _grid.AllowFiltering && !fixedCol && x >= rc.Right - GlyphWidth && x <= rc.Right)
					return new HitTestInfo(x, y, row, col, HitTestTypeEnum.FilterIcon, true);
				// the expression glyph is drawn left of the filter glyph
				int right = rc.Right - (_grid.AllowFiltering ? GlyphWidth : 0);
				// With filtering on and Right at 200, the expression glyph covers x from 168 to
				// 183; with filtering off, it covers 184 to 199.
				if (row == _grid.Rows.GetGlyphRow() && !fixedCol && x >= right - GlyphWidth && x < right && _grid.GridModel.ExpressionHelper.IsColumnExpressionEditable(col))
					return new HitTestInfo(x, y, row, col, HitTestTypeEnum.ExpressionIcon, false);
				return new HitTestInfo(x, y, row, col, fixedCol ? HitTestTypeEnum.None : HitTestTypeEnum.ColumnHeader, false);
			}
			if (fixedCol)
			{
				if (Math.Abs(y - rc.Bottom) <= ResizeMargin && AllowResize(false))
					return new HitTestInfo(x, y, row, col, HitTestTypeEnum.RowResize, false);
				return new HitTestInfo(x, y, row, col, HitTestTypeEnum.RowHeader, false);
			}
			GridTree tree = _grid.Tree;
			Row r = _grid.Rows[row];
			if (r.IsNode && col == tree.Column && tree.TreeWidth(col) > 0)
			{
				Rectangle btn = tree.GetNodeButtonRect(rc, r.Node, _grid.Rtl);
				// The button accepts clicks up to 2 pixels beyond its drawn bounds.
				btn.Inflate(2, 2);
				if (btn.Contains(x, y))
					return new HitTestInfo(x, y, row, col, HitTestTypeEnum.OutlineTree, false);
			}
			if (_grid.IsCellCheckBox(row, col) && _grid.GetCheckRect(row, col, _grid.GridModel.GetStyleDisplay(row, col), rc).Contains(x, y))
				return new HitTestInfo(x, y, row, col, HitTestTypeEnum.Checkbox, false);
			return new HitTestInfo(x, y, row, col, HitTestTypeEnum.Cell, false);
		}

		private bool AllowResize(bool cols)
		{
			AllowResizingEnum a = _grid.AllowResizing;
			return a == AllowResizingEnum.Both || (cols ? a == AllowResizingEnum.Columns : a == AllowResizingEnum.Rows);
		}

		internal void HandleDown(MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == 0)
				return;
			_down = HitTest(e.X, e.Y);
			switch (_down.Type)
			{
				case HitTestTypeEnum.ColumnResize:
				case HitTestTypeEnum.RowResize:
					bool cols = _down.Type == HitTestTypeEnum.ColumnResize;
					_state = MouseStateEnum.Resize;
					_resizeIndex = cols ? _down.Column : _down.Row;
					_resizeStart = cols ? e.X : e.Y;
					// The size at mouse down is kept, and a drag adds the offset from the start
					// point. For example, width 80, start 100, mouse at 130 gives 110.
					_resizeSize = cols ? _grid.Cols[_resizeIndex].WidthDisplay : _grid.Rows[_resizeIndex].HeightDisplay;
					_grid.SetTempCursor(cols ? GridCursors.ResizeCol : GridCursors.ResizeRow);
					return;
				case HitTestTypeEnum.FilterIcon:
				case HitTestTypeEnum.ExpressionIcon:
				// Header and glyph clicks act on mouse up, only when the mouse is still on the
				// same target.
				case HitTestTypeEnum.ColumnHeader:
					return;
				case HitTestTypeEnum.OutlineTree:
					Node node = _grid.Rows[_down.Row].Node;
					node.Collapsed = !node.Collapsed;
					return;
				case HitTestTypeEnum.Checkbox:
					_grid.Select(_down.Row, _down.Column);
					_grid.StartEditing(_down.Row, _down.Column, '\0', true);
					return;
				case HitTestTypeEnum.RowHeader:
					RowWithDetails rwd = _grid.Rows[_down.Row] as RowWithDetails;
					if (rwd != null)
						rwd.Collapsed = !rwd.Collapsed;
					_grid.Select(_down.Row, _grid.Cols.Fixed, _down.Row, _grid.Cols.Count - 1, true);
					_state = MouseStateEnum.Select;
					return;
				case HitTestTypeEnum.Cell:
					if (_grid.SelectionMode == SelectionModeEnum.ListBox && (Control.ModifierKeys & Keys.Control) != 0)
					{
						Row row = _grid.Rows[_down.Row];
						row.Selected = !row.Selected;
						return;
					}
					// Shift extends from the cursor cell to the clicked cell.
					if ((Control.ModifierKeys & Keys.Shift) != 0 && _grid.Row >= 0)
						_grid.Select(_grid.Row, _grid.Col, _down.Row, _down.Column, true);
					else
						_grid.Select(_down.Row, _down.Column);
					_state = MouseStateEnum.Select;
					return;
			}
		}

		internal void HandleMove(MouseEventArgs e)
		{
			if (_state == MouseStateEnum.Resize)
			{
				bool cols = _down.Type == HitTestTypeEnum.ColumnResize;
				int delta = (cols ? e.X : e.Y) - _resizeStart;
				// In RTL a column's trailing edge is on its left, so moving left widens it.
				if (cols && _grid.Rtl) delta = -delta;
				int size = Math.Max(0, _resizeSize + delta);
				RowColCollection coll = cols ? (RowColCollection)_grid.Cols : _grid.Rows;
				// A MinSize or MaxSize of 0 sets no limit; the size is never negative.
				if (coll.MinSize > 0) size = Math.Max(coll.MinSize, size);
				if (coll.MaxSize > 0) size = Math.Min(coll.MaxSize, size);
				if (cols) _grid.Cols[_resizeIndex].Width = size;
				else _grid.Rows[_resizeIndex].Height = size;
				return;
			}
			if (_state == MouseStateEnum.Select && (e.Button & MouseButtons.Left) != 0)
			{
				Point cell = _grid.GetCellAt(e.X, e.Y, false);
				// Dragging over fixed rows or columns does not extend the selection.
				if (cell.X >= _grid.Cols.Fixed && cell.Y >= _grid.Rows.Fixed)
					_grid.ExtendSelection(cell.Y, cell.X, true);
				return;
			}
			if (e.Button == MouseButtons.None)
			{
				HitTestTypeEnum t = HitTest(e.X, e.Y).Type;
				_grid.SetTempCursor(t == HitTestTypeEnum.ColumnResize ? GridCursors.ResizeCol
					: t == HitTestTypeEnum.RowResize ? GridCursors.ResizeRow : GridCursors.Default);
			}
		}

		internal void HandleUp(MouseEventArgs e)
		{
			MouseStateEnum state = _state;
			// The state is cleared before any early return, so a release always ends a resize or
			// selection drag.
			ResetMouse();
			if (state == MouseStateEnum.Resize || (e.Button & MouseButtons.Left) == 0)
				return;
			HitTestInfo up = HitTest(e.X, e.Y);
			// Releasing in a different cell from the press cancels the click, for example a sort.
			if (up.Row != _down.Row || up.Column != _down.Column)
				return;
			if (up.Type == HitTestTypeEnum.FilterIcon && _down.Type == HitTestTypeEnum.FilterIcon)
				_grid._filterHandler.HandleClick(up);
			else if (up.Type == HitTestTypeEnum.ExpressionIcon && _down.Type == HitTestTypeEnum.ExpressionIcon)
				_grid.GridModel.ExpressionHelper.OpenExpressionEditorForm(up.Column);
			else if (up.Type == HitTestTypeEnum.ColumnHeader && _down.Type == HitTestTypeEnum.ColumnHeader
				&& _grid.AllowSorting != AllowSortingEnum.None && _grid.Cols[up.Column].AllowSorting)
				_grid.MouseSort(up.Column);
		}

		internal void HandleDblClick(MouseEventArgs e)
		{
			HitTestInfo hit = HitTest(e.X, e.Y);
			if (hit.Type == HitTestTypeEnum.ColumnResize)
				_grid.AutoSizeCol(hit.Column);
			else if (hit.Type == HitTestTypeEnum.RowResize)
				_grid.AutoSizeRow(hit.Row);
			else if (hit.Type == HitTestTypeEnum.Cell)
				_grid.StartEditing(hit.Row, hit.Column, e.Location, true);
		}

		internal void CancelDragResize()
		{
			if (_state == MouseStateEnum.Resize || _state == MouseStateEnum.Drag)
				ResetMouse();
		}

		internal void ResetMouse()
		{
			if (_state == MouseStateEnum.Resize)
				_grid.SetTempCursor(GridCursors.Default);
			_state = MouseStateEnum.None;
			_resizeIndex = -1;
		}

		public void Dispose()
		{
			C1SuperErrorProvider = null;
		}
	}
}

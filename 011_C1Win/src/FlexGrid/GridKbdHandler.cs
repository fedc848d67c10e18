using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Handles the keyboard: moving the cursor (arrows, page, home/end, Enter and Tab as KeyActionEnter
	/// and KeyActionTab say), extending the selection with Shift, editing (F2, typing, Space on check
	/// boxes), deleting rows, the clipboard keys and the auto-search of typed text.
	/// </summary>
	internal class GridKbdHandler : IDisposable
	{
		private C1FlexGridBase _grid;
		internal KeyActionEnum _actionEnter = KeyActionEnum.MoveDown;
		internal KeyActionEnum _actionTab = KeyActionEnum.None;
		private AutoSearchEnum _autoSearch = AutoSearchEnum.None;
		private double _autoSearchDelay = 1.0;
		private string _search = string.Empty;
		private DateTime _lastKey;

		internal GridKbdHandler(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		internal AutoSearchEnum AutoSearch
		{
			get { return _autoSearch; }
			set { _autoSearch = value; }
		}

		/// <summary>Seconds after which the typed search text starts over.</summary>
		internal double AutoSearchDelay
		{
			get { return _autoSearchDelay; }
			set { _autoSearchDelay = value; }
		}

		internal bool IsSearching()
		{
			// A search continues only within the delay. With a delay of 1.0, a key typed 1.5 s
			// after the last one starts a new search.
			return _search.Length > 0 && (DateTime.Now - _lastKey).TotalSeconds < _autoSearchDelay;
		}

		internal void ResetSearch()
		{
			_search = string.Empty;
		}

		internal bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
				case Keys.PageUp: case Keys.PageDown: case Keys.Home: case Keys.End:
					return true;
				case Keys.Enter:
					return _actionEnter != KeyActionEnum.None;
				case Keys.Tab:
					// Ctrl+Tab is never claimed, so it keeps its normal focus handling outside the
					// grid.
					return _actionTab != KeyActionEnum.None && (keyData & Keys.Control) == 0;
			}
			return false;
		}

		internal void OnKeyDown(KeyEventArgs e)
		{
			int row = _grid.Row, col = _grid.Col;
			if (row < 0 || col < 0)
				return;
			bool shift = e.Shift, ctrl = e.Control;
			MoveCursorEnum? move = null;
			switch (e.KeyCode)
			{
				case Keys.Up: move = MoveCursorEnum.CellUp; break;
				case Keys.Down: move = MoveCursorEnum.CellDown; break;
				case Keys.Left: move = MoveCursorEnum.CellLeft; break;
				case Keys.Right: move = MoveCursorEnum.CellRight; break;
				case Keys.PageUp: move = MoveCursorEnum.PageUp; break;
				case Keys.PageDown: move = MoveCursorEnum.PageDown; break;
				case Keys.Home: move = ctrl ? MoveCursorEnum.HomeUp : MoveCursorEnum.HomeLeft; break;
				case Keys.End: move = ctrl ? MoveCursorEnum.EndDown : MoveCursorEnum.EndRight; break;
				case Keys.Enter:
					move = KeyAction(_actionEnter, shift);
					// With Enter and Tab, Shift reverses the direction instead of extending the
					// selection.
					shift = false;
					break;
				case Keys.Tab:
					move = KeyAction(_actionTab, shift);
					shift = false;
					break;
				case Keys.F2:
					_grid.StartEditing(row, col, '\0', true);
					e.Handled = true;
					return;
				case Keys.Delete:
					// Rows are deleted only from unbound grids, and only when some rows are
					// selected.
					if (_grid.AllowDelete && !_grid.GridModel.IsDataBound() && _grid.Rows.Selected.Count > 0)
					{
						// Rows are removed bottom-up so that removing one does not shift the rows
						// still to visit; fixed rows are never removed.
						for (int r = _grid.Rows.Count - 1; r >= _grid.Rows.Fixed; r--)
							if (_grid.Rows[r].Selected)
								_grid.Rows.Remove(r);
						e.Handled = true;
					}
					return;
				case Keys.C:
				case Keys.Insert:
					if (ctrl && _grid.AutoClipboard)
					{
						_grid.Copy();
						e.Handled = true;
					}
					return;
				case Keys.X:
					if (ctrl && _grid.AutoClipboard)
					{
						_grid.Cut();
						e.Handled = true;
					}
					return;
				case Keys.V:
					if (ctrl && _grid.AutoClipboard)
					{
						_grid.Paste();
						e.Handled = true;
					}
					return;
			}
			if (move == null)
				return;
			// Moving the cursor ends any auto-search in progress.
			ResetSearch();
			_grid.MoveSelection(move.Value, shift, row, col);
			e.Handled = true;
		}

		private static MoveCursorEnum? KeyAction(KeyActionEnum action, bool back)
		{
			switch (action)
			{
				case KeyActionEnum.MoveDown:
					return back ? MoveCursorEnum.CellUp : MoveCursorEnum.CellDown;
				case KeyActionEnum.MoveAcross:
				case KeyActionEnum.MoveAcrossOut:
				case KeyActionEnum.CycleOnRow:
					return back ? MoveCursorEnum.CellPrev : MoveCursorEnum.CellNext;
			}
			return null;
		}

		/// <summary>
		/// Typing starts an edit with the key, or (with auto-search) finds the typed text in the column.
		/// </summary>
		/// <returns>True when the key was used.</returns>
		internal bool OnKeyPress(KeyPressEventArgs e)
		{
			int row = _grid.Row, col = _grid.Col;
			// Control characters are ignored, except Space, which toggles check boxes.
			if (row < 0 || col < 0 || char.IsControl(e.KeyChar) && e.KeyChar != ' ')
				return false;
			// Space never becomes part of the search text.
			if (_autoSearch != AutoSearchEnum.None && e.KeyChar != ' ')
			{
				if (!IsSearching())
					_search = string.Empty;
				_search += e.KeyChar;
				_lastKey = DateTime.Now;
				// FromTop searches from the first scrollable row; otherwise the search starts at
				// the cursor row.
				int start = _autoSearch == AutoSearchEnum.FromTop ? _grid.Rows.Fixed : row;
				int found = _grid.FindRow(_search, start, col, false, false, true);
				if (found > -1)
					_grid.Select(found, col);
				// The key is used up even when no row matches.
				return true;
			}
			if (e.KeyChar == ' ' && _grid.IsCellCheckBox(row, col))
				return _grid.StartEditing(row, col, '\0', true);
			return _grid.StartEditing(row, col, e.KeyChar, false);
		}

		public void Dispose()
		{
			_grid = null;
		}
	}
}

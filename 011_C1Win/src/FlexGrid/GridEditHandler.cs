using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Hosts the cell editors: it toggles check boxes, places a text box or a drop-down over the cell
	/// being edited, and on finishing validates the value and writes it back to the grid.
	/// </summary>
	internal class GridEditHandler : IDisposable
	{
		private C1FlexGridBase _grid;
		private Control _editor;
		private int _row = -1;
		private int _col = -1;
		private bool _finishing;
		internal EditFlags _options = EditFlags.All;
		internal bool _validateFailed;

		internal GridEditHandler(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>The row being edited (-1 when none).</summary>
		internal int Row { get { return _editor != null ? _row : -1; } }

		/// <summary>The column being edited (-1 when none).</summary>
		internal int Col { get { return _editor != null ? _col : -1; } }

		/// <summary>
		/// The active editor; a StartEdit handler may set its own.
		/// </summary>
		internal Control Editor
		{
			get { return _editor; }
			set { _editor = value; }
		}

		/// <summary>
		/// Gets the kind of editor a cell gets.
		/// </summary>
		internal EditorTypeEnum GetEditorType(int row, int col)
		{
			GridModel model = _grid.GridModel;
			if (model.IsBadRowCol(row, col))
				return EditorTypeEnum.None;
			if (_grid.IsCellCheckBox(row, col))
				return EditorTypeEnum.Checkbox;
			if (model.GetCellEditor(row, col) != null)
				return EditorTypeEnum.Default;
			string list = model.GetCellComboList(row, col);
			if (model.GetCellDataMap(row, col) != null || !string.IsNullOrEmpty(list))
			{
				if (list == "...") return EditorTypeEnum.PopUp;
				if (list == "|...") return EditorTypeEnum.PopEdit;
				return EditorTypeEnum.DropDown;
			}
			Type t = model.GetCellDataType(row, col);
			if (t == typeof(DateTime))
				return EditorTypeEnum.DatePicker;
			if (t != null && Util.Types.IsNumeric(t))
				return EditorTypeEnum.Number;
			return EditorTypeEnum.Text;
		}

		/// <summary>
		/// Gets the rectangle of a cell's drop-down button.
		/// </summary>
		internal Rectangle GetButtonRect(Rectangle rc, C1.Win.FlexGrid.Util.Styles.Style s)
		{
			int w = Math.Min(SystemInformation.VerticalScrollBarWidth, rc.Width);
			return new Rectangle(_grid.Rtl ? rc.X : rc.Right - w, rc.Y, w, rc.Height);
		}

		/// <summary>
		/// Starts editing a cell: toggles a check box, or opens an editor over the cell (with the key
		/// typed, when one started the edit).
		/// </summary>
		internal bool StartEditing(int row, int col, char key, bool force, Point ptMouse, bool dblClick)
		{
			if (_editor != null && !FinishEditing(false))
				return false;
			if (!_grid.CanStartEdit(row, col))
				return false;
			EditorTypeEnum type = GetEditorType(row, col);
			var e = new RowColEventArgs(row, col);
			if (type == EditorTypeEnum.Checkbox)
			{
				if (!_grid.OnStartAndValidateEdit(e))
					return false;
				_grid.SetCellCheckEdit(row, col, _grid.GetNextCheckValue(row, col));
				_grid.OnAfterEdit(e);
				return true;
			}

			_row = row;
			_col = col;
			_grid.OnStartEditInternal(e);
			if (e.Cancel)
			{
				_editor = null;
				return false;
			}
			if (_editor == null)
				_editor = _grid.GridModel.GetCellEditor(row, col) ?? CreateEditor(type, row, col);

			string text = key != '\0' && !char.IsControl(key) ? key.ToString() : GetEditText(row, col);
			_editor.Text = text;
			TextBox tb = _editor as TextBox;
			if (tb != null)
				tb.SelectionStart = tb.Text.Length;
			if (_editor.Parent != _grid)
				_grid.Controls.Add(_editor);
			UpdatePosition();
			_editor.KeyDown += OnEditorKeyDown;
			_editor.Leave += OnEditorLeave;
			_editor.Visible = true;
			_editor.Focus();
			_grid.OnSetupEditor(e);
			return true;
		}

		private Control CreateEditor(EditorTypeEnum type, int row, int col)
		{
			if (type == EditorTypeEnum.DropDown)
			{
				ComboBoxEditor cb = _grid.ComboBoxEditor;
				cb.Fill(row, col);
				return cb;
			}
			return new TextBoxEditor(_grid.GridModel.GetCellDataType(row, col));
		}

		private string GetEditText(int row, int col)
		{
			GridModel model = _grid.GridModel;
			if (model.GetCellDataMap(row, col) != null || !string.IsNullOrEmpty(model.GetCellFormat(row, col)))
				return _grid.GetDataDisplay(row, col);
			object o = _grid.GetData(row, col);
			return o != null ? o.ToString() : string.Empty;
		}

		/// <summary>
		/// Makes sure the editor of the cursor cell is shown (when edits start without a request).
		/// </summary>
		internal void EnsureEditorActive()
		{
			if (_editor == null && _grid.Row >= 0 && _grid.Col >= 0)
				StartEditing(_grid.Row, _grid.Col, '\0', false, Point.Empty, false);
		}

		/// <summary>
		/// Places the editor over its cell (after scrolling or resizing).
		/// </summary>
		internal void UpdatePosition()
		{
			if (_editor == null)
				return;
			Rectangle rc = _grid.GetCellRectEditor(_row, _col);
			IC1EmbeddedEditor ee = _editor as IC1EmbeddedEditor;
			if (ee != null)
				ee.C1EditorUpdateBounds(rc);
			else
				_editor.Bounds = rc;
		}

		/// <summary>
		/// Finishes (or cancels) the edit: the value is validated and written to the cell, and the editor
		/// is removed. Returns false when validation keeps the editor open.
		/// </summary>
		internal bool FinishEditing(bool cancel)
		{
			if (_editor == null || _finishing)
				return true;
			_finishing = true;
			try
			{
				int row = _row, col = _col;
				if (!cancel)
				{
					if (_grid.OnValidateEdit(row, col, true))
					{
						_validateFailed = true;
						return false;
					}
					object value = _editor is IC1EmbeddedEditor ? ((IC1EmbeddedEditor)_editor).C1EditorGetValue() : _editor.Text;
					try
					{
						_grid.SetDataEdit(row, col, value, true);
					}
					catch (Exception x)
					{
						_grid.OnGridError(row, col, x, false);
					}
				}
				CloseEditor();
				_grid.OnAfterEdit(new RowColEventArgs(row, col));
				return true;
			}
			finally
			{
				_finishing = false;
			}
		}

		private void CloseEditor()
		{
			Control editor = _editor;
			_editor = null;
			editor.KeyDown -= OnEditorKeyDown;
			editor.Leave -= OnEditorLeave;
			bool focused = editor.ContainsFocus;
			editor.Visible = false;
			_grid.Controls.Remove(editor);
			if (focused)
				_grid.Focus();
			_grid.Invalidate();
		}

		private void OnEditorKeyDown(object sender, KeyEventArgs e)
		{
			var ke = new KeyEditEventArgs(_row, _col, e);
			_grid.OnKeyDownEdit(ke);
			if (ke.Handled)
			{
				e.Handled = true;
				return;
			}
			switch (e.KeyCode)
			{
				case Keys.Escape:
					FinishEditing(true);
					e.Handled = true;
					break;
				case Keys.Enter:
				case Keys.Tab:
					int row = _row, col = _col;
					if (FinishEditing(false))
						_grid.MoveSelection(e.KeyCode == Keys.Enter ? MoveCursorEnum.CellDown : e.Shift ? MoveCursorEnum.CellPrev : MoveCursorEnum.CellNext, false, row, col);
					e.Handled = true;
					break;
			}
		}

		private void OnEditorLeave(object sender, EventArgs e)
		{
			FinishEditing(false);
		}

		public void Dispose()
		{
			if (_editor != null)
				CloseEditor();
		}
	}
}

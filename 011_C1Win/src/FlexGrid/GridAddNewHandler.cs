using System;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Keeps the new-row template of an unbound grid with AllowAddNew: an empty last row that becomes a
	/// real row (and makes a new template after it) as soon as a value goes in.
	/// </summary>
	internal class GridAddNewHandler
	{
		private GridModel _grid;
		private bool _allowAddNew;
		private bool _allowDelete;
		private bool _updating;

		internal GridAddNewHandler(GridModel grid)
		{
			_grid = grid;
		}

		internal bool AllowAddNew
		{
			get { return _allowAddNew; }
			set
			{
				if (_allowAddNew != value)
				{
					_allowAddNew = value;
					UpdateAddRow();
				}
			}
		}

		internal bool AllowDelete
		{
			get { return _allowDelete; }
			set { _allowDelete = value; }
		}

		private bool Active
		{
			get
			{
				C1FlexGridBase view = _grid.View;
				return _allowAddNew && view != null && !view.GetDesignMode() && !view.Initializing && !_grid.IsDataBound();
			}
		}

		/// <summary>
		/// Adds the template row when it is wanted and missing, and removes it when it is not wanted.
		/// </summary>
		internal void UpdateAddRow()
		{
			RowCollection rows = _grid._rows;
			if (_updating || rows == null)
				return;
			_updating = true;
			try
			{
				Row last = rows.GetLastRow();
				bool hasTemplate = last != null && last.IsNew;
				if (Active && !hasTemplate)
					rows.InsertInternal(rows.List.Count, false, RowColFlags.New, 0);
				else if (!Active && hasTemplate && last._cellData == null)
					rows.RemoveInternal(last, false);
			}
			finally
			{
				_updating = false;
			}
		}

		/// <summary>
		/// Makes the template row a real row when a cell of it is edited, and adds the next template.
		/// </summary>
		internal void SetDataEdit(int row, int col)
		{
			if (row < 0 || row >= _grid._rows.Count || !_grid._rows[row].IsNew)
				return;
			TryAddNew();
		}

		/// <summary>
		/// Turns the template row into a real row and adds a new template after it.
		/// </summary>
		internal void TryAddNew()
		{
			Row last = _grid._rows.GetLastRow();
			if (last == null || !last.IsNew)
				return;
			last.SetFlags(RowColFlags.New, false);
			_grid._rows.SetDirty();
			_grid.NotifyViews(GridChangedTypeEnum.RowAdded, last.Index, -1);
			UpdateAddRow();
		}

		internal void Reset()
		{
			_updating = false;
		}
	}
}

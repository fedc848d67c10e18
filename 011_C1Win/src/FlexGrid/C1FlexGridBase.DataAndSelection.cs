using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System;
using System.ComponentModel;
using System.Text;
using C1.Util;
using C1.Util.Licensing;
using C1.Win.FlexGrid.Styles;
using C1.Win.FlexGrid.Util.Styles;
using C1.Win.FlexGrid.Util;
using C1.Win.CoditionalFormatting;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Represents a Win Forms flex grid control.
    /// </summary>
    public abstract partial class C1FlexGridBase : C1.Win.FlexGrid.Util.BaseControls.ScrollableControl, 
        C1.Util.Localization.ICustomLocalizer, IFormattableView, ISupportInitialize
    {

        #region Properties

        /// <summary>
        /// Gets or sets a value that determines the position of the sort glyphs within
        /// column header cells.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ShowSort", "Gets or sets a value that determines the position of the sort glyphs within column header cells.")]
        [DefaultValue(ShowSortPositionEnum.Auto)]
        public ShowSortPositionEnum ShowSortPosition
        {
            get { return _sortGlyphPos; }
            set 
            {
                _sortGlyphPos = value;
                Invalidate(); 
            }
        }

		/// <summary>
		/// Gets or sets whether the grid should display error information in cells and rows.
		/// </summary>
		[C1Category("Data")]
		[C1Description("ShowErrors", "Gets or sets whether the grid should display error information in cells and rows.")]
		[DefaultValue(false)]
		public bool ShowErrors
		{
			get { return _showErrors; }
			set
			{
				_showErrors = value;
                Invalidate();
			}
		}

        /// <summary>
        /// Gets or sets whether the grid should display labels over cells whose contents
        /// are partially hidden.
        /// </summary>
        [C1Category("Behavior"), C1Description("ShowCellLabels", "Gets or sets whether the grid should display labels over cells whose contents are partially hidden.")]
        [DefaultValue(false)]
        public bool ShowCellLabels
        {
            get { return _cellLabelControl != null; }
            set
            {
                // Toggling the label control can steal focus from the form, so the active form
                // state and its active control are captured here and restored after the control is
                // created or disposed.
                var form = TopLevelControl as Form;
                var focus = form != null 
                    && form.ContainsFocus 
                    && Form.ActiveForm == form;
                var ac = form != null ? ((ContainerControl)form).ActiveControl : null;

                if (value && _cellLabelControl == null)
                {
                    _cellLabelControl = new CellLabelControl(this);
                    _cellLabelControl.CellLabelDelay = CellLabelDelay;
                }
                if (!value && _cellLabelControl != null)
                {
                    // Hiding the label before disposing it keeps it from being left on screen
                    // while it is torn down.
                    _cellLabelControl.Visible = false;
                    _cellLabelControl.Dispose();
                    _cellLabelControl = null;
                }

                // Focus is restored only when this form was the active form and already held focus
                // before the change; otherwise activating it would pull focus away from another
                // window.
                if (focus && form != null)
                {
                    form.Activate();
                    if (ac != null && !ac.IsDisposed)
                    {
                        ac.Focus();
                    }
                }

                // The label is shown after focus is restored, so it appears for the cell that is
                // current once the form is active again.
                if (value && _cellLabelControl != null)
                {
                    _cellLabelControl.ShowCellLabel();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value determining the timeout that needs to pass, after the mouse
        /// pointer is over a cell, or a cell changes into focused state, and a cell label
        /// will be displayed.
        /// </summary>
        [C1Category("Behavior"), C1Description("CellLabelDelay", "Represents the period of time, in milliseconds, that the mouse pointer remains over a cell whose contents are partially hidden, before the tooltip label is displayed.")]
        [DefaultValue(0)]
        public int CellLabelDelay
        {
            get { return _cellLabelDelay; }
            set
            {
                if (value != _cellLabelDelay)
                {
                    _cellLabelDelay = value;
                    // The delay is pushed to the label control only while labels are on; when they
                    // are off, the value is just stored and applied by the ShowCellLabels setter
                    // when the control is created.
                    if (ShowCellLabels)
                	{
                        if (_cellLabelControl == null)
                    	{
                            _cellLabelControl = new CellLabelControl(this);
                    	}
                        _cellLabelControl.CellLabelDelay = _cellLabelDelay;
                	}
                }
            }
        }

		/// <summary>
		/// Gets or sets whether the user is allowed to sort columns using the mouse.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("AllowSorting", "Gets or sets whether the user is allowed to sort columns using the mouse.")]
		[DefaultValue(AllowSortingEnum.SingleColumn)]
		public AllowSortingEnum AllowSorting
		{
			get { return _allowSorting; }
			set
			{
				_allowSorting = value;
                Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether the last column should be extended to fill the control.
		/// </summary>
		/// <remarks>
		/// Set this property to True to make the grid extend the last column to fill
		/// the available space of the control. If the grid's control rectangle is wider than
		/// the sum of the column widths, the last column is automatically widened to take up
		/// the space that would otherwise be empty. If you later resize a visible column or
		/// add or remove columns from the grid, the grid fills the empty space again.
		/// </remarks>
		[C1Category("Layout")]
		[C1Description("ExtendLastCol", "Gets or sets whether the last column should be extended to fill the control.")]
		[DefaultValue(false)]
		public bool ExtendLastCol
		{
			get { return _extendLastCol; }
			set
			{
				if (_extendLastCol == value) return;
				_extendLastCol = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the current cell row index.
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Row 
		{
			get 
			{
				// With no selection handler there is no current cell, and -1 is returned. The same
				// holds for Col.
				return (SelHandler != null) ? SelHandler._range.r1 : -1; 
			}
			set 
			{
				// Select makes the new row the current cell and collapses the selection to that
				// single cell, so any extended range is lost.
				if (value != Row) Select(value, this.Col);
			}
		}

		/// <summary>
		/// Gets or sets the current cell column index.
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Col
		{
			get 
			{
                return (SelHandler != null) ? SelHandler._range.c1 : -1;
			}
			set 
			{
				if (value != this.Col) Select((int)Row, value);
			}
		}

		/// <summary>
		/// Gets or sets the active selection row index.
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RowSel 
		{
			get 
			{ 
				// Unlike Row and Col, this getter has no null check and needs the selection
				// handler to exist. The same holds for ColSel.
				return SelHandler._range.r2; 
			}
			set 
			{ 
				// Only the trailing cell moves and the anchor (Row, Col) stays put, so the range
				// grows or shrinks from the current cell.
				ExtendSelection(value, ColSel, false); 
			}
		}

		/// <summary>
		/// Gets or sets the active selection column index.
		/// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ColSel 
		{
			get 
			{ 
                return SelHandler._range.c2;
			}
			set 
			{ 
				ExtendSelection(RowSel, value, false); 
			}
		}

		/// <summary>
		/// Gets the collection of Rows in the grid.
		/// </summary>
		[C1Category("Layout")]
        [C1Description("Rows", "Gets the collection of Rows in the grid.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RowCollection Rows
		{
			get { return _gridModel._rows; }
		}

		/// <summary>
		/// Gets the collection of Columns in the grid.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("Cols", "Gets the collection of Columns in the grid.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ColumnCollection Cols
		{
			get { return _gridModel != null ? _gridModel._cols : null; }
			// The collection is owned by the grid model, so assigning it always throws.
			set { throw new NotSupportedException(RuntimeStrings.Errors.PropIsReadOnly); }
		}

        /// <summary>
        /// Gets or sets a string that completely defines the columns of the grid.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [RefreshProperties(RefreshProperties.All)]
        [Localizable(true)]
        [DefaultValue("1,0,0,0,0,-1,Columns:")]
        public string ColumnInfo
        {
            get
            {
                return Cols.BuildString(false);
            }
            set
            {
                // During initialization the column string is stored in _columnInfo instead of
                // being parsed here.
                if (!_initializing)
                {
                    Cols.ParseString(this, value);
                }
                else _columnInfo = value;
            }
        }

		/// <summary>
		/// Gets or sets the index of the column that is displayed in the grid's leftmost nonfixed column.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int LeftCol
		{
			get 
			{
				// The view range is rebuilt lazily, only when it has been invalidated, so it
				// matches the current scroll position before it is read.
				if(!_viewRange.IsValid) UpdateViewRange();
				return _viewRange.c1; 
			}
			set 
			{
                // UpdateCount is set to zero for the duration of the scroll, so the scroll
                // position can be applied even inside a BeginUpdate block, and it is then put back
                // to its old value on every path.
                int counter = UpdateCount;
                UpdateCount = 0;

                // always update scroll size
                if (!Visible || counter > 0) UpdateScrollSize();

                // Fixed and frozen columns never scroll, so the first scrollable column is the
                // lowest valid LeftCol. If every column is fixed or frozen, the second check fails
                // and nothing scrolls.
                int start = Cols.Fixed + Cols.Frozen;
				if (value < start) value = start;
				if (value >= Cols.Count) value = Cols.Count - 1;
                if (value < start)
                {
                    UpdateCount = counter;
                    return;
                }

                // The target offset is measured from the first scrollable column. For example,
                // with that column's Left at 100 and the target's Left at 340, the offset is 240,
                // and it is applied as the negative scroll position -240.
                int pos = Cols[value].Left - (Cols[start].Left);
				int max = ScrollSize.Width;
				
				// The offset is capped at ScrollSize, so a column near the right end is scrolled
				// as far as it can go instead of leaving empty space after the last column.
				if (pos > max) pos = max; // can't scroll to non-existent area
				ScrollPosition = new Point(-pos, ScrollPosition.Y);
                UpdateCount = counter;
            }
		}
		/// <summary>
		/// Gets or sets the index of the row that is displayed in the grid's top nonfixed row. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TopRow
		{
			get 
			{
				if (!_viewRange.IsValid) UpdateViewRange();
				return _viewRange.r1; 
			}
			set 
			{
                int counter = UpdateCount;
                UpdateCount = 0;

                // always update scroll size
                if (!Visible || counter > 0) UpdateScrollSize();

                // This mirrors LeftCol for rows: values are clamped to the first non-fixed,
                // non-frozen row and to the last row, and if there are no scrollable rows only
                // UpdateCount is restored.
                int start = Rows.Fixed + Rows.Frozen;
				if (value < start) value = start;
				if (value >= Rows.Count) value = Rows.Count - 1;
                if (value >= start)
                {
                    // This works the same way as LeftCol. For example, with the first scrollable
                    // row's Top at 40 and the target row's Top at 400, the offset is 360, applied
                    // as -360 and capped at ScrollSize.Height.
                    int pos = Rows[value].Top - Rows[start].Top;
                    int max = ScrollSize.Height;

                    if (pos > max) pos = max; // can't scroll to non-existent area
                    ScrollPosition = new Point(ScrollPosition.X, -pos);
                }
                UpdateCount = counter;
			}
		}
		/// <summary>
		/// Gets the index of the last column that is displayed in the grid. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RightCol
		{
			get 
			{
				if(!_viewRange.IsValid) UpdateViewRange();
				return _viewRange.c2; 
			}
		}
		/// <summary>
		/// Gets the index of the last row that is displayed in the grid. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BottomRow
		{
			get 
			{
				if(!_viewRange.IsValid) UpdateViewRange();
				return _viewRange.r2; 
			}
		}

        /// <summary>
        /// Sets data into a cell in a C1FlexGrid control. 
        /// </summary>
        /// <param name="row">The cell's row index.</param>
        /// <param name="col">The cell's column index.</param>
        /// <param name="value">The value you want to put into the cell.</param>
        /// <param name="coerce">A value indicating whether the method should coerce the data to the
        /// data type used by the grid. It applies only to data that comes from external data sources.</param>
        /// <returns>A value indicating whether the data was set correctly in the cell.</returns>
        public virtual bool SetData(int row, int col, object value, bool coerce)
        {
            return SetDataInternal(row, col, value, coerce);
        }

        /// <summary>
        /// Sets data into cells in a C1FlexGrid control.
        /// </summary>
        /// <param name="rg">A C1FlexGrid CellRange object that represents the area to fill with the specified data.</param>
        /// <param name="value">The value you want to put in the specified range of cells.</param>
        /// <param name="coerce">A value indicating whether the method should coerce the data to the
        /// data type used by the grid. It applies only to data that comes from external data sources.</param>
        /// <returns>True if all cells were set successfully.</returns>
        public virtual bool SetData(CellRange rg, object value, bool coerce)
        {
            bool ok = true;
            // The range is normalized first so the loops below run from the low index to the high
            // index whichever way round the caller gave the corners.
            rg.Normalize();
            if (rg.IsSingleCell)
            {
                ok = SetDataInternal(rg.r1, rg.c1, value, coerce);
            }
            else
            {
                // BeginUpdate suppresses a repaint for every cell; EndUpdate repaints once at the
                // end.
                this.BeginUpdate();
                // The Row objects are captured before any write and then addressed through
                // Row.Index, so each write reaches the row that was originally in the range even
                // if writing a cell makes rows move.
                List<Row> rowsRange = new List<Row>();
                for (int r = rg.r1; r <= rg.r2; r++)
                {
                    rowsRange.Add(this.Rows[r]);
                }
                 for (int ri = 0; ri < rowsRange.Count; ri++)
                {
                    for (int c = rg.c1; c <= rg.c2; c++)
                    {
                        // A failing cell does not stop the loop; the remaining cells are still
                        // written and the method returns false.
                        if (!SetDataInternal(rowsRange[ri].Index, c, value, coerce))
                            ok = false;
                    }
                }
                // force data source to store new values if we're bound
                if (_gridModel.IsDataBound())
                {
                    // Bound grids only commit edits to the source on focus loss, so that is
                    // simulated here once after all cells are written.
                    _gridModel._dataSource.OnLostFocus();
                }

                this.EndUpdate();
            }
            return ok;
        }

        /// <summary>
        /// Sets data into a cell in a C1FlexGrid control. 
        /// </summary>
        /// <param name="row">The cell's row index.</param>
        /// <param name="col">The cell's column index.</param>
        /// <param name="value">The value you want to put into the cell.</param>
        /// <returns>A value indicating whether the data was set correctly in the cell.</returns>
        public virtual bool SetData(int row, int col, object value)
        {
            return SetData(row, col, value, true);
        }

        /// <summary>
        /// Sets data into cells in a C1FlexGrid control.
        /// </summary>
        /// <param name="rg">A C1FlexGrid CellRange object that represents the area to fill with the specified data.</param>
        /// <param name="value">The value you want to put in the specified range of cells.</param>
        /// <returns>True if all cells were set successfully.</returns>
        public virtual bool SetData(CellRange rg, object value)
        {
            return SetData(rg, value, true);
        }

        /// <summary>
        /// Sets data into a cell in a C1FlexGrid control. 
        /// </summary>
        /// <param name="row">The cell's row index.</param>
        /// <param name="colName">The name of the cell's column.</param>
        /// <param name="value">The value you want to put into the cell.</param>
        /// <param name="coerce">A value indicating whether the method should coerce the data to the
        /// data type used by the grid. It applies only to data that comes from external data sources.</param>
        /// <returns>A value indicating whether the data was set correctly in the cell.</returns>
        public virtual bool SetData(int row, string colName, object value, bool coerce)
        {
            return SetData(row, Cols.IndexOf(colName, true), value, coerce);
        }

        /// <summary>
        /// Sets data into a cell in a C1FlexGrid control. 
        /// </summary>
        /// <param name="row">The cell's row index.</param>
        /// <param name="colName">The name of the cell's column.</param>
        /// <param name="value">The value you want to put into the cell.</param>
        /// <returns>A value indicating whether the data was set correctly in the cell.</returns>
        public virtual bool SetData(int row, string colName, object value)
        {
            return SetData(row, Cols.IndexOf(colName, true), value);
        }

        // Same as SetData, except that when data is inserted from the UI we treat 
        // empty strings as nulls if appropriate 
        internal protected virtual bool SetDataEdit(int row, int col, object data, bool coerce)
        {
            // This applies only to UI edits: when _emptyAsNull is set, an empty string is stored
            // as null, while any other value, including whitespace, passes through unchanged.
            data = HandleEmptyAsNull(data);

            return SetData(row, col, data, coerce);
        }

        // handle empty as null if appropriate
        internal object HandleEmptyAsNull(object data)
        {
            if (_emptyAsNull && data is string)
            {
                string s = (string)data;
                if (s.Length == 0)
                    data = null;
            }
            return data;
        }

        /// <summary>
        /// Gets the value stored in a cell of the C1FlexGrid control. 
        /// </summary>
        /// <param name="row">The index of the row containing the cell.</param>
        /// <param name="col">The index of the column containing the cell.</param>
        /// <returns>An object that represents the data stored in the cell.</returns>
        public virtual Object GetData(int row, int col)
        {
            return _gridModel.GetData(row, col);
        }

        /// <summary>
        /// Gets the value stored in a cell of the C1FlexGrid control. 
        /// </summary>
        /// <param name="row">The index of the row containing the cell.</param>
        /// <param name="col">The index of the column containing the cell.</param>
        /// <param name="getCheck">Whether to consider check information</param>
        /// <returns>An object that represents the data stored in the cell.</returns>
        public virtual Object GetData(int row, int col, bool getCheck)
        {
            return _gridModel.GetData(row, col, getCheck);
        }

        /// <summary>
        /// Gets the value stored in a cell of the C1FlexGrid control. 
        /// </summary>
        /// <param name="row">The index of the row containing the cell.</param>
        /// <param name="colName">The name of the column containing the cell.</param>
        /// <returns>An object that represents the data stored in the cell.</returns>
        public virtual Object GetData(int row, string colName)
        {
            return GetData(row, Cols.IndexOf(colName, true));
        }

        /// <summary>
        /// Gets the value stored in a cell of a C1Flexgrid control.
        /// </summary>
        /// <param name="row">The index of the row containing the cell.</param>
        /// <param name="col">The index of the column containing the cell.</param>
        /// <returns>An object that represents the data stored in the cell.</returns>
        public virtual Object GetUserData(int row, int col)
        {
            return _gridModel.GetCellUserData(row, col);
        }

        /// <summary>
        /// Gets the value stored in a cell of a C1Flexgrid control.
        /// </summary>
        /// <param name="row">The index of the row containing the cell.</param>
        /// <param name="colName">The name of the column containing the cell.</param>
        /// <returns>An object that represents the data stored in the cell.</returns>
        public virtual Object GetUserData(int row, string colName)
        {
            return GetUserData(row, Cols.IndexOf(colName, true));
        }

        /// <summary>
        /// Puts a value into a cell of a C1Flexgrid control.
        /// </summary>
        /// <param name="row">The index of the row containing the cell.</param>
        /// <param name="col">The index of the column containing the cell.</param>
        /// <param name="data">The value to store in the cell.</param>
        public virtual void SetUserData(int row, int col, Object data)
        {
            _gridModel.SetCellUserData(row, col, data);
        }

        /// <summary>
        /// Puts a value into a cell of a C1Flexgrid control.
        /// </summary>
        /// <param name="row">The index of the row containing the cell.</param>
        /// <param name="colName">The name of the column containing the cell.</param>
        /// <param name="data">The value to store in the cell.</param>
        public virtual void SetUserData(int row, string colName, Object data)
        {
            SetUserData(row, Cols.IndexOf(colName, true), data);
        }

		/// <summary>
		/// Gets what is actually displayed in a cell.
		/// </summary>
        /// <remarks>The grid always stores data as <i>raw</i> values. For example, dates are stored
        /// as DateTime values and booleans as -1 (checked) or 0 (unchecked); this way data can be
        /// sorted properly and extracted from the grid as typed values.
        /// 
        /// <para>However, to make the grid display data in a friendly way to users, the storage
        /// is converted to <i>display</i> values by using a combination of a column format string
        /// and edit mask. Dates are displayed using the format, and booleans are displayed as
        /// as check boxes.</para>
		/// </remarks>
		/// <param name="row">Index of the cell's row.</param>
		/// <param name="col">Index of the cell's column.</param>
		/// <returns>A string containing the text that is displayed on the grid.</returns>
		public virtual string GetDataDisplay(int row, int col)
		{
			return _gridModel.GetDataDisplay(row, col);
		}

		/// <summary>
		/// Gets what is actually displayed in a cell.
		/// </summary>
        /// <remarks>The grid always stores data as <i>raw</i> values. For example, dates are stored
        /// as DateTime values and booleans as -1 (checked) or 0 (unchecked); this way data can be
        /// sorted properly and extracted from the grid as typed values.
        /// 
        /// <para>However, to make the grid display data in a friendly way to users, the storage
        /// is converted to <i>display</i> values by using a combination of a column format string
        /// and edit mask. Dates are displayed using the format, and booleans are displayed as
        /// as check boxes.</para>
        /// </remarks>
		/// <param name="row">Index of the cell's row.</param>
        /// <param name="colName">The name of the cell's column.</param>
		/// <returns>A string containing the text that is displayed on the grid.</returns>
		public virtual string GetDataDisplay(int row, string colName)
		{
			return _gridModel.GetDataDisplay(row, Cols.IndexOf(colName, true));
		}

		/// <summary>
		/// Gets what is actually displayed in a cell.
		/// </summary>
        /// <remarks>The grid always stores data as <i>raw</i> values. For example, dates are stored
        /// as DateTime values and booleans as -1 (checked) or 0 (unchecked); this way data can be
        /// sorted properly and extracted from the grid as typed values.
        /// 
        /// <para>However, to make the grid display data in a friendly way to users, the storage
        /// is converted to <i>display</i> values by using a combination of a column format string
        /// and edit mask. Dates are displayed using the format, and booleans are displayed as
        /// as check boxes.</para>
        /// </remarks>
		/// <param name="row">Index of the cell's row.</param>
		/// <param name="col">Index of the cell's column.</param>
		/// <param name="img"> Image associated with the cell. Out.</param>
		/// <param name="chk">Check type (<see cref="CheckEnum"/>) associated with the cell. Out.</param>
		/// <returns>A string containing the text that is displayed on the grid.</returns>
		public virtual string GetDataDisplay(int row, int col, out Image img, out CheckEnum chk)
		{
			return _gridModel.GetDataDisplay(row, col, out img, out chk);
		}

		/// <summary>
		/// Gets what is actually displayed in a cell.
		/// </summary>
        /// <remarks>The grid always stores data as <i>raw</i> values. For example, dates are stored
        /// as DateTime values and booleans as -1 (checked) or 0 (unchecked); this way data can be
        /// sorted properly and extracted from the grid as typed values.
        /// 
        /// <para>However, to make the grid display data in a friendly way to users, the storage
        /// is converted to <i>display</i> values by using a combination of a column format string
        /// and edit mask. Dates are displayed using the format, and booleans are displayed as
        /// as check boxes.</para>
        /// </remarks>
		/// <param name="row">Index of the cell's row.</param>
        /// <param name="colName">The name of the cell's column.</param>
		/// <param name="img"> Image associated with the cell. Out.</param>
		/// <param name="chk">Check type (<see cref="CheckEnum"/>) associated with the cell. Out.</param>
		/// <returns>A string containing the text that is displayed on the grid.</returns>
		public virtual string GetDataDisplay(int row, string colName, out Image img, out CheckEnum chk)
		{
			return _gridModel.GetDataDisplay(row, Cols.IndexOf(colName, true), out img, out chk);
		}


		/// <summary>
		/// Gets or sets the grid selection mode.
		/// </summary>
        /// <remarks>
		/// Selection modes are used to define different behaviors when extending
		/// the selection with the mouse.
        /// </remarks>
        [C1Category("Behavior")]
        [C1Description("SelectionMode", "Gets or sets the grid selection mode.")]
		[DefaultValue(SelectionModeEnum.Default)]
		public SelectionModeEnum SelectionMode
		{
			get { return SelHandler.SelectionMode; }
			set 
			{ 
				if(value != SelectionMode)
				{
					// The flag marks the reselection below as caused by a mode change. The finally
					// block clears it even if Select throws.
					_selModeChanging = true;
					try
					{
						SelHandler.SelectionMode = value;
						// The current range is selected again so it is adjusted to the new mode's
						// rules; show is false, so changing the mode never scrolls the grid.
						Select(Row, Col, RowSel, ColSel, false); 
					}
					finally
					{
						_selModeChanging = false;
					}
				}
			}
		}

		/// <summary>
		/// Selects a range of grid cells.
		/// </summary>
		/// <param name="rg">A C1FlexGrid CellRange object that represents the area to be selected.</param>
		/// <param name="show">If True, make sure the selection is visible by scrolling the grid contents.</param>
		/// <remarks>
		/// When you set the <paramref name="show"/> parameter to False, you can select cells without scrolling to them.
		/// This is useful if you have many columns or rows and don't want to slow things down by scrolling the grid.
		/// </remarks>
		public void Select(CellRange rg, bool show)
		{
			SelHandler.Select(this, rg, show, false);
		}

		/// <summary>
		/// Selects a range of grid cells.
		/// </summary>
		/// <param name="rg">A C1FlexGrid CellRange object that represents the area to be selected.</param>
		public void Select(CellRange rg)
		{
			Select(rg, true);
		}

		/// <summary>
		/// Selects a range of grid cells.
		/// </summary>
		/// <param name="row">The cell row index that will become the lead cell of the new selection.</param>
		/// <param name="col">The cell column index that will become the lead cell of the new selection.</param>
		/// <param name="rowSel">Selection row extent. Defines the row for the trail cell of the new selection.</param>
		/// <param name="colSel">Selection column extent. Defines the column for the trail cell of the new selection.</param>
		/// <param name="show">If True, make sure the selection is visible by scrolling the grid contents.</param>
		public void Select(int row, int col, int rowSel, int colSel, bool show)
		{
			Select(new CellRange(this._gridModel, row, col, rowSel, colSel), show);
		}

		/// <summary>
		/// Selects a range of grid cells.
		/// </summary>
		/// <param name="row">The cell row index that will become the lead cell of the new selection.</param>
		/// <param name="col">The cell column index that will become the lead cell of the new selection.</param>
		/// <param name="rowSel">Selection row extent. Defines the row for the trail cell of the new selection.</param>
		/// <param name="colSel">Selection column extent. Defines the column for the trail cell of the new selection.</param>
		public void Select(int row, int col, int rowSel, int colSel)
		{
			Select(row, col, rowSel, colSel, true);
		}

		/// <summary>
		/// Selects a range of grid cells.
		/// </summary>
		/// <param name="row">The cell row index that will become the lead cell of the new selection.</param>
		/// <param name="col">The cell column index that will become the lead cell of the new selection.</param>
		/// <param name="show">If True, make sure the selection is visible by scrolling the grid contents.</param>
		public void Select(int row, int col, bool show)
		{
			Select(row, col, row, col, show);
		}

		/// <summary>
		/// Selects a range of grid cells.
		/// </summary>
		/// <param name="row">The cell row index that will become the lead cell of the new selection.</param>
		/// <param name="col">The cell column index that will become the lead cell of the new selection.</param>
		public void Select(int row, int col)
		{
			Select(row, col, true);
		}

		/// <summary>
		/// Selects a range of grid cells.
		/// </summary>
		/// <param name="pt">A Point object specifying the lead cell of the selection.</param>
		/// <param name="show">If True, make sure the selection is visible by scrolling the grid contents.</param>
		internal void Select(Point pt, bool show)
		{		
			// The point is read as (X = column, Y = row), so the order is swapped when calling the
			// row-first overload.
			Select(pt.Y, pt.X, show);                
		}

        /// <summary>
		/// Changes the row and column of the trailing cell in a selected range of grid cells.
		/// </summary>
		/// <param name="row">A cell row index within the grid.</param>
		/// <param name="col">A cell column index within the grid.</param>
		/// <param name="show">If True, make sure the selection is visible by scrolling the grid contents.</param>
		internal void ExtendSelection(int row, int col, bool show)
		{
			CellRange current = this.SelHandler.GetRange();
			int r2 = current.r2, c2 = current.c2;
			// Select is skipped when the trailing cell is unchanged, which avoids needless
			// selection-change work and repaints.
			if (r2 != row || c2 != col)
				Select(current.r1, current.c1, row, col, show);
		}

		/// <summary>
		/// Changes the trailing cell in a selected range of grid cells.
		/// </summary>
		/// <param name="cell">A Point object specifiying the cell which is to become the trailing 
		/// cell in the selection.</param>
		/// <param name="show">If True, make sure the selection is visible by scrolling the grid contents.</param>
		internal void ExtendSelection(Point cell, bool show)
		{
			ExtendSelection(cell.Y, cell.X, show);
		}

		/// <summary>
		/// Select or Deselect the incoming range of rows.
		/// </summary>
		/// <param name="row">The starting row to select.</param>
		/// <param name="col">The ending row to select.</param>
		/// <param name="select">Whether to select or deselect.</param>
		/// <param name="selRows">The collection of rows to select.</param>
		internal void SelectList(int row, int col, bool select, RowCollection selRows)
		{
			this.SelHandler.SelectList(this, row, col, select, selRows);
		}

		/// <summary>
		/// True if there is a cursor on the grid, False if not.
		/// </summary>
		internal bool HasCursor()
		{
			return SelHandler.HasCursor();
		}

		/// <summary>
		/// Sorts a range of columns 
		/// </summary>
		/// <param name="order">A C1FlexGrid SortFlags type value representing the kind of sort to perform.</param>
		/// <param name="col">A cell column index within the grid.</param>
		public virtual void Sort(SortFlags order, int col)
		{
			this.Sort(order, col, col);
		}

        /// <summary>
		/// Sorts a range of columns 
		/// </summary>
        /// <remarks>
		/// There are many overloads of this method, allowing you to specify text, numeric, or
		/// mixed sorts, ascending or descending order, as well as case-sensitive sorts.
		/// </remarks>
		/// <param name="order">A C1FlexGrid SortFlags type value representing the kind of sort to perform.</param>
		/// <param name="col1">The index of the first column to sort.</param>
		/// <param name="col2">The index of the last column to sort.</param>
        public virtual void Sort(SortFlags order, int col1, int col2)
        {
            var groupDesc = GroupDescriptions;
            // In an unbound grid that has groups, a mouse sort becomes a group description instead
            // of a row sort, so the sort survives regrouping. Only col2 is taken into account.
            if (!_gridModel.IsDataBound() && groupDesc != null && groupDesc.Count > 0)
            {
                string propName = Cols[col2].Name;
                bool bAddItem = true;
                foreach (GroupDescription gd in groupDesc)
                {
                    if (gd.PropertyName == propName)
                    {
                        bAddItem = false;
                        // If the column is already grouped, its direction is flipped and no new
                        // description is added. This reads SortDirection.Value, so a group
                        // description with no direction set would throw here.
                        gd.SortDirection = gd.SortDirection.Value == ListSortDirection.Ascending
                            ? ListSortDirection.Descending
                            : ListSortDirection.Ascending;
                        break;
                    }
                }

                if (bAddItem)
                {
                    // Trailing descriptions that a previous mouse sort added are removed first, so
                    // only one mouse-sort column is active at a time and user-defined groups are
                    // kept.
                    while(groupDesc.Count > 0 && groupDesc[groupDesc.Count - 1] is MouseSortGroupDescription)
                        groupDesc.RemoveAt(groupDesc.Count - 1);

                    var sortDesc = new MouseSortGroupDescription(Cols[col2].Name, ListSortDirection.Ascending);
                    GroupDescriptions.Add(sortDesc);
                }
                UpdateGroups();
            }
            else
            {
                // Only the non-fixed rows are sorted; header rows stay in place.
                this.Sort(order, new CellRange(_gridModel, Rows.Fixed, col1, Rows.Count - 1, col2));
                // With UseColSort, each column uses its own Sort setting, so a glyph is shown on
                // every column in the range instead of a single one.
                if (order == SortFlags.UseColSort)
                {
                    List<SortFlags> l1 = new List<SortFlags>();
                    List<int> l2 = new List<int>();
                    for (int i = col1; i <= col2; i++)
                    {
                        l1.Add(order);
                        l2.Add(i);
                    }
                    this._gridModel.ShowSortAt(l1, l2);
                    return;
                }
                this.ShowSortAt(order, col1);
            }
        }

		/// <summary>
		/// Sorts a range of columns 
		/// </summary>
		/// <param name="order">A C1FlexGrid SortFlags type value representing the kind of sort to perform.</param>
        /// <param name="rg">A rectangle portion of grid to sort.</param>
		public virtual void Sort(SortFlags order, CellRange rg)
		{
			// do actual sort:
			_gridModel.Sort(order, rg);

			// display sort sign:
			if (order == SortFlags.UseColSort) 
			{
				// show multicolumn signs
                List<SortFlags> l1 = new List<SortFlags>();
                List<int> l2 = new List<int>();
				for (int i = rg.c1; i <= rg.c2; i++) 
				{
                    l1.Add(order);
                    l2.Add(i);
				}
				// This is the same multi-column glyph display as in Sort(SortFlags, int, int).
				// Here the single-column branch passes -1, so no particular column gets the glyph.
				this._gridModel.ShowSortAt(l1, l2);
				return;
			}
            this.ShowSortAt(order, -1);
        }

		/// <summary>
		/// Sorts rows - general purpose sort
		/// </summary>
		/// <param name="rowStart">Starting row to sort</param>
		/// <param name="rowCount">Number of rows to sort</param>
		/// <param name="comparer">A row comparer</param>
		public virtual void Sort(int rowStart, int rowCount, System.Collections.IComparer comparer)
		{
			_gridModel.Sort(rowStart, rowCount, comparer);
			// A custom comparer has no column direction, so the sort glyphs are cleared.
			this.ShowSortAt(SortFlags.None, -1);
		}
		
		/// <summary>
		/// Sorts rows - general purpose sort
		/// </summary>
		/// <param name="comparer">A row comparer</param>
		public virtual void Sort(System.Collections.IComparer comparer)
		{
			// The whole non-fixed row span is sorted. For example, with 1 fixed row and 11 rows in
			// all, rows 1 to 10 are sorted (count 10).
			_gridModel.Sort(Rows.Fixed, Rows.Count - Rows.Fixed, comparer);
			this.ShowSortAt(SortFlags.None, -1);
		}

		/// <summary>
		/// Displays the glyph indicating the sort direction used on a column in the grid.
		/// </summary>
		/// <param name="order">Sort order/flags - single column mode</param>
		/// <param name="col">Index of the column on which sorting takes place. If the 
		/// sort spans multiple columns (<see cref="SortFlags.UseColSort"/>), this parameter
		/// is ignored and the column headers are used.</param>
		/// <remarks>
		/// This function is normally called by the <see cref="Sort(SortFlags,int)"/> function, but
		/// can be called directly in case custom sorting is used.
		/// </remarks>
		public void ShowSortAt(SortFlags order, int col)
		{
            this._gridModel.ShowSortAt(
                new List<SortFlags> { order },
                new List<int> { col });
		}		

		/// <summary>
		/// Gets or sets an XML string that defines the columns and how
		/// to sort them. 
		/// </summary>
		/// <remarks>
		/// Set this property to an empty string or to a null reference to
		/// reset the sorting state to its default.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("SortDefinition", "Gets or sets an XML string containing the current sorting state.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SortDefinition
		{
			get	{ return GetSortDefinition(); }
			set { SetSortDefinition(value); }
		}

		private string GetSortDefinition()
		{
			StringBuilder sb = new StringBuilder();
			System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
			settings.Encoding = System.Text.Encoding.UTF8;
			// Entitize turns line breaks in attribute values into character references, so they
			// survive a round trip through SetSortDefinition.
			settings.NewLineHandling = System.Xml.NewLineHandling.Entitize;
			settings.OmitXmlDeclaration = true;
            System.Xml.XmlWriter xmlOut = System.Xml.XmlWriter.Create(sb, settings);

            // collect all sortings from model
            if (this._gridModel != null)
            {
                var lsc = this._gridModel.LastSortedColumns;
                if (lsc != null)
                {
                    xmlOut.WriteStartElement("ColumnsSort");
                    foreach (Column colOutside in lsc)
                    {
                        // Columns are written in LastSortedColumns order, so the sort priority is
                        // kept in the XML.
                        Column col = colOutside;

                        if (col.Sort != SortFlags.None)
                        {
                            xmlOut.WriteStartElement("ColumnSort");
                            // The index is stored relative to the fixed columns (index minus
                            // Cols.Fixed) so it stays valid if the number of fixed columns
                            // changes; SetSortDefinition adds Cols.Fixed back.
                            int leftVirtualFixed = col.Index - this.Cols.Fixed;
                            xmlOut.WriteAttributeString("ColumnIndex", leftVirtualFixed.ToString());
                            if (!string.IsNullOrEmpty(col.Name))
                                xmlOut.WriteAttributeString("ColumnName", col.Name);
                            xmlOut.WriteAttributeString("Sort", col.Sort.ToString());
                            xmlOut.WriteEndElement();
                        }
                    }
                    xmlOut.WriteEndElement();
                }
            }

			// Close must run before ToString; otherwise the builder may not yet hold the buffered
			// output.
			xmlOut.Close();			// flushes and closes the internal writer
			return sb.ToString();	// returns the contents of the StringBuilder
		}

		private void SetSortDefinition(string sortDef)
		{
            var cols = Cols;
            if (cols != null)
            {
                // Every column's sort is cleared first, so columns missing from the definition end
                // up unsorted.
                foreach (Column col in cols)
                    col.Sort = SortFlags.None;
            }

            // A null or empty definition resorts using the cleared column flags, which resets the
            // sort state.
            if (string.IsNullOrEmpty(sortDef))
            {
                // use default sort:
                this.Sort(SortFlags.UseColSort, cols.Fixed, cols.Count-1);
                return;
            }

			if (cols != null)
			{
				System.Xml.XmlReader rs = System.Xml.XmlReader.Create(new System.IO.StringReader(sortDef));
				while (rs.Read())
				{
					if (rs.NodeType == System.Xml.XmlNodeType.Element && rs.Name == "ColumnSort")
					{
						string colName = rs.GetAttribute("ColumnName");
						int idx = -1;
						string strIdx = rs.GetAttribute("ColumnIndex");
						// The stored index is relative to the fixed columns, so Cols.Fixed is
						// added back. A non-numeric value throws a FormatException, and an index
						// outside the columns throws when the column is looked up.
						if (strIdx != null) idx = Convert.ToInt32(strIdx) + cols.Fixed;
						SortFlags sf = SortFlags.None;
						string strSort = rs.GetAttribute("Sort");
						// Enum.Parse throws on names that SortFlags does not define.
						if (strSort != null) sf = (SortFlags)Enum.Parse(typeof(SortFlags), strSort);

						if (idx >= 0)
						{
                            Column col = cols[idx];
							// When a name was saved, it must match the column now at that index;
							// otherwise the entry is skipped, so a reordered column does not pick
							// up someone else's sort. Entries without a name are applied by index
							// alone.
							if (colName != null)
							{
								if (col.Name == colName)
								{
									col.Sort = sf;
								}
							}
							else
							{
								col.Sort = sf;
							}
						}
					}
				}

                // All column flags are applied first, and then a single multi-column sort uses
                // them together.
                this.Sort(SortFlags.UseColSort, cols.Fixed, cols.Count - 1);
            }
		}

		/// <summary>
		/// Gets the range of grid cells that are currently selected.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		virtual public CellRange Selection 
		{
			get 
			{
				if (SelHandler != null) 
				{
                    CellRange range = SelHandler.GetRange();
					// The handler's range keeps the anchor and trailing cells in their original
					// order, so it is normalized here to give low-to-high indices.
					range.Normalize();
					return range;
				}
                GridModel noModel = null;
                return new CellRange(noModel, -1, -1);
			}
		}

		/// <summary>
		/// Gets or sets the first selected cell in the grid for use during code execution.
		/// </summary>
		[C1Description("CursorCell", "Gets the anchor point of the selection (Row, Col).")]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public virtual CellRange CursorCell
		{
			get
			{
                CellRange current = SelHandler.GetRange();
				// The trailing corner is collapsed onto the anchor, which leaves a single-cell
				// range at Row and Col.
				current.r2 = current.r1;
				current.c2 = current.c1;
				return current;
			}
		}
		
        /// <summary>
        /// Scrolls the grid to bring the specified cell into view.
        /// </summary>
        /// <param name="row">A row index within the grid.</param>
        /// <param name="col">A column index within the grid.</param>
        public virtual void ShowCell(int row, int col)
        {
            this.ShowCell(row, col, true, true);
        }

        // scrolls row and/or col, as specified
        internal void ShowCell(int row, int col, bool showRow, bool showCol)
        {
            // make sure the scroll area is correct (exclude fixed and frozen cells)
            if (!Visible || UpdateCount > 0) UpdateScrollSize();

            // scroll cell into view, portion shows frozen cells
            Rectangle rcView = ScrollableRectangle;
            Rectangle rcCell = GetCellRectDisplay(row, col);
            // If the cell is already fully visible, nothing scrolls.
            if (rcView.Contains(rcCell)) return;

            // adjust scroll position
            Rectangle rcPos = rcCell;
            Rectangle rc = rcPos;
            Rectangle rcClip = ClientRectangle;

            // move horizontally (only if there are nonfrozen columns)
            int startCol = Cols.Fixed + Cols.Frozen;
            // Frozen and fixed columns are always visible, so horizontal adjustment applies only
            // to scrollable columns. The same holds for rows below.
            if (col >= startCol)
            {
                if (RightToLeft == RightToLeft.Yes)
                {
                    // scroll left
                    int left = rcClip.X;
                    if (rc.X < left) rc.X = left;

                    // scroll right
                    int right = rcClip.Right - Cols[startCol].Left;
                    if (rc.Right > right) rc.X = right - rc.Width;

                }
                else
                {
                    // scroll right
                    int right = rcClip.Right;
                    if (rc.Right > right) rc.X = right - rc.Width;

                    // scroll left
                    int left = Cols[startCol].Left;
                    // The left check runs after the right check, so a cell wider than the view is
                    // aligned by its left edge.
                    if (rc.X < left) rc.X = left;
                }
            }

            // move vertically (only if there are nonfrozen rows)
            int startRow = Rows.Fixed + Rows.Frozen;
            if (row >= startRow)
            {
                // scroll down
                if (rc.Bottom > rcView.Bottom)
                    rc.Y -= rc.Bottom - rcView.Bottom;

                // scroll up
                var top = Rows[startRow].Top;
                if (rc.Y < top) rc.Y = top;
            }

            // scroll grid to show the cell.
            if (rc.X != rcPos.X || rc.Y != rcPos.Y)
            {
                Point pt = ScrollPosition;
                // fixed footer rows don't scroll vertically
                int dy = this.Footers.Fixed && row >= 0 && Rows[row].IsFooter ? 0 : rc.Y - rcPos.Y;
                // The horizontal scroll direction is reversed in right-to-left layout.
                Point newPos = new Point(pt.X + (Rtl ? rcPos.X - rc.X : rc.X - rcPos.X), pt.Y + dy);
                if (showRow && showCol) ScrollPosition = newPos;
                else if (showRow) ScrollPosition = new Point(ScrollPosition.X, newPos.Y);
                else if (showCol) ScrollPosition = new Point(newPos.X, ScrollPosition.Y);
            }
        }

		/// <summary>
		/// Invalidates the entire grid.
		/// </summary>
		public void Invalidate()
		{
            // While updates are suspended (UpdateCount > 0), invalidation is skipped; EndUpdate is
            // expected to repaint.
            if (UpdateCount <= 0)
            {
                base.Invalidate();
            }
		}

		/// <summary>
		/// Invalidates a specific cell in the control and causes a paint message to be sent to the control.
		/// </summary>
		/// <param name="row">A cell row index within the grid.</param>
		/// <param name="col">A cell column index within the grid.</param>
		public void Invalidate(int row, int col)
		{
			this.Invalidate(new CellRange(_gridModel, row, col));
        }

		/// <summary>
		/// Invalidates a range of cells in the control.
		/// </summary>
		/// <param name="topRow">The range's top row index.</param>
		/// <param name="leftCol">The range's left column index.</param>
		/// <param name="bottomRow">The range's bottom row index.</param>
		/// <param name="rightCol">The range's right column index.</param>
		public void Invalidate(int topRow, int leftCol, int bottomRow, int rightCol)
		{
			this.Invalidate(new CellRange(_gridModel, topRow, leftCol, bottomRow, rightCol));
		}

		/// <summary>
		/// Invalidates a specific cell in the control and causes a paint message to be sent to the control.
		/// </summary>
		/// <param name="pt">A Point object that represents the cell to invalidate.</param>
		internal void Invalidate(Point pt)
		{
			this.Invalidate(new CellRange(_gridModel, pt.Y, pt.X));
		}

        /// <summary>
        /// Invalidates a range of cells in the control.
        /// </summary>
        /// <param name="rg">A C1FlexGrid CellRange object that represents the area to be invalidated.</param>
        public virtual void Invalidate(CellRange rg)
        {
            if (UpdateCount > 0) return;

            // if cell ranges are column- or row-only, set
            if (rg.c1 < 0 && rg.r1 > -1)
            {
                rg.c1 = 0;
                rg.c2 = Cols.Count - 1;
            }
            if (rg.r1 < 0 && rg.c1 > -1)
            {
                rg.r1 = 0;
                rg.r2 = Rows.Count - 1;
            }
            // Fixed footers sit at a fixed place on screen, so their area is always repainted in
            // case they show totals that depend on the changed cells.
            if (this.Footers.HasFixed)
                base.Invalidate(this.Footers.GetRectangle());
            // make sure the range is valid.
			if (!rg.IsValid) return;
			rg.Normalize();

            // make sure the range has visible cells.
            if ((rg.r1 > Rows.Fixed + Rows.Frozen && (rg.r1 > BottomRow || rg.r2 < TopRow)) ||
				(rg.c1 > Cols.Fixed + Cols.Frozen && (rg.c1 > RightCol || rg.c2 < LeftCol)))
				return;

			// get the cell's rectangle
			Rectangle rect = GetCellRectDisplay(rg.r1, rg.c1);
			// The rectangle spans both corner cells, which covers everything between them.
			if (!rg.IsSingleCell)
				rect = Rectangle.Union(rect, GetCellRectDisplay(rg.r2, rg.c2));

			// invalidate
            base.Invalidate(rect);
		}

        #endregion

        #region Sizing
        /// <summary>
        /// Handles changes in the control size.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            // Star-sized columns depend on the client width, so a resize must recompute the widths
            // and the scroll extents.
            if (Cols._hasStarWidths)
            {
                Cols._dirty = true;
                Cols.Update();
                UpdateScrollSize();
            }
            base.OnClientSizeChanged(e);
        }
        #endregion
		
		#region Styles
		/// <summary>
		/// Gets the grid's collection of styles that control how cells look.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("Styles", "Style collection.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CellStyleCollection Styles
		{
			get { return _gridModel != null ? _gridModel._styles : null; }
			set
			{
				if (value == null) return;
                // Replacing the collection is allowed only during initialization or at design
                // time; at run time the call throws.
                if (!_initializing && !base.DesignMode)
                    throw new NotSupportedException(RuntimeStrings.Errors.PropIsReadOnly);
                _gridModel._styles = value;
				// The new collection is attached to the model and the control's BackColor is
				// synced with the Normal style.
				_gridModel._styles.Attach(_gridModel);
				base.BackColor = Styles.Normal.BackColor;
            }
		}

        /// <summary>
        /// Gets or sets the string that defines the grid's collection of styles.
        /// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.All)]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string StyleInfo
        {
			get 
			{ 
				string s = Styles.BuildString(true); 
				// When the styles match the defaults, null is returned, so nothing is serialized.
				return (s != _defaultStyles) ? s : null;
			}
			set
			{
				if (_initializing)
				{
					_styleInfo = value;
					return;
				}
				if(value != null)
				{
                    // ParseString can change UseCompatibleTextRendering, so the old value is saved
                    // and restored afterwards.
                    bool oldValue = this.UseCompatibleTextRendering;
                    Styles.ReinitStyleContext();
					Styles.ParseString(value);

					// Reinitializing the style context resets its right-to-left flag, so it is
					// copied from the control again.
					Styles._styleCtx.Rtl = Rtl;
                    this.UseCompatibleTextRendering = oldValue; // set back old value, as UseCompatibleTextRendering don't have  to be true for old default CellStyle (from cell inside document)

                    // The control's Font is set only when it differs from the Normal style's font,
                    // which avoids a needless font-changed cascade.
                    if (!C1.Win.FlexGrid.Util.Styles.Style.FontEquals(base.Font, Styles.Normal.Font))
					{
						base.Font = Styles.Normal.Font;
					}
					_styleInfo = null;
				}
            }
        }
		#endregion
		
		#region AutoSearch    
		/// <summary>
		/// Gets or sets whether the grid should move the cursor searching for entries as the
		/// user types.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("AutoSearch", "Gets or sets whether the grid should move the cursor searching for entries as the user types.")]
		[DefaultValue(AutoSearchEnum.None)]
		public AutoSearchEnum AutoSearch
		{
			get { return _kbdHandler.AutoSearch; }
			set { _kbdHandler.AutoSearch = value; }
		}

		/// <summary>
		/// Gets or sets the delay (in seconds) before the AutoSearch buffer is reset.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("AutoSearchDelay", "Gets or sets the delay (in seconds) before the AutoSearch buffer is reset.")]
		[DefaultValue(1.0)]
		public double AutoSearchDelay
		{
			get { return _kbdHandler.AutoSearchDelay; }
			set { _kbdHandler.AutoSearchDelay = value; }
		}
		#endregion

		#region Keyboard Handling
		/// <summary>
		/// Gets or sets the action to be performed when the user presses the ENTER key.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("KeyActionEnter", "Gets or sets the action to be performed when the user presses the ENTER key.")]
		[DefaultValue(KeyActionEnum.MoveDown)]
		public KeyActionEnum KeyActionEnter
		{
			get { return _kbdHandler._actionEnter; }
			set { _kbdHandler._actionEnter = value; }
		}

		/// <summary>
		/// Gets or sets the action to be performed when the user presses the TAB key.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("KeyActionTab", "Gets or sets the action to be performed when the user presses the TAB key.")]
		[DefaultValue(KeyActionEnum.None)]
		public KeyActionEnum KeyActionTab
		{
			get { return _kbdHandler._actionTab; }
			set { _kbdHandler._actionTab = value; }
		}
		#endregion

        #region cell button
        /// <summary>
        /// Gets or sets the image used for Cell Buttons.
        /// </summary>
		[C1Category("Appearance")]
		[C1Description("CellButtonImage", "Gets or sets the image to be used in cell buttons.")]
		[DefaultValue(null)]
		public virtual Image CellButtonImage
		{
			get { return _gridModel.ButtonImage; }
			set { _gridModel.ButtonImage = value; }
		}

		#endregion

		#region New Hit Methods
		// Support for mouse row and column, similar to hit methods

		/// <summary>
		/// Gets the index of the row containing the mouse.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public virtual int MouseRow
		{
			get { return HitTest().Row; }
		}

		/// <summary>
		/// Gets the index of the column containing the mouse.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public virtual int MouseCol
		{
			get { return HitTest().Column; }
		}

		/// <summary>
		/// Determines the part of the grid at a specified location.
		/// </summary>
		/// <param name="x">An x-coordinate to be tested (in control coordinates).</param>
		/// <param name="y">A y-coordinate to be tested (in control coordinates).</param>
		/// <returns>A C1FlexGrid HitTestInfo object that contains information about the result of the test.</returns>
		new public HitTestInfo HitTest(int x, int y)
		{
			return _mouseHandler.HitTest(x, y);
		}

		/// <summary>
		/// Determines the part of the grid at a specified location.
		/// </summary>
		/// <param name="pt">The point to be tested.</param>
		/// <returns>A C1FlexGrid HitTestInfo object that contains information about the result of the test.</returns>
		public HitTestInfo HitTest(Point pt)
		{
			return _mouseHandler.HitTest(pt.X, pt.Y);
		}

		/// <summary>
		/// Determines the part of the grid at a the current mouse position.
		/// </summary>
		/// <returns>A C1FlexGrid HitTestInfo object that contains information about the result of the test.</returns>
		new public HitTestInfo HitTest()
		{
			// Without a window handle there is no reliable mouse position, so an empty hit result
			// is returned.
			if (!IsHandleCreated)
				return new HitTestInfo();

			return HitTest(PointToClient(Control.MousePosition));
		}
		#endregion

		#region Getting Rectangles

		/// <summary>
		/// Gets a Rectangle object that represents a cell. 
		/// </summary>
		/// <param name="row">The cell row index for which to retrieve the bounding Rectangle.</param>
		/// <param name="col">The cell column index for which to retrieve the bounding Rectangle.</param>
		/// <param name="show">If True, make sure the selection is visible by scrolling the grid contents.</param>
		/// <returns>A Rectangle object that encloses the specified cell.</returns>
		public Rectangle GetCellRect(int row, int col, bool show)
		{
			// The cell is scrolled into view first, so the rectangle returned is in its on-screen
			// position.
			if (show) ShowCell(row, col);
			return GetCellRectDisplay(row, col, true, true);
		}

		/// <summary>
		/// Gets a Rectangle object that represents a cell. 
		/// </summary>
		/// <param name="row">The cell row index for which to retrieve the bounding Rectangle.</param>
		/// <param name="col">The cell column index for which to retrieve the bounding Rectangle.</param>
		/// <returns>A Rectangle object that encloses the specified cell.</returns>
		public Rectangle GetCellRect(int row, int col)
		{
			return GetCellRect(row, col, false);
		}
		#endregion

        #region Searching

        /// <summary>
        /// Searches for a string in a column of the grid.
        /// </summary>
        /// <param name="strFind">The string to search for.</param>
        /// <param name="rowStart">The first row to search.</param>
        /// <param name="col">The column to search.</param>
        /// <param name="caseSensitive">Whether the search should be case sensitive.</param>
        /// <param name="fullMatch">Whether the match must span the full cell or if a substring
        /// inside the cell is enough.</param>
        /// <param name="wrap">Whether the search should wrap when it reaches the end of the column.</param>
        /// <param name="isVisible">Whether to start search from top visible, or from row at parameter</param>
        /// <returns>The index of the row where the value was found, or -1 if the value was not found.</returns>
        internal virtual int FindRow(string strFind, int rowStart, int col, bool caseSensitive, bool fullMatch, bool wrap, bool isVisible = false)
        {
            return _gridModel.FindRow(strFind, rowStart, col, caseSensitive, fullMatch, wrap, isVisible);
        }

        /// <summary>
        /// Searches for a string in a column of the grid.
        /// </summary>
        /// <param name="strFind">The string to search for.</param>
        /// <param name="rowStart">The first row to search.</param>
        /// <param name="col">The column to search.</param>
        /// <param name="caseSensitive">Whether the search should be case sensitive.</param>
        /// <param name="fullMatch">Whether the match must span the full cell or if a substring
        /// inside the cell is enough.</param>
        /// <param name="wrap">Whether the search should wrap when it reaches the end of the column.</param>
        /// <returns>The index of the row where the value was found, or -1 if the value was not found.</returns>
        public virtual int FindRow(string strFind, int rowStart, int col, bool caseSensitive, bool fullMatch, bool wrap)
        {
            return _gridModel.FindRow(strFind, rowStart, col, caseSensitive, fullMatch, wrap, false);
        }

        /// <summary>
        /// Searches for an object in a column of the grid.
        /// </summary>
        /// <param name="objFind">The object to search for.</param>
        /// <param name="rowStart">The first row to search.</param>
        /// <param name="col">The column to search.</param>
        /// <param name="wrap">Whether the search should wrap when it reaches the end of the column.</param>
        /// <returns>The index of the row where the value was found, or -1 if the value was not found.</returns>
        public virtual int FindRow(object objFind, int rowStart, int col, bool wrap)
        {
            return _gridModel.FindRow(objFind, rowStart, col, wrap);
        }
        /// <summary>
        /// Search for a value in a column using a regular expression.
        /// </summary>
        /// <param name="pattern">Regex pattern to search for.</param>
        /// <param name="rowStart">Row where to start search.</param>
        /// <param name="col">Column in which to search.</param>
        /// <param name="wrap">Whether the search should continue from beginning if it hits the end of the column.</param>
        /// <returns>Row index where the first match was found, -1 if no match.</returns>
        public virtual int FindRowRegex(string pattern, int rowStart, int col, bool wrap)
        {
            return _gridModel.FindRowRegex(pattern, rowStart, col, wrap);
        }
        #endregion

	}


}

using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using C1.Win.FlexGrid.Util.Styles;

namespace C1.Win.FlexGrid
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Xml;
    using System.Collections;
    using System.ComponentModel;
    /// <summary>
    /// <b>C1FlexGridBase</b> is a data bound grid control that lets you display a 
    /// scrollable set of tabular data using a highly flexible grid layout.
    /// </summary>
    public abstract partial class C1FlexGridBase : C1.Win.FlexGrid.Util.BaseControls.ScrollableControl, C1.Util.Localization.ICustomLocalizer,
        C1.Win.CoditionalFormatting.IFormattableView,
        System.ComponentModel.ISupportInitialize
    {
        #region Public properties

        /// <summary>
        /// Gets or sets whether columns are automatically created when the grid is bound to a data source.
        /// </summary>
        [C1Description("AutoGenerateColumns", "Gets or sets whether columns are automatically created when the grid is bound to a data source.")]
        [C1Category("Data")]
        [DefaultValue(true)]
        public bool AutoGenerateColumns
        {
            get
            {
                return _autoGenColumns;
            }
            set
            {
                _autoGenColumns = value;
            }
        }
        #endregion

        #region Subtotals and Aggregates

        /// <summary>
        /// Gets aggregated value for the specified range as <see cref="Double"/>
		/// </summary>
		/// <param name="aggType">Type of aggregate function to be calculated.</param>
		/// <remarks>
		/// Calculates the value of the specified aggregate from the data in the grid.
		/// </remarks>
		/// <returns></returns>
		public double Aggregate(AggregateEnum aggType, CellRange rg, AggregateFlags flags)
		{
			// None, Clear and Percent are rejected with ArgumentException before the model is
			// called. All other overloads pass through this check.
			if (aggType == AggregateEnum.None || aggType == AggregateEnum.Clear || aggType == AggregateEnum.Percent)
				throw new ArgumentException(RuntimeStrings.Errors.InvalidAggregateEnumValue, "aggType");
			return (double)_gridModel.Aggregate(aggType, rg, flags);
		}

		/// <summary>
		/// Gets aggregated value for the specified range as <see cref="Double"/>
		/// </summary>
		/// <param name="aggType">Type of aggregate function to be calculated.</param>
		/// <param name="topRow">Key of start row.</param>
		/// <param name="leftCol">Key of start column.</param>
		/// <param name="bottomRow">Key of end row.</param>
		/// <param name="rightCol">Key of end column.</param>
		/// <remarks>
		/// Calculates the value of the specified aggregate from the data in the specified range.
		/// </remarks>
		/// <returns></returns>
		public double Aggregate(AggregateEnum aggType, Int32 topRow, Int32 leftCol, Int32 bottomRow, Int32 rightCol, AggregateFlags flags)
		{
			CellRange rg = new CellRange(_gridModel, topRow, leftCol, bottomRow, rightCol);
			return Aggregate(aggType, rg, flags);
		}

        /// <summary>
        /// Gets aggregated value for the current selection as <see cref="Double"/>
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be calculated.</param>
        /// <remarks>
        /// Calculates the value of the specified aggregate from the data in the current selection.
        /// </remarks>
        /// <returns></returns>
        public double Aggregate(AggregateEnum aggType, AggregateFlags flags)
        {
            CellRange rg = Selection;

            // In ListBox mode the row bounds of rg are set to -1, so only the columns of the
            // selection are passed on. Which rows take part is left to the model.
            if (SelectionMode == SelectionModeEnum.ListBox)
                rg.r1 = rg.r2 = -1;

            return Aggregate(aggType, rg, flags);
        }

		/// <summary>
		/// Gets aggregated value for the current selection as <see cref="Double"/>
		/// </summary>
		/// <param name="aggType">Type of aggregate function to be calculated.</param>
		/// <remarks>
		/// Calculates the value of the specified aggregate from the data in the current selection.
		/// </remarks>
		/// <returns></returns>
		public double Aggregate(AggregateEnum aggType)
		{
			return Aggregate(aggType, AggregateFlags.None);
		}

		/// <summary>
		/// Gets aggregated value for the specified range as <see cref="Double"/>
		/// </summary>
		/// <param name="aggType">Type of aggregate function to be calculated.</param>
		/// <remarks>
		/// Calculates the value of the specified aggregate from the data in the specified range.
		/// </remarks>
		/// <returns></returns>
		public double Aggregate(AggregateEnum aggType, CellRange rg)
		{
			return Aggregate(aggType, rg, AggregateFlags.None);
		}
        /// <summary>
        /// Gets aggregated value for the specified range as <see cref="Double"/>
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be calculated.</param>
        /// <param name="topRow">Key of start row.</param>
        /// <param name="leftCol">Key of start column.</param>
        /// <param name="bottomRow">Key of end row.</param>
        /// <param name="rightCol">Key of end column.</param>
        /// <remarks>
        /// Calculates the value of the specified aggregate from the data in the specified range.
        /// </remarks>
        /// <returns></returns>
        public double Aggregate(AggregateEnum aggType, Int32 topRow, Int32 leftCol, Int32 bottomRow, Int32 rightCol)
		{
			return Aggregate(aggType, topRow, leftCol, bottomRow, rightCol, AggregateFlags.None);
		}

        /// <summary>
        /// Inserts subtotaling nodes into the grid.
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be used by the subtotals.</param>
        /// <param name="level">Position to insert subtotals at, or -1 to replace existing subtotals.</param>
        /// <param name="groupFrom">Index of the first column in the range to subtotal.</param>
        /// <param name="groupTo">Index of the last column in the range to subtotal.</param>
        /// <param name="totalOn">Index of the column to subtotal.</param>
        /// <param name="caption">Caption for the subtotal nodes, <b>null</b> to include the grouping column.</param>
        /// <param name="options">AggregateFlags to be used when calculating the subtotals.</param>
        public void Subtotal(AggregateEnum aggType, int level, int groupFrom, int groupTo, int totalOn, string caption, AggregateFlags options)
        { 
            _gridModel.Subtotal(aggType, level, groupFrom, groupTo, totalOn, caption, options);
        }

        /// <summary>
        /// Inserts subtotaling nodes into the grid.
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be used by the subtotals.</param>
        /// <param name="level">Position to insert subtotals at, or -1 to replace existing subtotals.</param>
        /// <param name="groupFrom">Index of the first column in the range to subtotal.</param>
        /// <param name="groupTo">Index of the last column in the range to subtotal.</param>
        /// <param name="totalOn">Index of the column to subtotal.</param>
        /// <param name="caption">Caption for the subtotal nodes, <b>null</b> to include the grouping column.</param>
        public void Subtotal(AggregateEnum aggType, int level, int groupFrom, int groupTo, int totalOn, string caption)
        {
            Subtotal(aggType, level, groupFrom, groupTo, totalOn, caption, AggregateFlags.None);
        }
        /// <summary>
        /// Inserts subtotaling nodes into the grid.
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be used by the subtotals.</param>
        /// <param name="level">Position to insert subtotals at, or -1 for nested outlines.</param>
        /// <param name="groupOn">Index of the column to group on, -1 to subtotal the whole range into one node.</param>
        /// <param name="totalOn">Index of the column to subtotal.</param>
        /// <param name="caption">Caption for the subtotal nodes, <b>null</b> to use the content in the grouping cells.</param>
        public void Subtotal(AggregateEnum aggType, int level, int groupOn, int totalOn, string caption)
        {
            // The grouping range starts at the first scrollable column when groupOn is scrollable,
            // and at column 0 when groupOn is itself fixed. Example: with Cols.Fixed = 1 and
            // groupOn = 3, columns 1 to 3 are grouped.
            int groupFrom = groupOn >= Cols.Fixed ? Cols.Fixed : 0;
            // groupOn = -1 makes groupFrom -1 too, which puts the whole range into one subtotal
            // node.
            if (groupOn == -1) groupFrom = -1;
            _gridModel.Subtotal(aggType, level, groupFrom, groupOn, totalOn, caption, AggregateFlags.None);
        }

        /// <summary>
        /// Inserts subtotaling nodes into the grid.
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be used by the subtotals.</param>
        /// <param name="level">Position to insert subtotals at, or -1 for nested outlines.</param>
        /// <param name="groupOn">Index of the column to group on, -1 to subtotal the whole range into one node.</param>
        /// <param name="totalOn">Index of the column to subtotal.</param>
        public void Subtotal(AggregateEnum aggType, int level, int groupOn, int totalOn)
        {
            Subtotal(aggType, level, groupOn, totalOn, null);
        }

        /// <summary>
        /// Inserts subtotaling nodes into the grid.
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be used by the subtotals.</param>
        public void Subtotal(AggregateEnum aggType)
        {
            // Level, grouping and total columns are all -1, and the caption is null.
            Subtotal(aggType, -1, -1, -1, -1, null);
        }

        /// <summary>
        /// Inserts subtotaling nodes into the grid.
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be used by the subtotals.</param>
        /// <param name="level">Position to insert subtotals at, or -1 for nested outlines.</param>
        /// <param name="groupFrom">Name of the first column in the range to subtotal.</param>
        /// <param name="groupTo">Name of the last column in the range to subtotal.</param>
        /// <param name="totalOn">Name of the column to subtotal.</param>
        /// <param name="caption">null to include the grouping column</param>
        public void Subtotal(AggregateEnum aggType, int level, string groupFrom, string groupTo, string totalOn, string caption)
        {
            // Column names are looked up with Cols.IndexOf(name, true) before the index overload
            // is called.
            int groupFromIndex = Cols.IndexOf(groupFrom, true);
            int groupToIndex = Cols.IndexOf(groupTo, true);
            int totalIndex = Cols.IndexOf(totalOn, true);
            Subtotal(aggType, level, groupFromIndex, groupToIndex, totalIndex, caption);
        }

        /// <summary>
        /// Inserts subtotaling nodes into the grid.
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be used by the subtotals.</param>
        /// <param name="level">Position to insert subtotals at, or -1 for nested outlines.</param>
        /// <param name="groupOn">Name of the column to group on,
        /// an empty string or null to subtotal the whole range into one subtotal node.</param>
        /// <param name="totalOn">Name of the column to subtotal.</param>
        /// <param name="caption">null to include the grouping column</param>
        public void Subtotal(AggregateEnum aggType, int level, string groupOn, string totalOn, string caption)
        {
            // A null or empty name becomes -1, which subtotals the whole range into one node.
            int groupIndex = (groupOn != null) && (groupOn.Length > 0) ? Cols.IndexOf(groupOn, true) : -1;
            int totalIndex = Cols.IndexOf(totalOn, true);
            Subtotal(aggType, level, groupIndex, totalIndex, caption);
        }

        /// <summary>
        /// Inserts subtotaling nodes into the grid.
        /// </summary>
        /// <param name="aggType">Type of aggregate function to be used by the subtotals.</param>
        /// <param name="level">Position to insert subtotals at, or -1 for nested outlines.</param>
        /// <param name="groupOn">Name of the column to group on,
        /// an empty string or null to subtotal the whole range into one subtotal node.</param>
        /// <param name="totalOn">Name of the column to subtotal.</param>
        public void Subtotal(AggregateEnum aggType, int level, string groupOn, string totalOn)
        {
            Subtotal(aggType, level, groupOn, totalOn, null);
        }

        /// <summary>
		/// Gets or sets the position of subtotal rows.
		/// </summary>
        [C1Description("SubtotalPosition", "Gets or sets whether node rows appear above or below the data."), C1Category("Behavior"), DefaultValue(SubtotalPositionEnum.AboveData)]
		public SubtotalPositionEnum SubtotalPosition
		{
			set
			{
				// The model change runs inside BeginUpdate/EndUpdate. OnGridChanged skips its
				// repaints while UpdateCount is positive, so the grid is repainted only once.
				BeginUpdate();
				_gridModel.SubtotalPosition = value;
				EndUpdate();
			}
			get { return _gridModel.SubtotalPosition; }
		}
        #endregion

        #region Unbound items management

        /// <summary>
		/// Adds a new row to the grid.
		/// </summary>
		/// <param name="item"> String to add.
		/// Columns are delimited by tab characters ('\t') by default. See <b>ClipSeparators</b> for more information.
		/// </param>
		/// <returns>Returns the new row.</returns>
		public Row AddItem(String item)
		{
			return AddItem(item, Rows.Count);
		}

		/// <summary>
		/// Adds a new row with items which are specified by 'items' argument.
		/// </summary>
		/// <param name="items"> Array of objects to add.
		/// </param>
		/// <returns>Returns the new row.</returns>
		public Row AddItem(Object[] items)
		{
			return AddItem(items, Rows.Count, 0);
		}

		/// <summary>
		/// Inserts a new row in the grid.
		/// </summary>
		/// <param name="item"> String to add.
		/// Columns are delimited by tab characters ('\t') by default. See <b>ClipSeparators</b> for more information.
		/// </param>
		/// <param name="index"> Position of new row.</param>
		/// <returns>Returns the new row.</returns>
		public Row AddItem(String item, Int32 index)
		{
            // The row is inserted before the null check, so a null item still adds an empty row.
            Row row = Rows.Insert(index);
			if (item == null)
				return row;

			// Only the first ClipSeparators character splits columns. Extra fields beyond
			// Cols.Count are dropped, and missing ones leave the remaining cells untouched.
			// Example: "a\tb\tc" in a 2-column grid sets only a and b.
			string[] items = item.Split(ClipSeparators[0]);
			int colCount = Math.Min(items.Length, Cols.Count);
			for (int i = 0; i < colCount; i++)
                SetData(index, i, items[i], true);
			return row;
		}

		/// <summary>
		/// Inserts a new row.
		/// </summary>
		/// <param name="items"> Array of objects to insert.</param>
		/// <param name="rowIndex"> Position of new row.</param>
		/// <param name="colIndex"> First column to assign.</param>
		/// <returns>Returns the new row.</returns>
		public Row AddItem(Object[] items, Int32 rowIndex, Int32 colIndex)
		{
            Row row = Rows.Insert(rowIndex);
			for (int i = 0; i < items.Length; i++)
			{
				// Items fill columns starting at colIndex and stop at the last column. Example:
				// colIndex 2, five items and four columns means only items[0] and items[1] are
				// written.
				int c = colIndex + i;
				if (c >= Cols.Count)
					break;
				SetData(rowIndex, c, items[i], true);
			}
			return row;
		}

		/// <summary>
		/// Removes the last row in the grid.
		/// </summary>
		public void RemoveItem()
		{
			// On an empty grid the index passed is -1.
			RemoveItem(Rows.Count - 1);
		}

		/// <summary>
		/// Removes a row from the grid.
		/// </summary>
		/// <param name="index">Index of the row to remove.</param>
		public void RemoveItem(Int32 index)
		{
			Rows.Remove(index);
		}
        #endregion

        #region Print

        /// <summary>
        /// Produces a printed version of the grid.
        /// </summary>
        /// <param name="docName"> Name of the document (as shown when print spooling).</param>
        /// <param name="flags">Flags that affect how the print document is generated.</param>
        /// <returns> True if the document was printed successfully.</returns>
        public bool PrintGrid(String docName, PrintGridFlags flags)
        {
            try
            {
                // Print errors never reach the caller. They are reported through GridError, and
                // the method returns false.
                return _printer.Print(docName, flags);
            }
            catch (Exception x)
            {
                GridErrorEventArgs e = new GridErrorEventArgs(-1, -1, x, false);
                OnGridError(e);
                // A message box appears only if no GridError handler set Handled and the process
                // is interactive, so a service or other non-interactive host never shows a dialog.
                if (!e.Handled && Environment.UserInteractive)
                {
                    MessageBox.Show(x.Message, RuntimeStrings.Errors.CannotPrint,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return false;
            }
        }

        /// <summary>
        /// Produces a printed version of the grid.
        /// </summary>
        /// <param name="docName">Name of the document (as shown when print spooling).</param>
        /// <param name="flags">Flags that affect how the print document is generated.</param>
        /// <param name="header">Page header.</param>
        /// <param name="footer">Page footer.</param>
        /// <returns> True if the document was printed successfully.</returns>
        public bool PrintGrid(String docName, PrintGridFlags flags, String header, String footer)
        {
            // Header and footer stay on _printer and also apply to later PrintGrid calls that do
            // not set them.
            _printer.Header = header;
            _printer.Footer = footer;
            return PrintGrid(docName, flags);
        }

        /// <summary>
        /// Produces a printed version of the grid.
        /// </summary>
        /// <param name="docName">Name of the document (as shown when print spooling).</param>
        /// <returns> True if the document was printed successfully.</returns>
        public bool PrintGrid(String docName)
        {
            return PrintGrid(docName, PrintGridFlags.ActualSize);
        }

        /// <summary>
        /// Gets the properties that determine how the grid gets printed.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)
        ]
        public GridPrinter PrintParameters
        {
            get { return _printer; }
        }
        #endregion

        #region Drag/Drop properties

        /// <summary>
        /// Gets or sets a value that determines if the control can accept data that the user drags onto it.
        /// </summary>
        [C1Description("DropMode", "Gets or sets a value that determines if the control can accept data that the user drags onto it."), DefaultValue(DropModeEnum.None), C1Category("Behavior")]
        public DropModeEnum DropMode
        {
            get { return _dropHandler.Mode; }
            set { _dropHandler.Mode = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines if the user can drag data from the control.
        /// </summary>
        [C1Description("DragMode", "Gets or sets a value that determines if the user can drag data from the control."), DefaultValue(DragModeEnum.Manual), C1Category("Behavior")]
        public DragModeEnum DragMode
        {
            get { return _dragHandler.Mode; }
            set { _dragHandler.Mode = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the control supports drag and drop.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set { base.AllowDrop = value; }
        }

        #endregion

        #region Row/column operations

        /// <summary>
        /// Gets or sets a value that indicates whether the users can insert new rows into the control.
        /// </summary>
        [C1Description("AllowAddNew", "Allow user to add rows by typing into the last row."), DefaultValue(false), C1Category("Behavior")]
        public bool AllowAddNew
        {
            get { return AddNewHandler.AllowAddNew; }
            set { AddNewHandler.AllowAddNew = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the users can delete rows from the control.
        /// </summary>
        [C1Description("AllowDelete", "Allow user to delete rows by selecting them and pressing the DEL key."), DefaultValue(false), C1Category("Behavior")]
        public bool AllowDelete
        {
            get { return AddNewHandler.AllowDelete; }
            set { AddNewHandler.AllowDelete = value; }
        }
        #endregion

        #region Glyph handling

        /// <summary>
		/// Gets the collection of control glyphs (images used to show sorting, CheckBoxes, etc).
		/// </summary>
		[C1Description("Glyphs", "Gets the collection of control glyphs (images used to show sorting, CheckBoxes, etc)."), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridGlyphs Glyphs
		{
			get { return _gridModel._glyphs; }
        }
        #endregion

        #region Misc. properties

        /// <summary>
        /// Gets or sets a value that determines whether the grid handles the clipboard keys.
        /// </summary>
		/// <remarks>
		/// Setting this property to True handles the <b>Ctrl+C</b>, <b>Ctrl+X</b>, and <b>Ctrl+V</b> keys.
		/// </remarks>
		[C1Description("AutoClipboard", "Automatically handle the clipboard keys (cut/copy/paste)."), DefaultValue(false), C1Category("Behavior")]
		public bool AutoClipboard
		{
			set
			{
				_autoClipboard = value;
			}
			get { return _autoClipboard; }
        }

		/// <summary>
		/// Gets or sets a custom object used to compare grid items for sorting purposes.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IComparer CustomComparer
		{
			set { _gridModel._customComparer = value; }
			get { return _gridModel._customComparer; }
        }

		/// <summary>
		/// Gets or sets a bitmapped set of flags that modify the grid's editing behavior.
		/// </summary>
		[C1Description("EditOptions", "Gets or sets flags that affect the grid's editing behavior."), C1Category("Behavior"), DefaultValue(EditFlags.All),
		Editor("C1.Win.FlexGrid.Design.EditFlagsEditor, C1.Win.FlexGrid.5.Design, Version=5.0.20203.468", typeof(UITypeEditor))]
		public EditFlags EditOptions
		{
			set { _editHandler._options = value; }
            get
            {
                return _editHandler._options;
            }
		}

        internal bool GetEditOption(EditFlags flag)
        {
            // This is true when any bit of flag is set in EditOptions. A combined flag therefore
            // succeeds if just one of its bits is set.
            return (EditOptions & flag) != 0;
        }
        #endregion

        #region Cell properties

        /// <summary>
		/// Returns True if the cell at (row, col) is the cursor cell.
		/// </summary>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		/// <remarks>
		/// If the <see cref="SelectionMode">SelectionMode</see> property is <b>SelectionModeEnum.Cell</b>
		/// then the IsCellCursor function returns True only if the cell parameters passed
		/// correspond to the grid's currently active cell.
		/// </remarks>
		public virtual bool IsCellCursor(int row, int col)
		{
			return _gridModel.IsCellCursor(row, col);
		}

        /// <summary>
        /// Returns True if the cell at (row, col) is a fixed cell.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="col">Column index.</param>
        public virtual bool IsCellFixed(int row, int col)
		{
			return _gridModel.IsCellFixed(row, col);
		}
        /// <summary>
        /// Returns True if the cell at (row, col) is selected.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="col">Column index.</param>
        public virtual bool IsCellSelected(int row, int col)
		{
			return _gridModel.IsCellSelected(row, col);
		}

		/// <summary>
		/// Returns True if the cell at (row, col) is inside the grid.
		/// </summary>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		public virtual bool IsCellValid(int row, int col)
		{
			return !_gridModel.IsBadRowCol(row, col);
		}

		/// <summary>
		/// Returns True if the cell at (row, col) is highlighted.
		/// </summary>
		/// <remarks>
		/// Fixed cells are never highlighted.  The grid's <b>HighLight</b> property
		/// determines when non-fixed cells can be highlighted.  If you set that property to
		/// HighLightEnum.WithFocus, cells are only highlighted when the grid has the input focus.
		/// </remarks>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		public virtual bool IsCellHighlighted(int row, int col)
		{
			// The checks are ordered from cheapest to most specific. Fixed cells and unselected
			// cells are never highlighted.
			if (HighLight == HighLightEnum.Never)
				return false;
			if (HighLight == HighLightEnum.WithFocus && !ContainsFocus)
				return false;
			if (IsCellFixed(row, col))
				return false;
			if (!IsCellSelected(row, col))
				return false;
			// The cursor cell is not highlighted while an editor is open, or while the grid has
			// focus and draws a focus rectangle.
			if (_gridModel.IsCellCursor(row, col))
			{
				if (_focusRect != FocusRectEnum.None && Focused)
					return false;
				if (Editor != null)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns True If the cell at (row, col) is a selected column header.
		/// </summary>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		public virtual bool IsCellSelectedColumnHeader(int row, int col)
		{
			// A header cell counts as selected when it lies in a fixed row and the selection spans
			// its column.
			if (row < Rows.Fixed)
				return Selection.ContainsCol(col);
			return false;
		}

		/// <summary>
		/// Returns True If the cell at (row, col) is a selected row header.
		/// </summary>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		public virtual bool IsCellSelectedRowHeader(int row, int col)
		{
			// A row header counts as selected when it lies in a fixed column and the selection
			// spans its row.
			if (col < Cols.Fixed)
				return Selection.ContainsRow(row);
			return false;
        }

		/// <summary>
		/// Returns True if a check box is displayed in the cell at (row, col).
		/// </summary>
		/// <param name="row">Row index.</param>
		/// <param name="col">Column index.</param>
		public virtual bool IsCellCheckBox(int row, int col)
		{
			return _gridModel.ShowValueAsCheck(row, col);
		}

        #endregion

        #region Styles
        /// <summary>
        /// Specifies whether text rendering should be compatible with previous releases of WinForms.
        /// </summary>
        [C1Description("UseCompatibleTextRendering", "Specifies whether text rendering should be compatible with previous releases of WinForms.")]
        [C1Category("Appearance")]
        public bool UseCompatibleTextRendering
        {
            // The value is inverted: compatible rendering means GDI+ drawing, so it is true
            // exactly when the style context does not use TextRenderer.
            get { return !Styles._styleCtx.UseTextRenderer; }
            set { Styles._styleCtx.UseTextRenderer = !value; }
        }

        static bool UseCompatibleTextRenderingDefault
        {
            get
            {
                // This reads the non-public static UseCompatibleTextRenderingDefault of Control,
                // which Application.SetCompatibleTextRenderingDefault sets. The code tries a field
                // first and then a property, so either kind of member is found. If neither exists,
                // the result is false.
                FieldInfo fi = typeof(System.Windows.Forms.Control).GetField("UseCompatibleTextRenderingDefault",
                    BindingFlags.NonPublic | BindingFlags.Static);
                if (fi != null)
                    return (bool)fi.GetValue(null);

                PropertyInfo pi = typeof(System.Windows.Forms.Control).GetProperty("UseCompatibleTextRenderingDefault",
                    BindingFlags.NonPublic | BindingFlags.Static);
                return pi != null && (bool) pi.GetValue(null, null);
            }
        }

        /// <summary>
        /// Returns true if the control uses compatible or trailing rendering
        /// </summary>
        /// <returns>True if should be serialized</returns>
        private bool ShouldSerializeUseCompatibleTextRendering()
        {
            // The designer writes the property only when it differs from the application-wide
            // default, and Reset restores that default.
            return !(UseCompatibleTextRenderingDefault == UseCompatibleTextRendering);
        }

        /// <summary>
        /// Resets to default
        /// </summary>
        private void ResetUseCompatibleTextRendering()
        {
            UseCompatibleTextRendering = UseCompatibleTextRenderingDefault;
        }
        #endregion

        #region Scroll Methods

        #region Edit methods

        [Browsable(false), C1Category("Behavior")]
        public ComboBoxEditor ComboBoxEditor
        {
            // Each get returns a new ComboBoxEditor, so two reads never give the same instance.
            get { return new ComboBoxEditor(this); }
        }
        #endregion

        #region Scroll properties

        /// <summary>
        /// Gets or sets a bitmapped set of flags that modify the grid's scrolling behavior.
        /// </summary>
        [C1Description("ScrollOptions", "Gets or sets flags that specify the grid's scrolling behavior."), C1Category("Behavior"), DefaultValue(ScrollFlags.None),
        Editor("C1.Win.FlexGrid.Design.ScrollFlagsEditor, C1.Win.FlexGrid.5.Design, Version=5.0.20203.468", typeof(UITypeEditor))]
        public ScrollFlags ScrollOptions
        {
            get { return _scrollOptions; }
            set
            {
                // Assigning the same flags does nothing. On a change, the three scrolling settings
                // are derived again from the new flags. DelayedScroll is inverted, so
                // AlwaysVisible|DelayedScroll gives forced scroll bars, no tracking and no tips.
                if (value != _scrollOptions)
                {
                    _scrollOptions = value;
                    ForceScrollBars = (value & ScrollFlags.AlwaysVisible) != 0;
                    ScrollTrackInternal = (value & ScrollFlags.DelayedScroll) == 0;
                    ScrollTipsInternal = (value & ScrollFlags.ShowScrollTips) != 0;
                }
            }
        }

        /// <summary>
        /// Gets or sets flag that specify entering edit mode of cell after exiting from previous cell with arrow keys or tab key.
        /// </summary>
        [C1Description("PreserveEditMode", "Gets or sets flag that specify entering edit mode of cell after exiting from previous cell with arrow keys or tab key."), DefaultValue(false), C1Category("Behavior")]
        public bool PreserveEditMode
        {
            get { return _preserveEditMode; }
            set { _preserveEditMode = value; }
        }
        #endregion

        #endregion

        #region C1SuperErrorProvider
        /// <summary>
        /// Gets or sets an C1SuperErrorProvider object used to indicate error state of the control.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1SuperErrorProvider", "Gets or sets an C1SuperErrorProvider object used to indicate error state of the control.")]
        [DefaultValue(null)]
        public Component C1SuperErrorProvider
        {
            get { return _mouseHandler.C1SuperErrorProvider; }
            set
            {
                _mouseHandler.C1SuperErrorProvider = value;
            }
        }
        #endregion

        #region Row detail

        /// <summary>
        /// Fires for each data object in the C1FlexGrid’s data source during of assigning the RowDetailProvider property.
        /// </summary>
        [C1Description("RowDetailsApplying", "Fires for each data object in the C1FlexGrid’s data source during of assigning the RowDetailProvider property.")]
        public event EventHandler<RowDetailsApplyingEventArgs> RowDetailsApplying;

        /// <summary>
        /// Raises the <see cref="RowDetailsApplying"/> event.
        /// </summary>
        /// <param name="e">The <see cref="RowDetailsApplyingEventArgs"/> instance containing the event data.</param>
        protected internal virtual void OnRowDetailsApplying(RowDetailsApplyingEventArgs e)
        {
            if (RowDetailsApplying != null)
                RowDetailsApplying(this, e);
        }

        /// <summary>
        /// Gets or sets the row detail provider.
        /// </summary>
        /// <value>
        /// The row detail provider.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RowDetailProvider RowDetailProvider
        {
            get
            {
                return _rowDetailProvider;
            }
            set
            {
                // Row details are rebuilt only when the provider actually changes; assigning the
                // same one again does nothing.
                if (_rowDetailProvider != value)
                {
                    this._rowDetailProvider = value;
                    UpdateRowDetails();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies when the detail control is displayed.
        /// </summary>
        /// <value>
        /// The row details visibility mode.
        /// </value>
        [DefaultValue(RowDetailsVisibilityMode.Collapsed)]
        [C1Category("Behavior")]
        [C1Description("RowDetailsVisibilityMode", "Specifies when the detail control is displayed.")]
        public RowDetailsVisibilityMode RowDetailsVisibilityMode
        {
            get { return _rowDetailsVisibilityMode; }
            set
            {
                if (_rowDetailsVisibilityMode != value)
                {
                    _rowDetailsVisibilityMode = value;
                    UpdateRowDetails();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether row details should be 
        /// horizontally scrolled along with the <see cref="C1FlexGridBase" /> control content.
        /// </summary>
        /// <value>
        ///   <c>true</c> if row details should be scrolled along with the control content; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        [C1Category("Behavior")]
        [C1Description("AreRowDetailsFrozen", "Specifies whether row details should be horizontally scrolled along with the C1FlexGrid control content.")]
        public bool AreRowDetailsFrozen
        {
            get
            {
                return this._areRowDetailsFrozen;
            }
            set
            {
                if (this._areRowDetailsFrozen != value)
                {
                    this._areRowDetailsFrozen = value;
                    // Only the detail controls inside the current ViewRange are updated.
                    this.UpdateDetailControlsInViewRange(this.ViewRange);
                }
            }
        }

        #endregion

        #region Filters

        /// <summary>
        /// Gets or sets a value indicating whether column filter icon is displayed.
        /// </summary>
        [C1Description("ShowFilterIcon", "Represents a value indicating whether the column filter icon is displayed.")]
        [C1Category("Behavior")]
        [DefaultValue(FilterIconVisibility.Default)]
        public FilterIconVisibility ShowFilterIcon
        {
            get { return _showFilterIcon; }
            set
            {
                if (value != _showFilterIcon)
                {
                    _showFilterIcon = value;
                    // The filter icon setting affects every column header, so the whole grid is
                    // repainted.
                    Invalidate();
                }
            }
        }
        #endregion

        #region Context Menu

        /// <summary>
        /// Gets or sets a value indicating whether column context menu should be opened when the user performs right mouse click on the column header.
        /// </summary>
        [DefaultValue(false)]
        [C1Category("Behavior")]
        [C1Description("ColumnContextMenuEnabled", "Specifies whether column context menu should be opened when the user performs right mouse click on the column header.")]
        public bool ColumnContextMenuEnabled
        {
            get;
            set;
        }

        #endregion

        #region Xml-based persistence

        #region Write Xml

        /// <summary>
        /// Writes the contents of the control to the given file.
        /// </summary>
        /// <param name="fileName">File name.</param>
		public void WriteXml(string fileName)
		{
			// UTF8Encoding(false) writes UTF-8 without a byte order mark. Only this file overload
			// writes the XML declaration and closes the writer.
			XmlTextWriter writer = new XmlTextWriter(fileName, new System.Text.UTF8Encoding(false));
			writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
			WriteXml(writer);
			writer.WriteEndDocument();
            writer.Close();
		}

        /// <summary>
        /// Writes the contents of the control to the given stream.
        /// </summary>
        /// <param name="tw">A writer to write into</param>
		public void WriteXml(TextWriter tw)
		{
			// The writer is flushed but not closed, so the caller's TextWriter stays open. No XML
			// declaration is written.
			XmlTextWriter writer = new XmlTextWriter(tw);
			writer.Formatting = Formatting.Indented;
			WriteXml(writer);
			writer.Flush();
		}

        /// <summary>
        /// Writes the contents of the control to the given stream.
        /// </summary>
        /// <param name="stream">The stream to write into.</param>
		public void WriteXml(Stream stream)
		{
            // As with the file overload, the output is UTF-8 without a byte order mark. The stream
            // is flushed and left open, and no XML declaration is written.
            XmlTextWriter writer = new XmlTextWriter(stream, new System.Text.UTF8Encoding(false));
			writer.Formatting = Formatting.Indented;
			WriteXml(writer);
			writer.Flush();
        }

        /// <summary>
        /// Writes the contents of the control to the given XML writer.
        /// </summary>
        /// <param name="w">Writer to write into.</param>
		public virtual void WriteXml(XmlTextWriter w)
		{
			_xmlSerializer.Save(w);
        }
        #endregion

        #region Read Xml

        /// <summary>
        /// Reads the contents of the control from the given file.
        /// </summary>
        /// <param name="fileName">File name.</param>
        public void ReadXml(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            // PreserveWhitespace must be set before Load, because whitespace is kept or dropped
            // while the document is parsed. Leading and trailing spaces in cell text depend on
            // this.
            doc.PreserveWhitespace = true;
            doc.Load(fileName);
            ReadXml(doc);
        }

        /// <summary>
        /// Reads the contents of the control from the given stream.
        /// </summary>
        /// <param name="tr">A reader to read from.</param>
        public void ReadXml(TextReader tr)
		{
			XmlDocument doc = new XmlDocument();
             doc.PreserveWhitespace = true;
			doc.Load(tr);
			ReadXml(doc);
		}

        /// <summary>
        /// Reads the contents of the control from the given stream.
        /// </summary>
        /// <param name="stream">A stream to read from.</param>
        public void ReadXml(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
             doc.PreserveWhitespace = true;
			doc.Load(stream);
			ReadXml(doc);
		}

        /// <summary>
        /// Reads the contents of the control from the given XML reader.
        /// </summary>
        /// <param name="xr">A reader to read from.</param>
        public void ReadXml(XmlReader xr)
		{
			XmlDocument doc = new XmlDocument();
             doc.PreserveWhitespace = true;
			doc.Load(xr);
			ReadXml(doc);
		}

        /// <summary>
        /// Reads the contents of the control from the given XML document.
        /// </summary>
        /// <param name="doc">An XmlDocument to read from</param>
        public virtual void ReadXml(XmlDocument doc)
		{
            // The document's own setting is restored after loading, so the caller's XmlDocument
            // keeps its PreserveWhitespace value.
            bool pw = doc.PreserveWhitespace;
            doc.PreserveWhitespace = true;
            _xmlSerializer.Load(doc);
            doc.PreserveWhitespace = pw;
		}

        /// <summary>
        /// Reads the contents of the control from the given XML node.
        /// </summary>
        /// <param name="node">An XmlNode to read from</param>
        public virtual void ReadXml(XmlNode node)
		{
			// This overload leaves the owner document's whitespace setting alone.
			_xmlSerializer.Load(node);
        }
        #endregion

        #endregion

        #region File-based persistence

        /// <summary>
        /// Saves the contents of the grid to a text file (UTF-8) or an Excel workbook.
        /// </summary>
        /// <param name="fileName">Name of the file to write.</param>
        /// <param name="format">The format of the file.</param>
        /// <param name="flags">What to write: fixed cells, visible or selected rows only, and so on.</param>
        public void SaveGrid(string fileName, FileFormatEnum format, FileFlags flags)
        {
            SaveGrid(fileName, format, flags, new System.Text.UTF8Encoding(false));
        }

        /// <summary>
        /// Saves the contents of the grid to a text file in a given encoding, or to an Excel workbook.
        /// </summary>
        /// <param name="fileName">Name of the file to write.</param>
        /// <param name="format">The format of the file.</param>
        /// <param name="flags">What to write: fixed cells, visible or selected rows only, and so on.</param>
        /// <param name="encoding">The encoding of a text file.</param>
        public void SaveGrid(string fileName, FileFormatEnum format, FileFlags flags, System.Text.Encoding encoding)
        {
            new Exporter(this).SaveGrid(fileName, format, flags, encoding);
        }

        /// <summary>
        /// Saves the contents of the grid to a stream as text (UTF-8) or as an Excel workbook; the stream stays open.
        /// </summary>
        /// <param name="stream">The stream to write into.</param>
        /// <param name="format">The format of the contents.</param>
        /// <param name="flags">What to write: fixed cells, visible or selected rows only, and so on.</param>
        public void SaveGrid(Stream stream, FileFormatEnum format, FileFlags flags)
        {
            SaveGrid(stream, format, flags, new System.Text.UTF8Encoding(false));
        }

        /// <summary>
        /// Saves the contents of the grid to a stream as text in a given encoding, or as an Excel workbook;
        /// the stream stays open.
        /// </summary>
        /// <param name="stream">The stream to write into.</param>
        /// <param name="format">The format of the contents.</param>
        /// <param name="flags">What to write: fixed cells, visible or selected rows only, and so on.</param>
        /// <param name="encoding">The encoding of the text.</param>
        public void SaveGrid(Stream stream, FileFormatEnum format, FileFlags flags, System.Text.Encoding encoding)
        {
            new Exporter(this).SaveGrid(stream, format, flags, encoding);
        }

        /// <summary>
        /// Saves the contents of the grid to a new Excel workbook.
        /// </summary>
        /// <param name="fileName">Name of the .xlsx file to write.</param>
        /// <param name="flags">What to write: fixed cells, outline, merged ranges, and so on.</param>
        public void SaveExcel(string fileName, FileFlags flags)
        {
            SaveExcel(fileName, null, flags, null);
        }

        /// <summary>
        /// Saves the contents of the grid to a sheet of an Excel workbook: with a sheet name, the sheet is
        /// added to the workbook the file holds (replacing a sheet of that name).
        /// </summary>
        /// <param name="fileName">Name of the .xlsx file to write.</param>
        /// <param name="sheetName">Name of the sheet, or null for a new workbook.</param>
        /// <param name="flags">What to write: fixed cells, outline, merged ranges, and so on.</param>
        /// <param name="printerSettings">The page setup of the sheet, or null.</param>
        public void SaveExcel(string fileName, string sheetName, FileFlags flags, PrinterSettings printerSettings)
        {
            new Exporter(this).SaveGridExcel(fileName, sheetName, flags, printerSettings);
        }

        /// <summary>
        /// Saves the contents of the grid to a stream as an Excel workbook of one sheet.
        /// </summary>
        /// <param name="stream">The stream to write into.</param>
        /// <param name="sheetName">Name of the sheet, or null.</param>
        /// <param name="flags">What to write: fixed cells, outline, merged ranges, and so on.</param>
        /// <param name="printerSettings">The page setup of the sheet, or null.</param>
        public void SaveExcel(Stream stream, string sheetName, FileFlags flags, PrinterSettings printerSettings)
        {
            new Exporter(this).SaveGridExcel(stream, sheetName, flags, printerSettings);
        }

        #endregion

        #region Event generation
        /// <summary>
        /// Handles model's changed event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGridChanged(object sender, GridChangedEventArgs e)
        {
            // While _initializing is set, model changes are dropped completely. There is no
            // repaint, no group update, and GridChanged is not raised.
            if (_initializing)
                return;

            RowColEventArgs ee;
            switch (e.GridChangedType)
            {
                case GridChangedTypeEnum.RepaintGrid:
                case GridChangedTypeEnum.ExpressionChanged:
                    Invalidate();
                    break;

                // The equality checks stop a loop. OnBackColorChanged and OnForeColorChanged copy
                // the control colors back into Styles.Normal, but only when they differ. So a
                // style change sets the control color once, and the echo back to the style changes
                // nothing.
                case GridChangedTypeEnum.StyleChanged:
                    Color clr = Styles.Normal.BackColor;
                    if (!BackColor.Equals(clr))
                        BackColor = clr;
                    clr = Styles.Normal.ForeColor;
                    if (!ForeColor.Equals(clr))
                        ForeColor = clr;

                    // Selected-header cells need repainting on a selection change only when those
                    // header styles define something of their own. These flags record whether they
                    // do.
                    _invColHeaders = Styles.SelectedColumnHeader.DefinedElements != 0;
                    _invRowHeaders = Styles.SelectedRowHeader.DefinedElements != 0;
                    // Nothing is invalidated during owner draw or inside BeginUpdate/EndUpdate.
                    // The colors and header flags are still updated.
                    if (!_inOwnerDraw && UpdateCount <= 0)
                    {
                        Invalidate();
                    }
                    break;

                // OnCellChanged is raised even inside BeginUpdate/EndUpdate. Only the repaint in
                // the RepaintRange branch checks UpdateCount.
                case GridChangedTypeEnum.CellChanged:
                    OnCellChanged(new RowColEventArgs(e.r1, e.c1));
                    if (ShowErrors && Visible && Cols.Fixed > 0)
                        Invalidate(e.r1, 0);
                    // Groups are rebuilt only when a changed column is grouped on; otherwise only
                    // footers are refreshed. Control then falls through to repaint the changed
                    // range.
                    UpdateGroupsOnColumnRange(e.c1, e.c2);
                    goto case GridChangedTypeEnum.RepaintRange;

                case GridChangedTypeEnum.StyleApplied:
                case GridChangedTypeEnum.RepaintRange:
                    if (Visible && UpdateCount <= 0)
                    {
                        Invalidate(e.r1, e.c1, e.r2, e.c2);
                        // Column 0 is also repainted across the same rows when the cursor is shown
                        // in the row header.
                        if (_showCursor && Cols.Fixed > 0)
                            Invalidate(e.r1, 0, e.r2, 0);
                    }
                    break;

                case GridChangedTypeEnum.ColSelected:
                    Invalidate(Rows.Fixed, e.c1, BottomRow, e.c2);
                    break;

                case GridChangedTypeEnum.RowSelected:
                    Invalidate(e.r1, Cols.Fixed, e.r2, RightCol);
                    break;

                case GridChangedTypeEnum.BeforeSelChange:
                    OnBeforeSelChange();
                    break;

                case GridChangedTypeEnum.AfterSelChange:
                    OnAfterSelChange();
                    break;

                case GridChangedTypeEnum.BeforeCollapse:
                    // The handler's Cancel value goes back to the model through Tree._cancel. This
                    // is how a BeforeCollapse handler can veto the collapse.
                    ee = new RowColEventArgs(e.r1, _gridModel.Tree.Column);
                    OnBeforeCollapse(ee);
                    _gridModel.Tree._cancel = ee.Cancel;
                    break;

                case GridChangedTypeEnum.AfterCollapse:
                    // A collapse changes which rows are visible, so the scroll size is
                    // recalculated before the repaint and before AfterCollapse is raised.
                    UpdateScrollSize();
                    Invalidate();
                    ee = new RowColEventArgs(e.r1, _gridModel.Tree.Column);
                    OnAfterCollapse(ee);
                    break;

                case GridChangedTypeEnum.Update:
                    if (UpdateCount <= 0)
                        base.Update();
                    break;

                // Structural changes rebuild the groups and then take the default path, which
                // refreshes the add-new row, the scroll size and the display.
                case GridChangedTypeEnum.RowRemoved:
                case GridChangedTypeEnum.ColMoved:
                case GridChangedTypeEnum.ColAdded:
                case GridChangedTypeEnum.ColRemoved:
                    UpdateGroups();
                    goto default;

                case GridChangedTypeEnum.RowMoved:
                case GridChangedTypeEnum.RowAdded:
                    // if row added show sort glyph in proper column.
                    if (!_gridModel.IsDataBound())
                    {
                        ShowSortAt(SortFlags.None, -1);
                    }
                    else
                    {
                        _gridModel._dataSource.UpdateSortGlyph();
                    }
                    UpdateGroups();
                    goto default;

                case GridChangedTypeEnum.EnsureVisible:
                    ShowCell(e.r1, e.c1);
                    break;

                case GridChangedTypeEnum.Select:
                    Select(e.r1, e.c1);
                    break;

                case GridChangedTypeEnum.ExpressionsAllowed:
                    break;

                default:
                    // These changes are skipped while batching, while footers are being updated,
                    // before the handle exists, or while the grid is hidden. OnVisibleChanged
                    // recalculates the scroll size when the grid becomes visible again.
                    // UpdateAddRow runs first, so the scroll size is measured after the add-new
                    // row has been updated.
                    if (UpdateCount <= 0 && !_updatingFooters && IsHandleCreated && Visible)
                    {
                        AddNewHandler.UpdateAddRow();
                        UpdateScrollSize();
                        Invalidate();
                    }
                    break;
            }

            // GridChanged is raised for every change type, after the grid's own handling,
            // including during batched updates.
            if (GridChanged != null)
                GridChanged(this, e);

        }
        #endregion

        #region virtual grid changed and base methods
        private void UpdateGroupsOnDataRefresh(ListChangedEventArgs e)
        {
            bool groupsUpdated = false;
            // For ItemChanged, groups are rebuilt only if the changed property is one the grid
            // groups on. An ItemChanged without a PropertyDescriptor never regroups. Every other
            // list change (add, delete, reset, move) always regroups.
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                var groupDescriptions = GroupDescriptions;
                var propDesc = e.PropertyDescriptor;
                if (groupDescriptions != null &&
                    propDesc != null)
                {
                    groupsUpdated = ContainsGroupWithName(groupDescriptions, propDesc.Name);
                }
            }
            else
            {
                groupsUpdated = true;
            }

            if (groupsUpdated)
            {
                UpdateGroups();
            }
            else
            {
                // The _updatingFooters check keeps a footer update from starting another one
                // inside itself.
                if (!_updatingFooters)
                    UpdateFooters();
            }
        }

        private void UpdateGroupsOnColumnRange(int startColumn, int endColumn)
        {
            bool groupsUpdated = false;
            var groupDescriptions = GroupDescriptions;

            if (groupDescriptions != null)
            {
                // A negative end column means a single column. For example, (3, -1) checks column
                // 3 only. A negative start checks nothing, and the loop stops at the first grouped
                // column found.
                endColumn = (endColumn >= 0) ? endColumn : startColumn;
                if ((startColumn >= 0) && (endColumn >= 0))
                {
                    for (int col = startColumn; (col <= endColumn) && !groupsUpdated; col++)
                    {
                        groupsUpdated = ContainsGroupWithName(groupDescriptions, Cols[col].Name);
                    }
                }
            }

            if (groupsUpdated)
            {
                UpdateGroups();
            }
            else
            {
                if (!_updatingFooters)
                    UpdateFooters();
            }
        }

        private bool ContainsGroupWithName(IList<GroupDescription> groupDescriptions, string groupName)
        {
            // Only descriptions with Group set count; others never trigger a rebuild.
            return groupDescriptions.Any(group => group.Group && (group.PropertyName == groupName));
        }

        /// <summary>
		/// Gets the scrollable area size for the grid.
		/// </summary>
		/// <remarks>
		/// The scrollable area of a grid is the largest rectangle containing unfrozen
		/// non-fixed cells. If you freeze some rows or columns, then the scrollable area
		/// will be bounded away from them.
		/// </remarks>
		[
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override Rectangle ScrollableRectangle
		{
			get { return GetScrollableRectangle(true); }
		}

		/// <summary>
		/// Gets rectangle that defines which area has to be scrolled 
		/// It depends on grid settings and what area we gather logic scroll from row/column collection 
		/// </summary>
		/// <param name="excludeFrozen">Excludes frozen area</param>
		/// <returns>Rectangle to be scrolled</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal Rectangle GetScrollableRectangle(bool excludeFrozen)
		{
            Rectangle client = ClientRectangle;
			Rectangle rc = client;
			RowColCollection rcc = Cols;
			int fixedCount = rcc.Fixed;
			if (excludeFrozen)
				fixedCount += rcc.Frozen;
			fixedCount = Math.Min(fixedCount, rcc.Count);
			if (fixedCount > 0)
			{
				// The scrollable area starts where the last fixed or frozen cell ends. Example:
				// one fixed column ending at 40 and one frozen column ending at 120, with
				// excludeFrozen set, give X = 120 and Width = client width - 120.
				rc.X = rcc[fixedCount - 1].End;
				rc.Width -= rc.X;
			}
			rcc = Rows;
			fixedCount = rcc.Fixed;
			if (excludeFrozen)
				fixedCount += rcc.Frozen;
			fixedCount = Math.Min(fixedCount, rcc.Count);
			if (fixedCount > 0)
			{
				rc.Y = rcc[fixedCount - 1].End;
				rc.Height -= rc.Y;
			}
			// The footer band at the bottom is never part of the scrollable area.
			rc.Height -= this.Footers.Height;
			// In right-to-left layout the width is already reduced, but the area starts at the
			// client's left edge.
			if (Rtl)
				rc.X = client.Left;
			return rc;
		}

		/// <summary>
		/// Builds scrollable area to be invalidate.
		/// </summary>
		/// <param name="dx">Scroll delta in x direction.</param>
		/// <param name="dy">Scroll delta in y direction.</param>
		/// <returns>Area to be invalidated after scroll to (dx, dy)</returns>
		protected override Rectangle BuildScrollableRectangle(int dx, int dy)
		{
			// Scrolling both directions at once returns an empty rectangle.
			if (dx != 0 && dy != 0)
				return new Rectangle();
			Rectangle rc = ScrollableRectangle;			
			if (dx != 0)
			{
				// A horizontal scroll also moves the column headers, so the whole client height is
				// included. A vertical scroll moves the row headers, so the whole width is
				// included.
				rc.Y = 0;
				rc.Height = this.ClientSize.Height;
			}
			if(dy != 0)
			{
				rc.X = 0;
				rc.Width = this.ClientSize.Width;
			}
			return rc;
		}
        #endregion

		#region Control overrides
		protected override void OnVisibleChanged(EventArgs e)
		{
			// Changes that arrive while the grid is hidden skip the scroll size update, so it is
			// recalculated when the grid becomes visible.
			if (Visible)
				UpdateScrollSize();
			base.OnVisibleChanged (e);
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			// The style context and the columns switch direction before base raises
			// RightToLeftChanged, so handlers already see the mirrored layout.
			Styles._styleCtx.Rtl = Rtl;
			Cols.RightToLeft = RightToLeft;
			base.OnRightToLeftChanged (e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// The view range is not recalculated while updates are batched.
			if (UpdateCount <= 0)
				UpdateViewRange(); // recalc view range
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Draws the grid on the graphic device.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
            // Inside BeginUpdate/EndUpdate nothing is drawn, and the Paint event is not raised
            // either.
            lock (_thisLock)
            {
                if (UpdateCount <= 0)
                {
                    DrawGrid(e);
                    base.OnPaint(e);
                }
            }
		}

        protected override void OnPaintBackground(PaintEventArgs e)
		{
			// The background is painted only while batching or when double buffering is on;
			// otherwise DrawGrid paints the client area.
			if (UpdateCount > 0 || DoubleBuffer)
				base.OnPaintBackground(e);
		}

		protected override void OnThemeChanged()
		{
			// Glyphs are reloaded for the new theme before the repaint uses them.
			Glyphs.UpdateGlyphs();
			Invalidate();
			base.OnThemeChanged();
		}

        [DefaultValue(typeof(Color), "Window")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        [DefaultValue(typeof(Color), "WindowText")]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		/// <summary>
		/// Handles BackColor change notification.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			// _gridModel can still be null when a color change arrives before the grid model
			// exists.
			if (_gridModel != null)
			{
				CellStyle s = Styles.Normal;
				if (s.BackColor != this.BackColor)
					s.BackColor = this.BackColor;
			}
		}

		/// <summary>
		/// Handles ForeColor change notification.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			if (_gridModel != null)
			{
				CellStyle s = Styles.Normal;
				if (s.ForeColor != ForeColor)
					s.ForeColor = ForeColor;
			}
		}

        /// <summary>
        /// Handles font change notification.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            // The old Normal font must be read before base.OnFontChanged and ResetFont replace it.
            // Otherwise the scale factor would always come out as 1.
            var oldFont = Styles.Normal.Font;

            base.OnFontChanged(e);
            Styles.Normal.ResetFont();
            Styles.SetDefaultFont(Font);

            // Other styles are rescaled only when the font really changed and both fonts exist.
            if (!Style.FontEquals(oldFont, Font) && oldFont != null && Font != null)
            {
                ScaleStylesFontsUpdateDefaultSizes(oldFont.Size, Font.Size);
            }
        }

        /// <summary>
        /// Updates row and column defaults.
        /// </summary>
        internal void UpdateDefaultSizes()
        {
            if (Styles != null)
            {
                var defaultSize = CalculateDefaultRowSize(Styles.Normal.Font, Styles.Normal.Margins);
                SetDefaultSizes(defaultSize);
            }
        }

        private void ScaleStylesFontsUpdateDefaultSizes(float oldSize, float newSize)
        {
            if (oldSize != newSize)
            {
                // Every other style font is scaled by the same ratio. Example: 8.25 to 12 gives a
                // factor of about 1.4545, so a 10 pt style font becomes 14.545 pt after rounding.
                float scaleFactor = newSize / oldSize;
                int defaultSize =
                    CalculateDefaultRowSize(Styles.Normal.Font,
                                            Styles.Normal.Margins);
                foreach (var name in Styles._styleCtx.GetStyles())
                {
                    Style style = name as Style;
                    // Normal is skipped because SetDefaultFont has already applied the new font.
                    // Only styles that set their own Font attribute are scaled.
                    if ((style != null) && (style.GetName() != "Normal") && (style.HasAttribute("Font")))
                    {
                        Font styleFont = style.GetAttribute("Font") as Font;
                        if (styleFont != null)
                        {
                            style.SetAttribute("Font", ChangeFontSize(styleFont, scaleFactor));
                            // correct default size of the row if style font is bigger then 'Normal' style font.
                            styleFont = style.GetAttribute("Font") as Font;
                            Margins m = style.GetAttribute("Padding") as Margins;
                            if ((styleFont != null) && (m != null))
                            {
                                // The default row size grows to fit the tallest scaled style font
                                // plus its padding. It never drops below the size computed from
                                // Normal.
                                defaultSize = Math.Max(defaultSize,
                                                       CalculateDefaultRowSize(styleFont, m));
                            }
                        }
                    }
                }
                SetDefaultSizes(defaultSize);
            }
        }

        private Font ChangeFontSize(Font font, float factor)
        {
            // A null font comes back as null.
            if (font == null)
                return font;

            float size = font.Size * factor;
            // round a bit.
            size = (float)Math.Round(size, 3);
            // The new Font keeps the family, style, unit, GDI charset and vertical flag; only the
            // size changes.
            return new Font(font.FontFamily, size, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
        }
        #endregion
    }
}

/*
 * Holds the grid's rows, columns, cell styles, selection, tree and data source, and gives
 * cell-level access to data, styles, checks, images and user data. GetData reads bound rows from
 * the data source and other rows from per-row ArrayLists indexed by each column's _dataIndex.
 * Display text, clipboard copy and paste, search, filtering and aggregates all build on it.
 * Changes go out through NotifyViews, which validates the selection for some actions and raises
 * GridChanged; UpdateCount batches work and raises GridChanged when it drops back to zero.
 * Subtotal and footer rows are inserted as node or footer rows carrying aggregates and captions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Text;

using C1.Win.FlexGrid.Util;
using C1.Win.FlexGrid.Util.Styles;
using C1.Win.FlexGrid.ExpressionEditor;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Owns the components created in InitGrid and the expression helpers built in the constructor.
    /// Dispose releases the data source, tree, styles, glyphs and the three expression helpers; the
    /// finalizer path only marks the instance disposed.
    /// </summary>
    internal class GridModel : IDisposable
    {
        // fields:
        internal static StyleContext _staticStyles = new StyleContext();
        /// <summary>
        /// Shared by every GridModel in the process: one "Button" style registered in the static
        /// StyleContext and configured once by the static constructor.
        /// </summary>
        internal static Style         _glyphStyle = _staticStyles.AddStyle("Button");
        internal static bool          _jpCulture = false;

        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call, or the finalizer after an explicit
        /// Dispose, does nothing.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Per-instance lock object; in this class only InitGrid takes it, while it creates the
        /// grid components.
        /// </summary>
        private object _thisLock = new object();
        // data structures
        internal RowCollection          _rows;
        internal ColumnCollection       _cols;
        internal CellStyleCollection    _styles;
        internal GridSelHandler         _selHandler;
        private GridTree                _tree;
        /// <summary>
        /// Decides whether InsertSubtotalRow places subtotal rows before or after their group; set
        /// to AboveData in InitGrid, and changing it through SubtotalPosition first removes all
        /// existing subtotal and footer rows.
        /// </summary>
        internal SubtotalPositionEnum   _subtotPos;
        /// <summary>
        /// When non-null, Compare uses this comparer instead of Types.Compare, which affects
        /// FindRow(object) and the group-change test in Subtotal.
        /// </summary>
        internal IComparer              _customComparer;

        // grid indeterminate and non-inherited defaults
        internal Size                   _defCellSize;
        /// <summary>
        /// Changed through ButtonImage, whose setter repaints the grid unless the view is inside
        /// BeforeEdit.
        /// </summary>
        internal Image                  _buttonImage;

        // data source
        internal GridDataSource         _dataSource;

        /// <summary>
        /// Rebuilt by ShowSortAt with the columns that received a sort setting, in the order the
        /// caller gave them.
        /// </summary>
        private List<Column> _lastSortedColumns;

        /// <summary>
        /// Created in InitGrid with this model as owner.
        /// </summary>
        internal GridAddNewHandler _addNewHandler;

        // expression helpers
        private ExpressionEditor.FlexGridExpressionHelper _expressionHelper;
        /// <summary>
        /// The footer helper evaluates aggregate expressions in InsertFooterRow, and the group
        /// helper evaluates column GroupExpression values in InsertSubtotalRow.
        /// </summary>
        private ExpressionEditor.FootersExpressionHelper _footersExpressionHelper;
        private ExpressionEditor.GroupExpressionHelper _groupExpressionHelper;

        // glyph manager
        internal GridGlyphs             _glyphs;

        // misc stuff
        internal string                 _clipSeparators;
        /// <summary>
        /// Grid-wide fallbacks: GetCellComboList and GetCellEditMask return these when the cell's
        /// display style has no value or an empty one.
        /// </summary>
        internal string                 _comboList;
        internal string                 _editMask;
        /// <summary>
        /// While true, GetData returns fixed values per column type for scrollable cells instead of
        /// stored data, and AssertNotBound does not throw.
        /// </summary>
        internal bool                   _designerActive;
        /// <summary>
        /// Read and written through ShowHiddenColumns, whose setter marks the columns dirty and
        /// raises GridChanged on a real change.
        /// </summary>
        internal bool                   _showHiddenColumns;

        // this is incremented in place where performance is critical, 
        internal int                    _updateCount;

        // event handler for change notifications
        internal event GridChangedEventHandler GridChanged;

        // owner control
        private C1FlexGridBase _view;

        /// <summary>
        /// Used by InsertSubtotalRow when a group value displays as empty: element 0 is used for
        /// null or DBNull and element 1 for other empty values, taken modulo the array length, so a
        /// one-element array serves both cases.
        /// </summary>
        internal string[] _nullEmptyString;

        /// <summary>
        /// Created in the constructor from the owning view.
        /// </summary>
        internal RowConverter RowConverter;

        /// <summary>
        /// Runs once per process and sets the shared glyph style to center text and image both
        /// ways, turn off wrapping and trimming, and draw without an opaque background.
        /// </summary>
        static GridModel()
        {
            Style s = _glyphStyle;
            s.SetAttribute("AlignHorz", AlignHorzEnum.Center);
            s.SetAttribute("AlignVert", AlignVertEnum.Center);
            s.SetAttribute("Wrap", false);
            s.SetAttribute("Trimming", StringTrimming.None);
            s.SetAttribute("AlignImage", AlignImageEnum.CenterCenter);
            s.SetAttribute("Opaque", false);
        }

        //------------------------------------------------------------------------
        #region construction

        // initialize grid sub-objects
        internal GridModel(C1FlexGridBase view, int rows, int cols, int fixedRows, int fixedCols)
        {
            // InitGrid runs before _view is assigned and before the row and column collections
            // exist; it sets _defCellSize, which the two collection constructors below read, so
            // this call has to come first.
            InitGrid();

            _lastSortedColumns = new List<Column>();

            // initialize rows and columns
            _view = view;

            // Columns and rows get their default width and height from _defCellSize, which
            // InitGrid set to -1 in both directions.
            _cols = new ColumnCollection(this, cols, fixedCols, _defCellSize.Width);
            _rows = new RowCollection(this, rows, fixedRows, _defCellSize.Height);

            // With no cell coordinates, LayoutChanged resets any valid selection range to (-2, -2)
            // and then validates the selection before raising GridChanged.
            NotifyViews(GridChangedTypeEnum.LayoutChanged);
            // The rules and expression helpers receive this model and are created only after rows
            // and columns exist; RowConverter receives the view instead.
            RulesHelper = new C1.Win.FlexGrid.CoditionalFormatting.RulesManagerHelper(this);
            _expressionHelper = new C1.Win.FlexGrid.ExpressionEditor.FlexGridExpressionHelper(this);
            _footersExpressionHelper = new C1.Win.FlexGrid.ExpressionEditor.FootersExpressionHelper(this);
            _groupExpressionHelper = new C1.Win.FlexGrid.ExpressionEditor.GroupExpressionHelper(this);
            RowConverter = new RowConverter(view);
        }
        /// <summary>
        /// Finalizer path: Dispose(false) skips the managed components and only sets the disposed
        /// flag.
        /// </summary>
        ~GridModel()
        {
            Dispose(false);
        }
        /// <summary>
        /// Disposes the owned components and suppresses finalization, so the finalizer does not run
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Each owned component is disposed only when non-null, and _disposed turns later calls
        /// into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                if (_dataSource != null ) _dataSource.Dispose();
                if (_tree != null) _tree.Dispose();
                if (_styles != null) _styles.Dispose();
                if (_glyphs != null) _glyphs.Dispose();
                if (_expressionHelper != null) _expressionHelper.Dispose();
                if (_footersExpressionHelper != null) _footersExpressionHelper.Dispose();
                if (_groupExpressionHelper != null) _groupExpressionHelper.Dispose();
            }
            _disposed = true;
        }
        internal GridTree Tree
        {
            get { return _tree; }
            set { _tree= value; }
        }
        internal C1FlexGridBase View
        {
            get { return _view; }
            set { _view = value; }
        }
        internal FlexGridExpressionHelper ExpressionHelper
        {
            get { return _expressionHelper; }
            set { _expressionHelper = value; }
        }
        /// <summary>
        /// Assigned once in the constructor; the private setter keeps other code from replacing it.
        /// </summary>
        internal CoditionalFormatting.RulesManagerHelper RulesHelper
        {
            get;
            private set;
        }
        internal FootersExpressionHelper FootersExpressionHelper
        {
            get { return _footersExpressionHelper; }
            set { _footersExpressionHelper = value; }
        }
        internal GroupExpressionHelper GroupExpressionHelper
        {
            get { return _groupExpressionHelper; }
            set { _groupExpressionHelper = value; }
        }
        /// <summary>
        /// ShowSortAt assigns a new list instead of clearing the old one, so a list obtained
        /// earlier keeps its previous content.
        /// </summary>
        internal List<Column> LastSortedColumns
        {
            get { return _lastSortedColumns; }
            set { _lastSortedColumns = value; }
        }

        // default initialization
        protected virtual void InitGrid()
        {
            // Creates the grid components under the instance lock; the glyphs, data source,
            // selection handler, tree, styles and add-new handler all receive this model except
            // the data source.
            lock (_thisLock)
            {
                // misc
                _clipSeparators = "\t\r";
                // protected
                _defCellSize = new Size(-1, -1);
                // Subtotal rows go above their groups unless SubtotalPosition is changed.
                _subtotPos = SubtotalPositionEnum.AboveData;

                // create components
                _glyphs = new GridGlyphs(this);
                // A data source object is always present after InitGrid, so IsDataBound decides
                // binding by whether it has a currency manager, not by this reference.
                _dataSource = new GridDataSource();
                _selHandler = new GridSelHandler(this);
                _tree = new GridTree(this); // must init tree after row/col pages are in place
                _styles = new CellStyleCollection(this);
                _addNewHandler = new GridAddNewHandler(this);
            }
        }
        #endregion

        // stream with resource specified (used by the grid to retrieve the glyph image)
        internal static System.IO.Stream GetResourceStream(string name)
        {
            // Scans this assembly's manifest resource names and opens the first one ending with
            // the given name, so callers can pass a name without its namespace prefix; returns
            // null when nothing matches, and if several names share the suffix the first one
            // listed wins.
            Assembly a = Assembly.GetExecutingAssembly();
            foreach (string str in a.GetManifestResourceNames())
            {
                if (str.EndsWith(name))
                    return a.GetManifestResourceStream(str);
            }
            return null;
        }

        /// <summary>
        /// A row index is valid from 0 to Count - 1; with 10 rows, -1 and 10 are both bad.
        /// </summary>
        internal bool IsBadRow(int row)
        {
            return row < 0 || row >= _rows.Count;
        }
        internal bool IsBadCol(int col)
        {
            return col < 0 || col >= _cols.Count;
        }
        /// <summary>
        /// True when either the row or the column index is out of range.
        /// </summary>
        internal bool IsBadRowCol(int row, int col)
        {
            return IsBadRow(row) || IsBadCol(col);
        }

        //------------------------------------------------------------------------
        #region properties
        internal bool ShowHiddenColumns
        {
            get { return _showHiddenColumns; }
            set
            {
                // Only a real change does work: the column collection is marked dirty and
                // GridChanged is raised, which also validates the selection.
                if (ShowHiddenColumns != value)
                {
                    _showHiddenColumns = value;
                    _cols.SetDirty();
                    NotifyViews(GridChangedTypeEnum.GridChanged);
                }
            }
        }
        #endregion

        //------------------------------------------------------------------------
        #region cell rect

        // cell rectangle
        internal virtual Rectangle GetCellRect(int row, int col)
        {
            // Combines the column's Left and display width with the row's Top and display height
            // into one rectangle.
            return new Rectangle(
                _cols[col].Left, _rows[row].Top,
                _cols[col].WidthDisplay, _rows[row].HeightDisplay);
        }
        #endregion

        // events:
        internal void OnStyleChanged(object sender, StyleEventArgs e)
        {
            // When the "Normal" style gains a Font different from the view's, the view takes that
            // font and recalculates its default sizes; every style change, of any style, ends with
            // a StyleChanged notification.
            Style s = e.style;
            if (s != null && s.GetName() == "Normal")
            {
                if (s.HasAttribute("Font"))
                {
                    Font font = s.GetAttribute("Font") as Font;
                    if (font != null && _view != null && !Style.FontEquals(font, _view.Font))
                    {
                        _view.Font = font;
                        _view.UpdateDefaultSizes();
                    }
                }
            }
            NotifyViews(GridChangedTypeEnum.StyleChanged);
        }

        //------------------------------------------------------------------------
        #region change notifications

        // notification
        internal virtual void NotifyViews(GridChangedTypeEnum action, int r1, int c1, int r2, int c2)
        {
            // always validate after any of these actions
            bool validate = false;
            // Decides whether the selection handler must validate the selection before the views
            // are told about the action; actions not listed here, such as CellChanged or
            // RepaintRange, skip validation.
            switch (action)
            {
                // for this one, validate if any valid cell used
                case GridChangedTypeEnum.LayoutChanged:
                    // A layout change tied to a valid cell only needs validation; a layout change
                    // with negative coordinates also discards a valid selection by resetting it to
                    // (-2, -2).
                    if (r1 >= 0 && c1 >= 0)
                    {
                        validate = true;
                        break;
                    }
                    if (_selHandler._range.r1 >= 0)
                        _selHandler._range = new CellRange(this, -2, -2);
                    validate = true;
                    break;

                // have to validate these actions:
                case GridChangedTypeEnum.CurrentCellChanged:
                case GridChangedTypeEnum.RowMoved:
                case GridChangedTypeEnum.ColMoved:
                case GridChangedTypeEnum.BI_SelChange:
                case GridChangedTypeEnum.BI_SelChanging:
                case GridChangedTypeEnum.GridChanged:
                    validate = true;
                    break;
            }
            if (validate)
            {
                _selHandler.Validate(action);
            }

            // if new valid selection, update the data source cursor
            if (action == GridChangedTypeEnum.AfterSelChange && IsDataBound())
            {
                // After a selection change in a bound grid, the data source cursor is moved so it
                // follows the grid's current row.
                _dataSource.UpdateCursor();
            }

            // notify views
            if (GridChanged != null)
                GridChanged(this, new GridChangedEventArgs(action, r1, c1, r2, c2));
        }
        /// <summary>
        /// Convenience overloads pass -1 for any coordinate they do not take, which the main
        /// overload treats as "no specific cell".
        /// </summary>
        internal virtual void NotifyViews(GridChangedTypeEnum action, CellRange rg)
        {
            NotifyViews(action, rg.r1, rg.c1, rg.r2, rg.c2);
        }
        internal virtual void NotifyViews(GridChangedTypeEnum action, int row, int col)
        {
            NotifyViews(action, row, col, -1, -1);
        }
        internal virtual void NotifyViews(GridChangedTypeEnum action)
        {
            NotifyViews(action, -1, -1, -1, -1);
        }

        // bundled changes
        internal int UpdateCount
        {
            // Nesting counter for batched updates. Raising it does nothing else; when a change
            // brings it to zero or below it is clamped to zero, rows are marked dirty and
            // GridChanged is raised. For example Clear moves it 0 to 1 and back to 0, which fires
            // one GridChanged; setting it to its current value does nothing.
            get { return _updateCount; }
            set
            {
                if (_updateCount != value)
                {
                    _updateCount = value;
                    if (_updateCount <= 0)
                    {
                        _updateCount = 0;
                        _rows.SetDirty();
                        NotifyViews(GridChangedTypeEnum.GridChanged);
                    }
                }
            }
        }
        #endregion
        
        //------------------------------------------------------------------------
        #region data seeking
        
        // find string in column
        internal virtual int FindRow(string strFind, int rowStart, int col, 
            bool caseSensitive, bool fullMatch, bool wrap, bool isVisible = false)
        {
            // A null search string returns rowStart unchanged instead of -1.
            if (strFind == null)
                return rowStart;
            string strCell;
            int lenCell, lenFind, r;

            // validate
            lenFind = strFind.Length;
            bool ignoreCase = !caseSensitive;

            // search for text
            for (r = rowStart; r < _rows.Count; r++)
            {
                // With isVisible set, hidden rows are skipped in this forward pass.
                if (!(!_rows[r].IsVisible && isVisible))
                {
                    strCell = GetDataDisplay(r, col);
                    if (strCell != null)
                    {
                        lenCell = strCell.Length;
                        // string.Compare looks at the first lenFind characters of both strings, so
                        // without fullMatch this is a prefix test; fullMatch adds an equal-length
                        // check. Searching "ab" matches a cell "abc" only when fullMatch is false,
                        // since the lengths 2 and 3 differ.
                        if (!fullMatch || lenCell == lenFind)
                        {
                            if (string.Compare(strFind, 0, strCell, 0, lenFind, ignoreCase, System.Globalization.CultureInfo.CurrentCulture) == 0)
                                return r;
                        }
                    }
                }
            }

            // wrap search
            if (wrap)
            {
                // The wrap pass starts at the first scrollable row and stops before rowStart, so
                // fixed rows are not searched here and rowStart is not checked twice.
                for (r = _rows.Fixed; r < rowStart; r++)
                {
                    strCell = GetDataDisplay(r, col);
                    if (strCell != null)
                    {
                        lenCell = strCell.Length;
                        if (!fullMatch || lenCell == lenFind)
                        {
                            if (string.Compare(strFind, 0, strCell, 0, lenFind, ignoreCase, System.Globalization.CultureInfo.CurrentCulture) == 0)
                                return r;
                        }
                    }
                }
            }

            // not found
            return -1;
        }

        // find object in column
        internal virtual int FindRow(object objFind, int rowStart, int col, bool wrap)
        {
            // Compares raw cell values with Compare, so a custom comparer is honoured and display
            // formatting and data maps play no part.
            int r;

            // search for object
            for (r = rowStart; r < _rows.Count; r++)
            {
                if (Compare(objFind, GetData(r, col)) == 0)
                    return r;
            }

            // wrap search
            if (wrap)
            {
                for (r = _rows.Fixed; r < rowStart; r++)
                {
                    if (Compare(objFind, GetData(r, col)) == 0)
                        return r;
                }
            }

            // not found
            return -1;
        }

        // find string (a regular expression) in column
        public int FindRowRegex(string pattern, int rowStart, int col, bool wrap)
        {
            // Matches each cell's display text against the pattern with Regex.IsMatch; a null
            // pattern returns rowStart, and an invalid pattern makes Regex throw.
            if (pattern == null)
                return rowStart;
            string strCell;
            int r;

            // search for text
            for (r = rowStart; r < _rows.Count; r++)
            {
                strCell = GetDataDisplay(r, col);
                if (strCell != null && System.Text.RegularExpressions.Regex.IsMatch(strCell, pattern))
                    return r;
            }

            // wrap search
            if (wrap)
            {
                for (r = _rows.Fixed; r < rowStart; r++)
                {
                    strCell = GetDataDisplay(r, col);
                    if (strCell != null && System.Text.RegularExpressions.Regex.IsMatch(strCell, pattern))
                        return r;
                }
            }

            // not found
            return -1;
        }
        #endregion

        //------------------------------------------------------------------------
        #region sorting

        // sort region with the specified comparer
        internal virtual void Sort(int index, int count, IComparer compare)
        {
            // A new-row placeholder at the end of the range is left out of the sort. Sorting a
            // clone and assigning it back replaces the row order in one step; for index 1 and
            // count 5 with row 5 new, rows 1 to 4 are sorted.
            if (((Row)_rows.List[index + count - 1]).IsNew)
                count--;

            var list = (ArrayList)_rows.List.Clone();
            list.Sort(index, count, compare);
            _rows.List = list;
            _rows.SetDirty();
            NotifyViews(GridChangedTypeEnum.RowMoved);
        }

        /// <summary>
        /// Used to sort the C1FlexGrid control when the user click on the headers.
        /// </summary>
        /// <param name="order">The order by which the column should be sorted.</param>
        /// <param name="rg">The range of columns( without fixed leftCol and topCol) to be sorted.</param>
        internal virtual void Sort(SortFlags order, CellRange rg)
        {
            // this is the real sorting logic
            // let the data source handle the sort if attached to one
            if (IsDataBound())
            {
                // A bound grid hands sorting to the data source, which receives only the column
                // range; the row range is not used.
                _dataSource.Sort(order, rg.c1, rg.c2);
                return;
            }

            // sort range, as needed (remember selection to re-apply later)
            var rgSel = _selHandler._range;
            // Whether the selection should be restored is decided against the range as passed,
            // before Normalize changes it.
            var reapplySel = rg.Equals(_selHandler._range);

            // validate range
            rg.Normalize();
            // Clamps the column range to the grid and gives up when the range is still invalid.
            if (rg.c1 < 0)
                rg.c1 = 0;
            if (rg.c2 > _cols.Count)
                rg.c2 = _cols.Count - 1;
            if (!rg.IsValid)
                return;

            // select the proper Comparers
            var comp = new GridRowComparer(this, order, rg.c1, rg.c2);

            // sort, ignoring last row if new
            if (((Row)_rows.List[rg.r2]).IsNew)
                rg.r2--;

            // Records each row's current position in _index before the list is reordered.
            for (int i = rg.r1; i <= rg.r2; i++)
                _rows[i]._index = i;

            // don't let trees get hurt
            var list = (ArrayList)_rows.List.Clone();
            // Node rows stay where they are: the range is cut at node rows and each run of data
            // rows between them is sorted on its own. For rows [N, a, b, c, N, d, e], runs a..c
            // and d..e are sorted and both N rows keep their places; a run of a single row is not
            // sorted.
            int index = rg.r1;
            while (index <= rg.r2 && _rows[index].IsNode)
            {
                index++;
            }
            int index2 = index;
            // index2 stops at the last data row before the next node row or at the end of the
            // range; node tests read the unsorted _rows, which is valid because node positions do
            // not move.
            for (; index2 <= rg.r2 - 1; index2++)
            {
                if (_rows[index2 + 1].IsNode)
                {
                    break;
                }
            }
            while (index <= rg.r2)
            {
                if (index2 > index)
                {
                    list.Sort(index, index2 - index + 1, comp);
                }
                index = index2 + 1;
                while (index <= rg.r2 && _rows[index].IsNode)
                {
                    index++;
                }
                index2 = index;
                for (; index2 <= rg.r2 - 1; index2++)
                {
                    if (_rows[index2 + 1].IsNode)
                    {
                        break;
                    }
                }
            }
            // The sorted clone replaces the row list only after every run has been sorted.
            _rows.List = list;

            // restore range if necessary
            if (reapplySel)
                _selHandler.SaveRange(rgSel);

            // notify
            _rows.SetDirty();
            NotifyViews(GridChangedTypeEnum.RowMoved);
        }

        /// <summary>
        /// Rebuilds the sorted-column list from parallel lists of orders and column indexes. A None
        /// entry is skipped only while the list is still empty, bad column indexes are skipped, and
        /// UseColSort keeps the column's current Sort value. Clear passes a single None for column
        /// -1, which leaves the list empty.
        /// </summary>
        internal virtual void ShowSortAt(List<SortFlags> orders, List<int> cols)
        {
            // unsort
            _lastSortedColumns = new List<Column>();

            // sort
            for (int i = 0; i < cols.Count; i++)
            {
                if (orders[i] == SortFlags.None && _lastSortedColumns.Count == 0)
                    continue;
                if (IsBadCol(cols[i]))
                    continue;
                _lastSortedColumns.Add(_cols[cols[i]]);
                if (orders[i] != SortFlags.UseColSort)
                    _cols[cols[i]].Sort = orders[i];
            }
            // Repaints only the fixed rows, the area where sort indicators appear.
            if (_rows.Fixed > 0)
            {
                int row1 = 0;
                int row2 = _rows.Fixed - 1;
                NotifyViews(GridChangedTypeEnum.RepaintRange, row1, -1, row2, -1);
            }
        }
        #endregion

        //------------------------------------------------------------------------
        #region cell state
        
        // row/column nature
        internal bool IsCellFixed(int row, int col)
        {
            // A cell counts as fixed when either its row or its column is fixed; the frozen test
            // works the same way.
            return (_rows.IsFixed(row) || _cols.IsFixed(col));
        }
        internal bool IsCellFrozen(int row, int col)
        {
            return (_rows.IsFrozen(row) || _cols.IsFrozen(col));
        }
        internal bool IsFooter(int row)
        {
            return _rows[row].IsFooter;
        }
        internal bool IsCellFixedOrFrozen(int row, int col)
        {
            return IsCellFixed(row, col) || IsCellFrozen(row, col);
        }

        // selection/cursor:
        internal bool IsCellSelected(int row, int col)
        {
            return _selHandler.IsCellSelected(row, col);
        }
        internal bool IsCellCursor(int row, int col)
        {
            return _selHandler.IsCellCursor(row, col);
        }
        #endregion

        //------------------------------------------------------------------------
        #region styles

        // standard (predefined) styles
        internal C1.Win.FlexGrid.Util.Styles.Style GetStyle(CellStyleEnum s)
        {
            // Returns the underlying style of one of the predefined cell styles.
            return _styles[s]._style;
        }
        
        // for displaying cells, styles may be modified by row/col styles, frozen etc
        internal virtual C1.Win.FlexGrid.Util.Styles.Style GetStyleDisplay(int row, int col)
        {
            // The base style is chosen in priority order: fixed, then frozen, then footer, then
            // normal. Rows alternate by their offset from the first scrollable row; with one fixed
            // row, row 1 has offset 0 and gets the alternate style, while row 2 gets Normal.
            Style s = null;

            // get base style from col/row nature
            if (IsCellFixed(row, col))
                s = GetStyle(CellStyleEnum.Fixed);
            else if (IsCellFrozen(row, col))
                s = ((row - _rows.Fixed) % 2 == 0) ? GetStyle(CellStyleEnum.FrozenAlternate) : GetStyle(CellStyleEnum.Frozen);
            else if (IsFooter(row))
                s = GetStyle(CellStyleEnum.Footer);
            else
                s = ((row - _rows.Fixed) % 2 == 0) ? GetStyle(CellStyleEnum.Alternate) : GetStyle(CellStyleEnum.Normal);

            // compose with custom style
            return ComposeCustomStyle(s, row, col);
        }
        /// <summary>
        /// Layers row, column and cell styles on top of the base: each present style goes through
        /// SetParent with the style built so far, and the result becomes the base for the next
        /// layer. The cell style wins when present; otherwise the column style is returned unless
        /// it is missing or the row is a footer, in which case the row style or the composed base
        /// is returned. Fixed rows use the column's fixed style and fixed columns use the row's
        /// fixed style.
        /// </summary>
        internal virtual C1.Win.FlexGrid.Util.Styles.Style ComposeCustomStyle(Style sBase, int row, int col)
        {
            Style sCust = GetCellStyle(row, col);
            Style sCol = (row >= _rows.Fixed) ? _cols[col]._style : _cols[col]._styleFixed;
            Style sRow = (col >= _cols.Fixed) ? _rows[row]._style : _rows[row]._styleFixed;
            if (sRow != null) sBase = sRow.SetParent(sBase, false);
            if (sCol != null) sBase = sCol.SetParent(sBase, false);
            if (sCust != null) sBase = sCust.SetParent(sBase, false);
            bool footer = IsFooter(row);
            if (sCust == null)
            {
                if (sCol == null || footer)
                {
                    return (sRow == null) ? sBase : sRow;
                }
                else
                {
                    return sCol;
                }
            }
            return sCust;
        }

        // cell style
        internal virtual CellInfo GetCellInfo(int row, int col, bool create)
        {
            // get info from row's list
            int n = _cols[col]._dataIndex;
            // Cell info lives in the row's _cellInfo list at the column's _dataIndex rather than
            // at the visual column number.
            ArrayList aci = _rows[row]._cellInfo;
            if (aci != null && n < aci.Count && aci[n] != null)
                return (CellInfo)aci[n];

            // no info, create a new one if needed
            if (!create)
                return null;

            // create list if necessary, adding nulls as needed
            if (aci == null)
            {
                aci = new ArrayList();
                _rows[row]._cellInfo = aci;
            }
            // Pads the list with nulls up to the data index; for index 3 and an empty list four
            // nulls are added and the new info replaces the last one.
            while (aci.Count <= n)
            {
                aci.Add(null);
            }

            // add info
            CellInfo ci = new CellInfo();
            aci[n] = ci;
            return ci;
        }
        internal virtual C1.Win.FlexGrid.Util.Styles.Style GetCellStyle(int row, int col)
        {
            // Cells without stored info report a null style.
            CellInfo ci = GetCellInfo(row, col, false);
            return (ci == null) ? null : ci._style;
        }
        internal virtual void SetCellStyle(int row, int col, C1.Win.FlexGrid.Util.Styles.Style style)
        {
            // get cell info, create only if necessary
            CellInfo ci = GetCellInfo(row, col, style != null);
            // Info is created only for a non-null style, so clearing a cell that never had info
            // does nothing; StyleApplied is raised only when the style reference actually changes.
            if (ci != null && !ReferenceEquals(ci._style, style))
            {
                // handle dirty and such
                ci._style = style;
                NotifyViews(GridChangedTypeEnum.StyleApplied, row, col);
            }
        }
        #endregion

        //------------------------------------------------------------------------
        #region checkboxes

        // get/set check box state
        internal virtual CheckEnum GetCellCheck(int row, int col)
        {
            // if this cell is bound to a bool value, then set the value instead!
            if (ShowValueAsCheck(row, col))
            {
                // For cells whose check is shown from a bool value, the state comes from the data.
                // A DBNull in a bool-typed cell stays DBNull and shows as Grayed; other values are
                // coerced to the data type first, and anything not true, false or DBNull shows as
                // Unchecked.
                object o = GetData(row, col);
                var dt = GetCellDataType(row, col);
                o = dt == typeof(bool) && object.Equals(o, DBNull.Value) ? DBNull.Value : Types.Coerce(o, dt, true);
                if (object.Equals(o, true))
                    return CheckEnum.Checked;
                if (object.Equals(o, false))
                    return CheckEnum.Unchecked;
                if (object.Equals(o, DBNull.Value))
                    return CheckEnum.Grayed;
                return CheckEnum.Unchecked;
            }

            // bound to stuff other than bool, let's see what we can do
            CellInfo ci = GetCellInfo(row, col, false);
            // For other cells the state is whatever SetCellCheck stored, or None when the cell has
            // no info.
            return (ci == null) ? CheckEnum.None : ci._check;
        }
        internal virtual void SetCellCheck(int row, int col, CheckEnum check)
        {
            // if this cell is bound to a bool value, then set the value instead!
            if (ShowValueAsCheck(row, col))
            {
                // The three-state variants write the same values as the plain ones; Grayed writes
                // DBNull without coercion.
                switch (check)
                {
                    case CheckEnum.Checked:
                    case CheckEnum.TSChecked:
                        SetData(row, col, true);
                        break;
                    case CheckEnum.Unchecked:
                    case CheckEnum.TSUnchecked:
                        SetData(row, col, false);
                        break;
                    case CheckEnum.Grayed:
                    case CheckEnum.TSGrayed:
                        SetData(row, col, DBNull.Value, false, true);
                        break;
                }
                // Returns early only when the written value reads back as the requested state.
                // TSChecked writes true but reads back as Checked, so the code falls through and
                // also stores TSChecked in the cell info.
                if (GetCellCheck(row, col) == check) return;
            }

            // get cell info, create only if necessary
            CellInfo ci = GetCellInfo(row, col, check != CheckEnum.None);
            if (ci != null)
            {
                ci._check = check;
                NotifyViews(GridChangedTypeEnum.RepaintRange, row, col);
            }
        }

        // test if this cell's check value is defined by a bool value
        // there are a number of things that prevent the control from doing so
        internal bool ShowValueAsCheck(int row, int col)
        {
            // must be bound to a bool like value
            var t = GetCellDataType(row, col);
            // Only bool and nullable bool cells qualify.
            if (t != typeof(bool) && t != typeof(bool?)) return false;

            // can't use data maps
            object m = GetCellDataMap(row, col);
            // A data map on the cell turns the value-as-check behaviour off.
            if (m != null) return false;

            // formats must not have trinary data formats
            string fmt = GetCellFormat(row, col);
            // A format containing ';' gives separate true and false texts, which GetDataDisplay
            // renders, so such cells show text instead of a check.
            if (fmt.Length > 0 && fmt.IndexOf(';') > -1)
                return false;

            // node checkboxes must be simple
            if (_rows[row].IsNode)
            {
                // On node rows the cell must actually hold a bool value, not merely have a bool
                // data type.
                object o = GetData(row, col);
                if (o == null || o.GetType() != typeof(bool))
                    return false;
            }

            // OK, then the value will be bound to the bool value of the cell
            return true;
        }
        #endregion

        //------------------------------------------------------------------------
        #region images
        
        // cell images
        internal virtual Image GetCellImage(int row, int col)
        {
            // Images stored per cell follow the same lazy cell-info pattern as styles but cause a
            // RepaintRange instead of StyleApplied.
            CellInfo ci = GetCellInfo(row, col, false);
            return (ci == null) ? null : ci._image;
        }
        internal virtual void SetCellImage(int row, int col, Image img)
        {
            // get cell info, create only if necessary
            CellInfo ci = GetCellInfo(row, col, img != null);
            if (ci != null && !ReferenceEquals(ci._image, img))
            {
                // handle dirty and such
                ci._image = img;
                NotifyViews(GridChangedTypeEnum.RepaintRange, row, col);
            }
        }
        #endregion

        //------------------------------------------------------------------------
        #region user data

        // user data
        internal virtual object GetCellUserData(int row, int col)
        {
            // User data is stored lazily like the other cell info and raises no notification when
            // changed.
            CellInfo ci = GetCellInfo(row, col, false);
            return (ci == null) ? null : ci._userData;
        }
        internal virtual void SetCellUserData(int row, int col, object o)
        {
            // get cell info, create only if necessary
            CellInfo ci = GetCellInfo(row, col, o != null);
            if (ci != null)
                ci._userData = o;
        }
        #endregion

        //------------------------------------------------------------------------
        #region data layer
        internal Image ButtonImage
        {
            get { return _buttonImage; }
            set
            {
                // Compared with object.Equals; a change repaints the whole grid unless the view is
                // inside its BeforeEdit handling.
                if (!object.Equals(_buttonImage, value))
                {
                    _buttonImage = value;
                    if (!_view._inBeforeEdit)
                        NotifyViews(GridChangedTypeEnum.RepaintGrid);
                }
            }
        }
        // cells:
        internal virtual object GetData(int row, int col)
        {
            // dummy data for designed
            if (_designerActive && row >= _rows._fixed && col >= _cols._fixed)
            {
                // Designer values depend on the column type: string for string or untyped columns,
                // a double for numeric types, today's date, true for bool.
                Type t = _cols[col].DataType;
                if (t == typeof(string) || t == null)
                {
                    return "abc";
                }
                else if (Types.IsNumeric(t))
                {
                    return 123d;
                }
                else if (t == typeof(DateTime))
                {
                    return DateTime.Today;
                }
                else if (t == typeof(bool))
                {
                    return true;
                }
                // Other types return their full name after its first dot, so System.Guid gives
                // "Guid" and System.Drawing.Color gives "Drawing.Color".
                string s = t.ToString();
                int i = s.IndexOf('.');
                if (i > -1)
                {
                    s = s.Substring(i + 1);
                }
                return s;
            }

            // get bound data regardless of where it's located
            if (IsDataBound() && col >= _cols.Fixed && _rows[row].DataIndex > -1)
                return _dataSource.GetData(row, col);

            // get cell data from our local page
            if (!IsBadCol(col))
            {
                // Local rows keep values in _cellData at the column's _dataIndex; a row without
                // storage, or with a list too short for that index, yields null.
                int n = _cols[col]._dataIndex;
                ArrayList l = _rows[row]._cellData;
                if (l != null && n < l.Count)
                    return l[n];
            }

            // no data
            return null;
        }
        internal virtual object GetData(int row, int col, bool getCheck)
        {
            // get item from row page
            object o = GetData(row, col);
            // When the cell has no value, its check state stands in as true or false; Grayed and
            // None leave the result null. ApplyFilters reads cells this way.
            if (o == null && getCheck)
            {
                CheckEnum check = GetCellCheck(row, col);
                if (check == CheckEnum.Checked || check == CheckEnum.TSChecked)
                    o = true;
                else if (check == CheckEnum.Unchecked || check == CheckEnum.TSUnchecked)
                    o = false;
            }

            // done
            return o;
        }
        internal virtual bool SetData(int row, int col, object data, bool coerce, bool throwInvalidCastException = true)
        {
            // Returns false without storing anything when the collections are missing or the row
            // or column is out of range.
            if (_rows == null || _cols == null)
                return false;

            // check out of range
            int rows = _rows.Count;
            if (row < 0 || row >= rows)
                return false;
            int cols = _cols.Count;
            if (col < 0 || col >= cols)
                return false;

            // indexed/lookup columns are read-only
            bool fixedRC = IsCellFixed(row, col);

            // get/set data from a node row is treated as a local operation
            Row r = _rows[row];

            // Bound writes cover scrollable cells of ordinary rows; fixed cells, node rows and
            // footer rows keep their values in local storage even in a bound grid.
            if (IsDataBound() && !fixedRC && !r.IsNode && !r.IsFooter)
            {
                // passing nulls to ado.net crashes the grid
                var currentData = GetData(row, col);

                // Writing the value already present succeeds without touching the data source or
                // raising an event.
                if (data == currentData || (data != null && data.Equals(currentData)))
                    return true;

                // A rejection by the data source is reported as false.
                if (!_dataSource.SetData(row, col, data))
                    return false;
                if (!IsBadRow(row) && !Equals(data, currentData))
                {
                    // The new value is coerced to the previous value's type before comparing, so
                    // CellChanged fires only when the stored value really differs; with a null or
                    // DBNull previous value no coercion happens.
                    if (currentData != null && !(currentData is DBNull))
                        data = Types.Coerce(data, currentData.GetType(), true);
                    if (!Equals(data, currentData))
                        NotifyViews(GridChangedTypeEnum.CellChanged, row, col);
                }
                return true;
            }

            // data comes from local page
            var column = _cols[col];

            // coerce data
            if (coerce)
            {
                // The target type comes from the cell's display style; untyped or object columns
                // skip coercion.
                Type type = GetCellDataType(row, col);
                if (type != null && type != typeof(object))
                {
                    // check for null string values
                    if (data == null || data.ToString().Length == 0)
                    {
                        // Empty input becomes an empty string for string columns that disallow
                        // null, stays unchanged for string columns allowing null, becomes null for
                        // nullable or reference types, and otherwise becomes the type's default
                        // instance, such as 0 for int or false for bool.
                        if (type == typeof(string))
                        {
                            if (!column.AllowNull)
                                data = string.Empty;
                        }
                        else if (column.AllowNull || !column.IsValueType())
                        {
                            // if we have data type information, set up to null
                            data = null;
                        }
                        else
                        {
                            // value type: use 0 or equivalent
                            data = Activator.CreateInstance(type);
                        }
                    }
                    else
                    {
                        // A null coercion result means the value could not be converted; nothing
                        // is stored and false is returned, unless the coercion threw first.
                        data = Types.Coerce(data, type, throwInvalidCastException);
                        if (data == null)
                        {
                            // blank editor
                            return false;
                        }
                    }
                }
            }

            // not data bound, get data from row page
            int di = column._dataIndex;
            // Local storage is created lazily: a null value on a row without storage needs
            // nothing.
            var aco = r._cellData;

            // no previous data?
            if (aco == null && data == null)
                return true;

            // create storage if needed
            if (aco == null)
            {
                aco = new ArrayList(_cols.Count);
                r._cellData = aco;
            }
            // Capacity is raised to the column count, then the list is padded with nulls until the
            // data index exists.
            if (aco.Capacity < _cols.Count)
            {
                aco.Capacity = _cols.Count;
            }
            while (aco.Count <= di)
            {
                aco.Add(null);
            }

            // check for same value
            if (data == null && aco[di] == null)
                return true;
            if (data != null && aco[di] != null && data.Equals(aco[di]))
                return true;

            // change value
            aco[di] = data;
            NotifyViews(GridChangedTypeEnum.CellChanged, row, col);
            return true;
        }
        internal virtual bool SetData(int row, int col, object data)
        {
            // Default write: coerce to the cell's data type and let cast failures throw.
            return SetData(row, col, data, true, true);
        }
        /// <summary>
        /// Picks the cell's image in order: explicit cell image, then the value itself for
        /// Image-typed cells, then the image map. When an image should appear alone, text is
        /// returned empty so nothing else is drawn.
        /// </summary>
        internal virtual string GetDataDisplay(int row, int col, out Image img, out CheckEnum chk)
        {
            chk = GetCellCheck(row, col);
            img = GetCellImage(row, col);
            // if the cell is of type Image the data displayed is taken from the cell itself
            if (img == null && typeof(Image).IsAssignableFrom(GetCellDataType(row, col)))
            {
                img = GetData(row, col) as Image;
                if (img != null) return string.Empty;
            }
            // if there is no image for this cell, try getting one from the image map
            // if there is an image from the image map to display, and only the image should be shown
            // we must return the empty string to avoid displaying any text
            if (img == null)
            {
                img = GetCellImageFromMap(row, col);
                if (img != null && !GetCellImageWithText(row, col)) return string.Empty;
            }
            return GetDataDisplay(row, col);
        }

        internal virtual string GetDataDisplay(int row, int col)
        {
            // Null values display as an empty string.
            object o = GetData(row, col);
            if (o == null)
                return string.Empty;

            if (o != null)
            {
                // check to see if the cell has a data map
                var m = GetCellDataMap(row, col);
                if (m != null)
                {
                    // Take care of multi-columns map
                    var multiMap = m as IC1MultiColumnDictionary;
                    // A multi-column map supplies the final display text directly, so no format is
                    // applied; a plain map replaces the value with its mapped entry, and any
                    // exception from the lookup leaves the value as it was.
                    if (multiMap != null)
                    {
                        return multiMap.GetDisplayValue(o);
                    }
                    // Take care of 1-column map:
                    try
                    {
                        var dataMapped = m[o];
                        if (dataMapped != null) o = dataMapped;
                    }
                    catch
                    {
                    }
                }
            }

            // Strings are shown as they are and DBNull shows as empty, before any format is
            // consulted.
            if (o is string)
                return (string)o;
            if (o == DBNull.Value || o == null)
                return string.Empty;
            string s = GetCellFormat(row, col);
            if (s == null || s.Length == 0)
            {
                // Without a format the type's converter is used, replaced by the bound property's
                // converter when the data source has a property named like the column. The bound
                // row object serves as context only if it implements ITypeDescriptorContext;
                // NotSupportedException falls back to ToString.
                TypeConverter c = TypeDescriptor.GetConverter(o.GetType());
                if (_dataSource != null && _dataSource._props != null)
                {
                    PropertyDescriptor pd = _dataSource._props[_cols[col].Name];
                    if (pd != null)
                        c = pd.Converter;
                }

                if (c != null && c.CanConvertTo(typeof(string)))
                {
                    try
                    {
                        ITypeDescriptorContext context = null;
                        if (_dataSource != null && (_dataSource.GetDataSource() != null))
                            context = _dataSource.GetDataObject(row) as ITypeDescriptorContext;

                        return c.ConvertToString(context, System.Globalization.CultureInfo.CurrentCulture, o);
                    }
                    catch (NotSupportedException) { }
                }
                return o.ToString();
            }
            try
            {
                // A bool with a format such as "Yes;No" takes the first part for true and the
                // second for false.
                if (o is bool && s.IndexOf(';') > -1)
                {
                    string[] fmts = s.Split(';');
                    return fmts[(bool)o ? 0 : 1];
                }
                else if (_cols[col].DataType == typeof(DateTime) && !(o is DateTime))
                {
                    return o.ToString();
                }
                else if (o is IFormattable)
                {
                    // IFormattable values use the format with the current culture; any exception
                    // from formatting falls back to ToString below.
                    return ((IFormattable)o).ToString(s, System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            catch
            {
            }
            return o.ToString();
        }
        internal Type GetCellDataType(int row, int col)
        {
            // A DataType of object is reported as null so callers treat the cell as untyped.
            var t = (Type)GetStyleDisplay(row, col).GetAttribute("DataType");
            return t == typeof(object) ? null : t;
        }
        internal string GetCellFormat(int row, int col)
        {
            return GetStyleDisplay(row, col).GetAttribute("Format") as string;
        }
        internal string GetCellComboList(int row, int col)
        {
            string s = GetStyleDisplay(row, col).GetAttribute("ComboList") as string;
            // The cell's combo list wins when non-empty; otherwise the grid-wide _comboList is
            // used.
            return (s != null && s.Length > 0) ? s : _comboList;
        }
        internal string GetCellEditMask(int row, int col)
        {
            string s = GetStyleDisplay(row, col).GetAttribute("EditMask") as string;
            return (s != null && s.Length > 0) ? s : _editMask;
        }
        internal IDictionary GetCellDataMap(int row, int col)
        {
            return GetStyleDisplay(row, col).GetAttribute("DataMap") as IDictionary;
        }
        internal IDictionary GetCellImageMap(int row, int col)
        {
            return GetStyleDisplay(row, col).GetAttribute("ImageMap") as IDictionary;
        }
        /// <summary>
        /// Looks up the image under the cell value; null, DBNull or missing values fall back to the
        /// entry stored under the empty-string key.
        /// </summary>
        internal Image GetCellImageFromMap(int row, int col)
        {
            var map = GetCellImageMap(row, col);
            if (map == null) return null;
            var value = GetData(row, col);
            if (value != null && value != DBNull.Value && map.Contains(value))
                return (Image)map[value];
            return (Image)map[string.Empty];
        }
        internal bool GetCellImageWithText(int row, int col)
        {
            // Text is shown with the image for every Display value except ImageOnly.
            return (DisplayEnum)GetStyleDisplay(row, col).GetAttribute("Display") != DisplayEnum.ImageOnly;
        }
        internal Control GetCellEditor(int row, int col)
        {
            return GetStyleDisplay(row, col).GetAttribute("Editor") as Control;
        }


        // ** commands
        internal void ClearCell(int row, int col, ClearFlags clear)
        {
            // Out-of-range cells are ignored. Content clears the value (only when not bound), the
            // image and the check; UserData and Style clear those parts separately.
            if (!IsBadRowCol(row, col))
            {
                if ((clear & ClearFlags.Content) != 0)
                {
                    if (!IsDataBound() && GetData(row, col) != null)
                        SetData(row, col, null, false, true);
                    SetCellImage(row, col, null);
                    SetCellCheck(row, col, CheckEnum.None);
                }
                if ((clear & ClearFlags.UserData) != 0)
                    SetCellUserData(row, col, null);
                if ((clear & ClearFlags.Style) != 0)
                    SetCellStyle(row, col, null);
            }
        }
        /// <summary>
        /// Clears rows, columns and cells inside a batched update so the work raises GridChanged
        /// when UpdateCount drops back to zero, plus the explicit notification at the end. Sort
        /// indicators are reset first and unused styles are purged after a style clear.
        /// </summary>
        internal void Clear(ClearFlags flags, CellRange rg)
        {
            // nothing to do?
            if (flags == ClearFlags.None)
                return;

            try
            {
                // to avoid calling EnsureStyles() multiple times
                UpdateCount++;

                // delete sortIndicators
                ShowSortAt(new List<SortFlags> { SortFlags.None }, new List<int>() { -1 });

                // validate region
                rg.Normalize();

                // clear individual and global rows
                var rowFlags = flags & ~ClearFlags.Content;
                // Row and column objects are cleared with the Content bit removed; Content on
                // columns instead resets their filtering and sort settings.
                if (rowFlags != ClearFlags.None)
                {
                    if (rg.r1 < _rows.Count)
                    {
                        for (int r = rg.r1; r <= rg.r2; r++)
                        {
                            _rows[r].Clear(rowFlags);
                        }
                    }

                    // clear individual and global columns
                    if (rg.c1 < _cols.Count)
                    {
                        for (int c = rg.c1; c <= rg.c2; c++)
                        {
                            if ((flags & ClearFlags.Content) != 0)
                            {
                                _cols[c].AllowFiltering = AllowFiltering.Default;
                                _cols[c].Sort = SortFlags.None;
                            }
                            _cols[c].Clear(rowFlags);
                        }
                    }
                }

                // clear cells
                if (rg.r1 < _rows.Count && rg.c1 < _cols.Count)
                {
                    for (int r = rg.r1; r <= rg.r2; r++)
                    {
                        for (int c = rg.c1; c <= rg.c2; c++)
                        {
                            ClearCell(r, c, flags);
                        }
                    }
                }

                // clear unused styles
                if ((flags & ClearFlags.Style) != 0)
                    _styles.ClearUnused();
            }
            finally
            {
                UpdateCount--;
            }

            // notify of change
            NotifyViews(GridChangedTypeEnum.GridChanged);
        }

        // separator to be used when copying or pasting from/to the grid
        internal char GetClipSeparator(bool row, bool sysSep)
        {
            // The custom separators string holds the column separator at index 0 and the row
            // separator at index 1, a tab and a carriage return by default; sysSep uses those same
            // two characters regardless of _clipSeparators.
            return !sysSep ? _clipSeparators[row ? 1 : 0]
                : row ? '\r' : '\t';
        }

        // selection to clip
        internal string GetClipSelRows(ClipboardCopyModeEnum clipboardCopyMode, bool sysSep)
        {
            // Copies every row flagged Selected, across all scrollable columns. Fixed rows are
            // included when flagged Selected, and header rows are added first when the mode asks
            // for column headers.
            if (clipboardCopyMode == ClipboardCopyModeEnum.Disabled)
            {
                return string.Empty;
            }

            // Under sysSep rows are joined with CR LF; otherwise the single custom row separator
            // is used.
            string rowSep = sysSep ? "\r\n" : GetClipSeparator(true, sysSep).ToString(System.Globalization.CultureInfo.CurrentCulture);
            var colSep = GetClipSeparator(false, sysSep);
            var sb = new StringBuilder();

            if (clipboardCopyMode == ClipboardCopyModeEnum.DataAndAllHeaders || clipboardCopyMode == ClipboardCopyModeEnum.DataAndColumnHeaders)
            {
                // add headers                
                for (int r = 0; r < _rows.Fixed; r++)
                {
                    if (sb.Length > 0)
                        sb.Append(rowSep);

                    AppendRowClipRange(sb, r, _cols.Fixed, _cols.Count - 1, clipboardCopyMode, colSep);
                }
            }

            for (int r = 0; r < _rows.Count; r++)
            {
                if (_rows[r].Selected)
                {
                    if (sb.Length > 0)
                        sb.Append(rowSep);

                    AppendRowClipRange(sb, r, _cols.Fixed, _cols.Count - 1, clipboardCopyMode, colSep);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Copies a cell range, with column headers for the range's columns when the mode asks for
        /// them; an invalid range or disabled copying yields an empty string.
        /// </summary>
        internal string GetClipRange(CellRange rg, ClipboardCopyModeEnum clipboardCopyMode, bool sysSep, bool allColumns = true)
        {
            if (!rg.IsValid || clipboardCopyMode == ClipboardCopyModeEnum.Disabled)
            {
                return string.Empty;
            }

            string rowSep = sysSep ? "\r\n" : GetClipSeparator(true, sysSep).ToString(System.Globalization.CultureInfo.CurrentCulture);
            var colSep = GetClipSeparator(false, sysSep);
            var sb = new StringBuilder();

            if (clipboardCopyMode == ClipboardCopyModeEnum.DataAndAllHeaders || clipboardCopyMode == ClipboardCopyModeEnum.DataAndColumnHeaders)
            {
                // add headers                
                for (int r = 0; r < _rows.Fixed; r++)
                {
                    if (sb.Length > 0)
                        sb.Append(rowSep);

                    AppendRowClipRange(sb, r, rg.LeftCol, rg.RightCol, clipboardCopyMode, colSep, allColumns);
                }
            }

            rg.Normalize();
            for (int r = rg.r1; r <= rg.r2; r++)
            {
                // Rows hidden in the view are left out of the copied text.
                if (_view.Rows[r].Visible)
                {
                    if (sb.Length > 0 || r > rg.r1)
                        sb.Append(rowSep);

                    AppendRowClipRange(sb, r, rg.LeftCol, rg.RightCol, clipboardCopyMode, colSep, allColumns);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes one row: row headers from the fixed columns first when the mode includes them,
        /// then the requested columns. Hidden columns are written only when allColumns is true; the
        /// non-short-circuit | evaluates both sides, with the same result as ||.
        /// </summary>
        private void AppendRowClipRange(StringBuilder sb, int row, int col1, int col2, ClipboardCopyModeEnum clipboardCopyMode, char colSep, bool allColumns = true)
        {
            // add headers 
            if (clipboardCopyMode == ClipboardCopyModeEnum.DataAndAllHeaders || clipboardCopyMode == ClipboardCopyModeEnum.DataAndRowHeaders)
            {
                for (int c = 0; c < _cols.Fixed; c++)
                {
                    if (_cols[c].IsVisible | allColumns)
                    {
                        if (c > 0)
                            sb.Append(colSep);
                        
                        sb.Append(GetDataClip(row, c));
                    }
                }
                if (_cols.Fixed > 0)
                    sb.Append(colSep);
            }

            // add selected columns
            for (int c = col1; c <= col2; c++)
            {
                if (_cols[c].IsVisible | allColumns)
                {
                    if (c > col1)
                        sb.Append(colSep);

                    sb.Append(GetDataClip(row, c));
                }
            }
        }

        /// <summary>
        /// Replaces line breaks and tabs inside a cell's text with a space so one cell cannot add
        /// rows or columns when pasted; CR LF is replaced first as a unit, so "a\r\nb" becomes "a
        /// b" with one space.
        /// </summary>
        private string GetDataClip(int row, int col)
        {
            String value = GetDataDisplay(row, col);
            string[] notValidCharacters = new string[] { "\r\n", "\r", "\n", "\t" };
            foreach (var item in notValidCharacters)
            {
                if (value.IndexOf(item) > -1)
                {
                    value = value.Replace(item, " ");
                }
            }
            return value;
        }

        // paste operation:
        internal Size SetClipRange(C1FlexGridBase view, CellRange rg, string s, bool sysSep, bool force, bool skipLastEmptyRow, bool throwInvalidCastException = true)
        {
            // validate insertion range
            rg.Normalize();

            // get separators
            char rowSep = GetClipSeparator(true, sysSep);
            // Splits the text into rows, keeping only as many as fit between r1 and r2; the target
            // Row objects are captured first and their Index is read when each row is written.
            char colSep = GetClipSeparator(false, sysSep);

            // parse string, break into rows and columns
            Size size = new Size(0, 0);
            string[] rows = s.Split(rowSep);
            var rowsAsRowCol = new List<RowCol>();
            for (int i = 0; i < rows.Length && rg.r1 + i <= rg.r2; i++)
            {
                rowsAsRowCol.Add((RowCol)_rows[rg.r1 + i]);
            }
            for (int r = 0; r < rows.Length && rg.r1 + r <= rg.r2; r++)
            {
                // get row
                int row = rowsAsRowCol[r].Index;

                // get text and skip blank lines at the end
                string rs = rows[r];
                // Splitting CR LF text on the carriage return leaves a leading line feed on each
                // following line; "1\t2\r\n3\t4" gives "1\t2" and "\n3\t4", and the second becomes
                // "3\t4".
                if (rowSep == '\r' && rs.Length > 0 && rs[0] == '\n')
                    rs = rs.Substring(1);

                // when updating from the clipboard, often the last row is empty because
                // text coming from other systems ends with an empty row delimiter
                if (skipLastEmptyRow && sysSep && rs.Length == 0 && r == rows.Length - 1 && s.IndexOf(rowSep) > -1)
                    break;
                // Height counts processed text rows; a trailing empty line from system clipboard
                // text is dropped and not counted.
                size.Height++;

                // get columns
                string[] cols = rs.Split(colSep);
                // Columns past c2 are ignored, and an empty field is written as null.
                for (int c = 0; c < cols.Length && rg.c1 + c <= rg.c2; c++)
                {
                    // get cell value
                    string cell = cols[c].Length == 0 ? null : cols[c];

                    // set cell if allowed
                    if (force || view == null)
                    {
                        // With force or without a view, values go straight to SetData with no edit
                        // events and no editor check.
                        SetData(row, rg.c1 + c, cell);
                    }
                    else if (view.CellHasEditor(row, rg.c1 + c))
                    {
                        // edit the cell if we can:

                        // ask edit events to see whether edit should be cancelled
                        var rce = new RowColEventArgs(row, rg.c1 + c);
                        // Otherwise the normal edit events run, and a cancelled or failed start
                        // skips the cell.
                        view.OnBeforeEdit(rce);
                        if (!rce.Cancel && view.OnStartAndValidateEdit(rce))
                        {
                            // if new row, add it first (same as BeginEdit above)
                            bool isAddNew = false;
                            // Pasting into the new-row placeholder first turns it into a real row
                            // through the add-new handler.
                            if (view.Rows[rce.Row].IsNew)
                            {
                                isAddNew = true;
                                view.AddNewHandler.SetDataEdit(rce.Row, rce.Col);
                                view.AddNewHandler.TryAddNew();
                            }

                            // if this cell is mapped, convert display value to real value
                            bool changed = false;
                            IDictionary dataMap = GetCellDataMap(rce.Row, rce.Col);
                            // With a data map the pasted text is matched against each entry's
                            // display value or key text, and the matching key is stored; unmatched
                            // empty text is written as null, and other unmatched text leaves the
                            // cell unchanged.
                            if (dataMap != null)
                            {
                                var multiMap = dataMap as IC1MultiColumnDictionary;
                                foreach (object key in dataMap.Keys)
                                {
                                    object val = multiMap != null
                                        ? multiMap.GetDisplayValue(key)
                                        : dataMap[key];
                                    if (object.Equals(cell, val) || object.Equals(cell, key.ToString()))
                                    {
                                        changed = SetData(rce.Row, rce.Col, key, true, true);
                                        break;
                                    }
                                }
                                if (!changed && string.IsNullOrEmpty(cell))
                                    changed = SetData(rce.Row, rce.Col, cell, true, true);
                            }

                            // otherwise set raw data
                            if (dataMap == null)
                                changed = SetData(rce.Row, rce.Col, cell, true, throwInvalidCastException);

                            // in addNew mode, we need to SetData again
                            // to generate CellChanged event and ultimate row addition.
                            if (changed && isAddNew)
                                view.AddNewHandler.SetDataEdit(rce.Row, rce.Col);

                            // end edit operation (showing new data)
                            view.OnAfterEdit(rce);
                        }
                    }

                    // update size
                    if (c + 1 > size.Width)
                        size.Width = c + 1;
                }
            }

            // return
            return size;
        }
        #endregion

        //------------------------------------------------------------------------
        #region filtering

        // filtering
        internal void ApplyFilters(bool filterOn, bool ignoreDiacritics)
        {
            // Decides each scrollable row's filter visibility. Only ordinary rows are tested; new,
            // node and footer rows stay visible, and with filterOn false every row is treated as
            // passing. Cell values are read with check states, translated through the column's
            // data map and optionally stripped of diacritics before each active filter is applied;
            // the first failing filter hides the row.
            bool dirty = false;
            for (var ri = _rows.Fixed; ri < _rows.Count; ri++)
            {
                Row row = _rows[ri];
                bool visible = true;
                if (filterOn && !row.IsNew && !row.IsNode && !row.IsFooter)
                {
                    for (int ci = 0; ci < _cols.Count; ci++)
                    {
                        var filter = _cols[ci].ActiveFilter;
                        if (filter != null)
                        {
                            object value = GetData(ri, ci, true);
                            var map = _cols[ci].DataMap;
                            if (map != null && value != null)
                                value = map[value];
                            if (ignoreDiacritics && value is string)
                                value = NormalizeDiacritics((string)value);
                            if (!filter.Apply(value))
                            {
                                visible = false;
                                break;
                            }
                        }
                    }
                }
                // A row hidden by search keeps its visibility; InvisibleByFilter is still updated
                // so search and filter each know why a row is hidden.
                if (row.Visible != visible && !row.InvisibleBySearch)
                {
                    dirty = true;
                    row.SetFlags(RowColFlags.Invisible, !visible);
                }
                row.InvisibleByFilter = !visible;
            }
            if (dirty)
            {
                _rows.SetDirty();
                NotifyViews(GridChangedTypeEnum.GridChanged);
            }
        }

        /// <summary>
        /// Decomposes the text, drops non-spacing marks and recomposes it, so "é" becomes "e" plus
        /// a combining accent and ends up as "e".
        /// </summary>
        private static string NormalizeDiacritics(string text)
        {
            text = text.Normalize(System.Text.NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(text[i]) != System.Globalization.UnicodeCategory.NonSpacingMark)
                    sb.Append(text[i]);
            }
            return sb.ToString().Normalize(System.Text.NormalizationForm.FormC);
        }

        /// <summary>
        /// Returns null for an empty search and resets any search hiding. Without filtering the
        /// criterion is still returned for highlighting and rows are un-hidden. With filtering, a
        /// row stays visible only if each column-qualified term appears in its column and no
        /// excluded one does; no None term appears in any searched cell; every All term appears in
        /// some cell; and, when Any terms exist, at least one appears.
        /// </summary>
        internal SearchCriterion ApplySearch(string search, bool highlight, bool filter, bool searchOnlyVisibleColumns, bool searchOnlyVisibleRows)
        {
            bool dirty = false;

            // search criteria
            SearchCriterion crit = null;
            if (!string.IsNullOrEmpty(search))
            {
                // convert to array, get rid of tabs and double quotes
                crit = new SearchCriterion(search, highlight, filter, searchOnlyVisibleColumns);

                // filter rows according to criterion
                if (crit.Filter)
                {
                    List<KeyValuePair<int, string>> allCols = new List<KeyValuePair<int, string>>();
                    List<KeyValuePair<int, string>> noneCols = new List<KeyValuePair<int, string>>();

                    // create a list of indices of columns of the "colName=someValue | -colName=SomeValue" type strings
                    for (int i = 0; i < crit.AllCol.Count; i++)
                    {
                        // Column-qualified terms naming an unknown column are dropped silently.
                        int columnIndex = _cols.GetIndexOfColumn(crit.AllCol[i].Key, false, 0, false);
                        if (columnIndex != -1)
                        {
                            allCols.Add(new KeyValuePair<int, string>(columnIndex, crit.AllCol[i].Value));
                        }
                    }

                    for (int i = 0; i < crit.NoneCol.Count; i++)
                    {
                        int columnIndex = _cols.GetIndexOfColumn(crit.NoneCol[i].Key, false, 0, false);
                        if (columnIndex != -1)
                        {
                            noneCols.Add(new KeyValuePair<int, string>(columnIndex, crit.NoneCol[i].Value));
                        }
                    }

                    for (int ri = _rows.Fixed; ri < _rows.Count; ri++)
                    {
                        Row row = _rows[ri];
                        // With searchOnlyVisibleRows, rows hidden for other reasons are skipped,
                        // while rows hidden only by an earlier search are tested again.
                        if (searchOnlyVisibleRows && !row.Visible && !row.InvisibleBySearch)
                            continue;
                        bool visible = true;

                        for (int i = 0; i < allCols.Count; i++)
                        {
                            if (GetDataDisplay(ri, allCols[i].Key).IndexOf(allCols[i].Value, StringComparison.InvariantCultureIgnoreCase) == -1)
                            {
                                visible = false;
                                break;
                            }
                        }

                        if (visible)
                        {
                            for (int i = 0; i < noneCols.Count; i++)
                            {
                                if (GetDataDisplay(ri, noneCols[i].Key).IndexOf(noneCols[i].Value, StringComparison.InvariantCultureIgnoreCase) != -1)
                                {
                                    visible = false;
                                    break;
                                }
                            }
                        }

                        // The All terms are copied per row and crossed off as cells match; with
                        // All = {"red", "car"}, cells "red" and "car" in different columns empty
                        // the copy and the row stays.
                        List<string> all = new List<string>(crit.All);
                        bool isAcc = crit.Any.Count == 0;

                        if (visible)
                        {
                            int lastCol = _cols.Count - 1;

                            // The final checks must run on the last searched column, so with
                            // visible-only searching lastCol moves back to the last visible
                            // column.
                            if (crit.SearchOnlyVisibleColumns)
                            {
                                while (!_cols[lastCol].Visible && lastCol > 0) lastCol--;
                            }

                            for (int ci = _cols.Fixed; ci < _cols.Count; ci++)
                            {
                                // if searching only in visible cells, skip invisible ones
                                if (crit.SearchOnlyVisibleColumns && !_cols[ci].Visible)
                                    continue;

                                var text = GetDataDisplay(ri, ci);

                                for (int i = 0; i < crit.None.Count; i++)
                                {
                                    if (text.IndexOf(crit.None[i], StringComparison.InvariantCultureIgnoreCase) != -1)
                                    {
                                        visible = false;
                                        break;
                                    }
                                }
                                if (!visible)
                                    break;

                                for (int i = 0; i < all.Count;)
                                {
                                    if (text.IndexOf(all[i], StringComparison.InvariantCultureIgnoreCase) != -1)
                                        all.RemoveAt(i);
                                    else
                                        i++;
                                }
                                if (ci == lastCol)
                                {
                                    if (all.Count != 0)
                                    {
                                        visible = false;
                                    }
                                }
                                if (!visible)
                                    break;

                                if (!isAcc)
                                {
                                    for (int i = 0; i < crit.Any.Count; i++)
                                    {
                                        if (text.IndexOf(crit.Any[i], StringComparison.InvariantCultureIgnoreCase) != -1)
                                        {
                                            isAcc = true;
                                            break;
                                        }
                                    }
                                }
                                if (ci == lastCol)
                                {
                                    if (!isAcc)
                                    {
                                        visible = false;
                                    }
                                }
                            }
                        }
                        // Visibility changes only for rows not already hidden by a filter;
                        // InvisibleBySearch is always updated.
                        if (row.Visible != visible && !row.InvisibleByFilter)
                        {
                            dirty = true;
                            row.SetFlags(RowColFlags.Invisible, !visible);
                        }
                        row.InvisibleBySearch = !visible;
                    }
                }

                else
                {
                    dirty = ResetSearchedRows(searchOnlyVisibleRows);
                }
            }
            else
            {
                dirty = ResetSearchedRows(searchOnlyVisibleRows);
            }

            if (dirty)
            {
                _rows.SetDirty();
                NotifyViews(GridChangedTypeEnum.GridChanged);
            }

            return crit;
        }

        /// <summary>
        /// Clears search hiding and returns whether any row's visibility changed. With
        /// searchOnlyVisibleRows only rows flagged as hidden by search are shown again; otherwise
        /// every hidden row not hidden by a filter is shown again. Rows hidden by a filter stay
        /// hidden either way.
        /// </summary>
        private bool ResetSearchedRows(bool searchOnlyVisibleRows)
        {
            bool dirty = false;

            // reset searching effect
            for (var ri = _rows.Fixed; ri < _rows.Count; ri++)
            {
                Row row = _rows[ri];
                if (!row.Visible)
                {
                    if (searchOnlyVisibleRows)
                    {
                        if (row.InvisibleBySearch && !row.InvisibleByFilter)
                        {
                            dirty = true;
                            row.SetFlags(RowColFlags.Invisible, false);
                        }
                    }
                    else
                    {
                        if (!row.InvisibleByFilter)
                        {
                            dirty = true;
                            row.SetFlags(RowColFlags.Invisible, false);
                        }
                    }
                }
                row.InvisibleBySearch = false;
            }
            return dirty;
        }
        #endregion

        //------------------------------------------------------------------------
        #region data binding

        internal void SetDataBinding(C1FlexGridBase view, object dataSource, string dataMember)
        {
            if (_dataSource != null)
                _dataSource.SetDataBinding(view, dataSource, dataMember);
        }
        internal object GetDataSource()
        {
            return (_dataSource == null) ? null : _dataSource.GetDataSource();
        }
        internal void SetDataSource(C1FlexGridBase view, object newVal)
        {
            if (_dataSource != null)
                _dataSource.SetDataSource(view, newVal);
        }
        internal string GetDataMember()
        {
            return (_dataSource == null) ? string.Empty : _dataSource.GetDataMember().BindingMember;
        }
        internal void SetDataMember(C1FlexGridBase view, string newVal)
        {
            if (_dataSource != null)
                _dataSource.SetDataMember(view, newVal);
        }
        internal void RefreshData(C1FlexGridBase view, bool force)
        {
            if (_dataSource != null)
                _dataSource.RefreshData(view, force);
        }
        internal bool IsDataBound()
        {
            // A grid counts as bound only when its data source has a currency manager.
            return _dataSource != null && _dataSource._currencyManager != null;
        }
        internal void AssertNotBound()
        {
            // Bound grids reject the calling operation through the data source's exception, except
            // while the designer is active.
            if (!_designerActive && IsDataBound())
                _dataSource.ThrowInvalidAction();
        }
        #endregion

        //------------------------------------------------------------------------
        // aggregate functions (used by subtotals)
        #region aggregates

        internal SubtotalPositionEnum SubtotalPosition
        {
            get { return _subtotPos; }
            set
            {
                // Existing subtotal and footer rows are removed before the new position takes
                // effect.
                if (_subtotPos != value)
                {
                    Subtotal(AggregateEnum.Clear, 0, 0, 0, 0, null);
                    _subtotPos = value;
                }
            }
        }

        // calculate aggregate value on a range
        internal decimal Aggregate(AggregateEnum function, CellRange rg, AggregateFlags flags)
        {
            // validate range
            int r1 = rg.TopRow;
            // Negative columns give 0. Negative rows widen the range to all scrollable rows but
            // count only rows flagged Selected.
            int r2 = rg.BottomRow;
            int c1 = rg.LeftCol;
            int c2 = rg.RightCol;
            if (c1 < 0 || c2 < 0)
                return 0;

            // use a struct to avoid loads of allocations
            GridTally tally = new GridTally();
            var selOnly = false;
            if (r1 < 0 || r2 < 0)
            {
                r1 = _rows.Fixed;
                r2 = _rows.Count - 1;
                selOnly = true;
            }

            // aggregate on range
            var aggregateDates = (flags & AggregateFlags.AggregateDates) != 0;
            var aggregateBooleans = (flags & AggregateFlags.AggregateBooleans) != 0;
            var excludeNodes = (flags & AggregateFlags.ExcludeNodes) != 0;
            var excludeHiddenRows = (flags & AggregateFlags.ExcludeHiddenRows) != 0;
            var excludeHiddenCells = (flags & AggregateFlags.ExcludeHiddenCells) != 0;
            var excludeCollapsedCells = (flags & AggregateFlags.ExcludeCollapsedCells) != 0;

            // Rows pass when they are selected if required, are not node, footer or detail rows
            // when nodes are excluded, are visible when hidden rows or hidden cells are excluded,
            // and are not collapsed when collapsed cells are excluded. Cells in hidden columns are
            // skipped only under ExcludeHiddenCells.
            for (int r = r1; r <= r2; r++)
            {
                Row row = _rows[r];
                if (!selOnly || row.Selected)
                {
                    if (!excludeNodes || (!row.IsNode && !row.IsFooter && !(row is DetailRow)))
                    {
                        if (!(excludeHiddenCells | excludeHiddenRows) || row.Visible)
                        {
                            if (!excludeCollapsedCells || !row.IsCollapsed)
                            {
                                for (int c = c1; c <= c2; c++)
                                {
                                    if (!excludeHiddenCells || _cols[c].Visible)
                                    {
                                        object o = GetData(r, c);

                                        // handle date & times
                                        if (aggregateDates)
                                        {
                                            // Date mode tallies DateTime and TimeSpan values as
                                            // tick counts and ignores other values; bool mode
                                            // tallies true as 1 and false as 0; otherwise the raw
                                            // value goes to the tally.
                                            if (o is DateTime)
                                                tally.Tally(function, (double)((DateTime)o).Ticks);
                                            else if (o is TimeSpan)
                                                tally.Tally(function, (double)((TimeSpan)o).Ticks);
                                        }
                                        else if (aggregateBooleans)
                                        {
                                            if (o is bool)
                                                tally.Tally(function, (bool)o ? 1 : 0);
                                        }
                                        else
                                        {
                                            tally.Tally(function, o);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // return calculated aggregate
            return tally.Value(function);
        }

        // ** commands:
        // add or removes subtotals
        internal void Subtotal(AggregateEnum function, int level, int groupFrom, int groupTo, int totalOn, string caption, AggregateFlags options = AggregateFlags.None)
        {
            // Groups consecutive data rows whose group columns match and inserts a subtotal row
            // for each group, inside a batched update. AggregateEnum.Clear instead removes every
            // node and footer row, stepping the index back after each removal so the shifted row
            // is checked too.
            try
            {
                UpdateCount++;

                // remove subtotals event if row count == 0
                if (function == AggregateEnum.Clear)
                {
                    for (int i = _rows.Fixed; i < _rows.Count; i++)
                    {
                        if (_rows[i].IsNode || _rows[i].IsFooter)
                        {
                            _rows.RemoveInternal(i, false);
                            i--;
                        }
                    }
                    UpdateCount--;
                    return;
                }

                // parameter validation
                if (IsBadCol(groupFrom) || IsBadCol(groupTo) || groupFrom > groupTo)
                {
                    // A group range of -1 to -1 is allowed and means no group columns; any other
                    // bad or reversed range throws.
                    if (!(groupFrom == -1 && groupTo == -1))
                        throw new ArgumentException(RuntimeStrings.Errors.InvalidParamInSubtotalCall, "groupFrom, groupTo");
                }
                if (function != AggregateEnum.None && IsBadCol(totalOn))
                    throw new ArgumentException(RuntimeStrings.Errors.InvalidParamInSubtotalCall, "totalOn");

                // calculate grand total if needed
                decimal grandTotal = 0;
                // Percent needs a grand total first: the sum of the totalOn column over all
                // scrollable rows, excluding nodes and hidden rows, in date mode for DateTime and
                // TimeSpan columns.
                if (function == AggregateEnum.Percent && totalOn >= 0 && totalOn < _cols.Count)
                {
                    AggregateFlags aggOpts = AggregateFlags.ExcludeNodes | options;
                    var totalOnType = _cols[totalOn].DataType;
                    if (totalOnType == typeof(DateTime) || totalOnType == typeof(TimeSpan))
                    {
                        aggOpts |= AggregateFlags.AggregateDates;
                    }
                    aggOpts |= AggregateFlags.ExcludeHiddenRows;
                    CellRange rg = new CellRange(this, _rows.Fixed, totalOn, _rows.Count - 1, totalOn);
                    grandTotal = Aggregate(AggregateEnum.Sum, rg, aggOpts);
                }

                // enumerate GroupHeaders in descending order (omit one row only groups)
                int top = -1, bot = -1;
                for (int row = _rows.Fixed; row < _rows.Count; row++)
                {
                    Row r = _rows[row];

                    // omit rows that are already subtotals
                    if (r.IsNode)
                        continue;

                    // omit new rows and footers
                    if (r.IsNew || r.IsFooter)
                        continue;

                    // omit detail rows
                    if (r is DetailRow)
                        continue;

                    // omit rows that are not visible
                    if ((options & AggregateFlags.ExcludeHiddenRows) != 0)
                    {
                        if (!r.Visible)
                            continue;
                    }

                    // this row may start a new subtotal
                    bool newSubtotal = false;
                    // With no group columns the range from the first scrollable row to the last
                    // row is used when the loop reaches the first scrollable row.
                    if (groupFrom == -1 && groupTo == -1)
                    {
                        // just one subtotal covering all rows
                        if (row == _rows.Fixed)
                        {
                            top = _rows.Fixed;
                            bot = _rows.Count - 1;
                            newSubtotal = true;
                        }
                    }
                    else if (bot > -1)
                    {
                        // check that the row is different from prev one
                        if (bot != row)
                        {
                            // check group columns
                            for (int i = groupFrom; i <= groupTo && !newSubtotal; i++)
                            {
                                var value = GetData(row, i);
                                var prevValue = GetData(bot, i);
                                if (_rows[row].IsFooter)
                                {
                                    top = row - 1;
                                }
                                // A new group starts when a group column differs from the previous
                                // data row, or when the row above is a node at this level or an
                                // outer one.
                                newSubtotal = (!_rows[row].IsFooter && (Compare(value, prevValue) != 0))
                                                || (row - 1) >= 0 && _rows[row - 1].IsNode && _rows[row - 1].Node.Level <= level;
                            }
                        }
                    }

                    // insert new subtotal row
                    if (newSubtotal)
                    {
                        // insert it (at end so we don't calc grand totals)
                        row = InsertSubtotalRow(function, level, groupFrom, groupTo, totalOn, caption, top, bot, grandTotal);

                        // restart the subtotal
                        top = bot = -1;
                    }
                    // no new subtotal, collect continuous data
                    else
                    {
                        // update top row
                        if (top < 0)
                            top = row;

                        // update bot row
                        bot = row;
                    }
                }

                // complete last group
                if (bot >= 0)
                {
                    InsertSubtotalRow(function, level, groupFrom, groupTo, totalOn, caption, top, bot, grandTotal);
                }
            }
            finally
            {
                // Rows are marked dirty and the batch counter lowered even when validation throws.
                _rows.SetDirty();
                UpdateCount--;
            }
        }

        // insert single subtotal row
        private int InsertSubtotalRow(AggregateEnum function, int level, int groupFrom, int groupTo, int totalOn, string caption, int top, int bot, decimal grandTotal)
        {
            // what we'll do here:
            // + find out where the new subtotal row will go
            // + check to see if there's a subtotal row already there
            // + if not, insert a new one (with the selected appearance)
            // + if there is one, use it but leave originals unchanged
            // + copy cell contents
            // + copy caption
            bool above = _subtotPos == SubtotalPositionEnum.AboveData;
            // find the row right above topDetailRow with no new or node rows
            int index = above ? top : bot + 1;
            // Above the data, the row goes at the group's top, moved up past existing nodes at
            // this or a deeper level, so a level 0 row lands above a level 1 header already there.
            if (above)
            {
                // skip previous subtotals with the same or lower level
                while (index > 0 && _rows[index - 1].IsNode && _rows[index - 1]._nodeLevel >= level)
                    index--;
            }
            else
            {
                // skip new row
                while (index > 0 && _rows[index - 1].IsNew)
                    index--;

                // skip previous subtotals with the same or lower level
                while (index > 0 && _rows[index - 1].IsNode && _rows[index - 1]._nodeLevel >= level)
                    index--;

                // skip child outline rows
                while (index < _rows.Count && _rows[index].IsNode && _rows[index]._nodeLevel > level)
                    index++;
            }

            // since the subtotal row is a node, it must come after (before) its detail rows
            bool replace = index < _rows.Count && _rows[index].IsNode && _rows[index]._nodeLevel == level;

            // cap at [-1..5]
            int i = level;
            // The level only chooses a group style; levels above 5 use the level 5 style, so level
            // 7 looks like level 5.
            if (i < -1) i = -1;
            if (i > 5) i = 5;

            // get subtotal style
            var s = _styles[(int)(CellStyleEnum.Group0 + i)];

            // calculate cell contents
            var subTotal = new Dictionary<int, object>();
            // The totalOn column gets the requested aggregate; other columns get their own
            // Aggregate setting, or their GroupExpression value when they have none.
            subTotal[totalOn] = GetGroupAggregate(function, totalOn, top, bot, grandTotal);
            for (int c = 0; c < _cols.Count; c++)
            {
                // check specified aggregates
                var ca = _cols[c].Aggregate;
                if (!subTotal.ContainsKey(c) && ca != AggregateEnum.None)
                {
                    subTotal[c] = GetGroupAggregate(ca, c, top, bot, grandTotal);
                }
                else if (!string.IsNullOrEmpty(_cols[c].GroupExpression))
                {
                    subTotal[c] = GroupExpressionHelper.GetGroupValue(new Dictionary<string, object>(), 
                        _cols[c].GroupExpression, top, bot);
                }
            }

            // allow user code to cancel or change the subtotal row
            var e = new SubtotalEventArgs(function, level, groupFrom, groupTo, totalOn, caption, index, !replace, top, bot, subTotal[totalOn], s);
            // Handlers may cancel, in which case no row is written and bot is returned, or change
            // the style, caption and aggregate value before they are applied.
            _view.OnBeforeSubtotal(e);
            if (e.Cancel) // user cancelled the subtotal
                return bot;

            //evaluate and set expresions
            _expressionHelper.InsertRows(top, bot);
            s = e.Style;
            caption = e.Caption;
            subTotal[totalOn] = e.AggregateValue;

            // physically insert an empty row if we don't have a subtotal here already
            if (!replace)
            {
                // insert new row
                var rowInserted = _rows.InsertInternal(index, false, RowColFlags.GroupHeader, level);
                // Inserted subtotal rows are not editable; the collection's dirty flag is reset
                // right after insertion, and Subtotal marks rows dirty once when it finishes.
                rowInserted.AllowEditing = false;
                _rows._dirty = false;

                // update style
                rowInserted.Style = s;
            }
            // use existing one
            else
            {
                _rows[index].Style = s;
            }

            // set subtotal cells with aggregates
            foreach (var c in subTotal.Keys)
            {
                // Aggregate values are written without coercion, and null results leave cells
                // empty.
                if (subTotal[c] != null)
                    SetData(index, c, subTotal[c], false, true);
            }

            // apply subtotal row caption, and possibly more info from the group
            // e.g.: "Category", "Radio HT400" -> "Radio HT400 (Total for Category)"
            if (!replace)
            {
                // The caption draws on the nearest data row: below the node when subtotals go
                // above, above the node otherwise.
                int refRow = index;

                // search for next or previous outline row with same level
                if (above)
                {
                    while (refRow < _rows.Count - 1 && _rows[refRow].IsNode)
                        refRow++;
                }
                else
                {
                    while (refRow > _rows.Fixed && _rows[refRow].IsNode)
                        refRow--;
                }

                // Without a caption the group columns' values are copied into the subtotal row.
                if (caption == null)
                {
                    if (groupFrom > -1)
                    {
                        for (int c = groupFrom; c <= groupTo; c++)
                            SetData(index, c, GetData(refRow, c), false, true);
                    }
                }
                else if (!IsBadCol(_tree.Column))
                {
                    // if there is a {0}, then we use the group value
                    if (groupFrom > -1)
                    {
                        // if we have {0}, then we use group value
                        if (caption.IndexOf("{0}") > -1)
                        {
                            // "{0}" takes the group value's display text; "{0:" applies the
                            // caption's format to the raw value.
                            caption = string.Format(System.Globalization.CultureInfo.CurrentCulture, caption, GetDataDisplay(refRow, groupTo));
                        }
                        else if (caption.IndexOf("{0:") > -1)
                        {
                            caption = string.Format(System.Globalization.CultureInfo.CurrentCulture, caption, GetData(refRow, groupTo));
                        }

                        // Remaining braces are named placeholders: {name} gives the group column
                        // caption, {value} its display text and {count} the number of grouped
                        // rows. For rows 10 to 14 with value "Radio", "{value} ({count})" becomes
                        // "Radio (5)".
                        if (caption.IndexOf('{') > -1)
                        {
                            var value = GetDataDisplay(refRow, groupTo);
                            if (string.IsNullOrEmpty(value) && _nullEmptyString != null && _nullEmptyString.Length > 0)
                            {
                                var data = GetData(refRow, groupTo);
                                int nullIndex = data == null || data is DBNull ? 0 : 1;
                                value = _nullEmptyString[nullIndex % _nullEmptyString.Length];
                            }
                            caption = caption.Replace("{name}", _cols[groupTo].Caption)
                                             .Replace("{value}", value)
                                             .Replace("{count}", (bot - top + 1).ToString("N0"));
                        }
                    }

                    // use the caption as set
                    SetData(index, _tree.Column, caption, false, true);
                }
            }

            // notify the user the subtotal was inserted
            _view.OnAfterSubtotal(e);

            // done
            return replace ? bot : bot + 1;
        }

        //Insert the Footer row
        internal int InsertFooterRow(FooterDescription footer, string caption, int captionCol)
        {
            // Footer rows are added after all existing rows, and their values are computed before
            // insertion so the new row is not counted.
            int index = _rows.Count;

            // calculate footer row data
            var newRowData = new Dictionary<int, object>();
            var data = new Dictionary<string, object>();
            if (_rows.Count > 0)
            {
                foreach (AggregateDefinition agg in footer.Aggregates)
                {
                    // Aggregates whose column cannot be found are skipped.
                    Column col = _view.Footers.GetColumn(agg);
                    if (col != null)  // skip missing columns
                    {
                        object value = "";

                        // check aggregate expressions
                        if (agg.Aggregate == AggregateEnum.None)
                        {
                            // Expression aggregates are evaluated outside design mode only, and
                            // see the values already computed for earlier aggregates by column
                            // name, so their order matters.
                            if (!_view.GetDesignMode() && !string.IsNullOrEmpty(agg.Expression))
                                value = FootersExpressionHelper.GetFooterValue(data, agg.Expression);
                        }

                        // use the aggregate
                        else if (_rows.Fixed < _rows.Count)
                        {
                            // Aggregates cover all scrollable rows, excluding nodes and hidden
                            // rows; with no scrollable rows Count and CountDistinct give 0 and the
                            // other aggregates stay empty.
                            value = GetGroupAggregate(agg.Aggregate, col.Index, _rows.Fixed, _rows.Count - 1, 0);
                        }
                        else if (agg.Aggregate == AggregateEnum.Count ||
                                 agg.Aggregate == AggregateEnum.CountDistinct)
                        {
                            value = 0;
                        }

                        // apply format
                        string format = agg.Caption.Contains("{") ? agg.Caption : agg.Caption + "{0}";
                        // A caption containing "{" is used as the format itself; otherwise the
                        // value is appended, so "Total: " and 12 give "Total: 12". A bad format
                        // leaves the value unformatted.
                        try { value = string.Format(format, value); }
                        catch { }

                        // now save the calculated value
                        newRowData[col.Index] = value;
                        data[col.Name] = value;
                    }
                }
            }

            // insert the row below everything else
            _rows._dirty = true;
            Row footerRow = _rows.InsertInternal(index, false, RowColFlags.Footer, -1);

            // The inserted row's position is read back from the list instead of assumed.
            index = _rows.List.IndexOf(footerRow);
            footerRow.Style = _styles[(int)CellStyleEnum.Footer];
            footerRow.AllowEditing = false;

            // set cell contents
            foreach (var column in newRowData.Keys)
            {
                if (newRowData[column] != null)
                    SetData(index, column, newRowData[column], false);
            }

            // apply subtotal row caption
            if (!string.IsNullOrEmpty(caption) && _cols.Count > 0)
                SetData(index, 0, caption, false);

            return index;
        }

        // calculate aggregate value for a column within a range
        internal object GetGroupAggregate(AggregateEnum function, int col, int top, int bot, decimal grandTotal)
        {
            // Returns null for AggregateEnum.None. Nodes and hidden rows are excluded, and
            // DateTime and TimeSpan columns are tallied as ticks.
            object newCellData = null;
            if (function != AggregateEnum.None)
            {
                var rg = new CellRange(this, top, col, bot, col);
                var flags = AggregateFlags.ExcludeNodes | AggregateFlags.ExcludeHiddenRows;
                bool dateField = (_cols[col].DataType == typeof(DateTime));
                bool timeField = (_cols[col].DataType == typeof(TimeSpan));
                if (dateField || timeField)
                {
                    flags |= AggregateFlags.AggregateDates;
                }
                if (function == AggregateEnum.Percent)
                {
                    // Percent is the group's sum over the grand total times 100; a sum of 25
                    // against 200 gives 12.5, and a zero grand total gives 0.
                    newCellData = grandTotal != 0
                        ? Aggregate(AggregateEnum.Sum, rg, flags) / grandTotal * 100
                        : 0;
                }
                else
                {
                    newCellData = Aggregate(function, rg, flags);
                    // Date averages, maxima and minima are turned back from ticks into DateTime;
                    // TimeSpan sums, averages, maxima and minima into TimeSpan. Counts stay
                    // numeric.
                    if (dateField && (function == AggregateEnum.Average || function == AggregateEnum.Max || function == AggregateEnum.Min))
                        newCellData = new DateTime((long)Convert.ChangeType(newCellData, typeof(long)));
                    if (timeField)
                    {
                        if (function == AggregateEnum.Sum || function == AggregateEnum.Average || function == AggregateEnum.Max || function == AggregateEnum.Min)
                            newCellData = new TimeSpan((long)Convert.ChangeType(newCellData, typeof(long)));
                    }
                }
            }

            // return value read
            return newCellData;
        }

        // check if the row has before or after it
        internal int CheckNodeChildren(int row, int level)
        {
            // Builds NodeCheckEnum flags for a row. CanCollapse is set when the neighbour on the
            // data side (the next row when subtotals go above, the previous one otherwise) is
            // neither a node nor a footer. HasInfo is set when the row is a node with a first
            // child. A row with no neighbour on that side returns 0.
            int rv = 0;

            // if aboveData, check row below
            if (_subtotPos == SubtotalPositionEnum.AboveData)
            {
                if (row >= _rows.Count - 1)
                    return 0;
                if (!_rows[row + 1].IsNode && !_rows[row + 1].IsFooter)
                    rv |= (int)NodeCheckEnum.CanCollapse;

            }
            else
            {
                if (row <= _rows.Fixed)
                    return 0;
                if (!_rows[row - 1].IsNode && !_rows[row - 1].IsFooter)
                    rv |= (int)NodeCheckEnum.CanCollapse;
            }

            // if node is not empty subtotal, return 1
            if (_rows[row].IsNode && _rows[row].Node.GetNode(NodeTypeEnum.FirstChild) != null)
            {
                rv |= (int)NodeCheckEnum.HasInfo;
            }

            return rv;
        }
        #endregion

        //------------------------------------------------------------------------
        #region misc helpers

        // normal or custom object comparer
        internal int Compare(object o1, object o2)
        {
            // Uses the custom comparer when set, otherwise Types.Compare.
            if (_customComparer == null)
            {
                return Util.Types.Compare(o1, o2);
            }
            return _customComparer.Compare(o1, o2);
        }
        #endregion
    }
}

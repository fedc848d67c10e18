using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO.Compression;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Security.Cryptography;
using C1.Win.FlexGrid.Util;
using C1.Util.Licensing;
using C1.Util.Win;
using C1.Util.Localization;
using C1.Win.CoditionalFormatting;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Represents a control that displays data items in a scrollable grid of rows and columns.
    /// </summary>
    /// <remarks>
    /// <para>To use the grid, set the <see cref="C1FlexGridBase.DataSource"/> (and optionally <see cref="C1FlexGridBase.DataMember"/>) properties to a DataView, DataTable or any collection that implements 
    /// the IList, IListSource, IBindingList or IBindingListView interface.</para>
    /// <para>The grid will automatically populate its <see cref="C1FlexGridBase.Rows"/> and <see cref="C1FlexGridBase.Cols"/> collections with <see cref="Row"/> and <see cref="Column"/> objects bound to the 
    /// data source. You may add or remove rows and columns, and the grid will update the data source automatically.</para>
    /// <para>You can also use the grid in unbound mode. To do that, simply add the <see cref="Row"/>s and <see cref="Column"/>s you need and populate the grid with data. 
    /// Use the <see cref="C1FlexGridBase.Rows"/> and <see cref="C1FlexGridBase.Cols"/> properties to get access to the grid's rows and columns collections.
    /// The <see cref="C1FlexGridBase.Item(int,int)"/>, <see cref="C1FlexGridBase.Item(int,string)"/> properties 
    /// allow you to access and modify cell values directly. For example:
    /// <code>
    ///     flex.SetData(2, "Country", "United States"); // fill grid with data
    /// </code>
    /// </para>
    /// </remarks>
    [ComplexBindingProperties("DataSource", "DataMember")]
    public abstract partial class C1FlexGridBase : C1.Win.FlexGrid.Util.BaseControls.ScrollableControl,
        C1.Util.Localization.ICustomLocalizer,
        C1.Win.CoditionalFormatting.IFormattableView, System.ComponentModel.ISupportInitialize
    {
        #region Construction
        #region fields

        private const int _glyphHorizontalPadding = 4;
        private const int c_minimumGlyphImageSize = 12;
        private const string _defaultSearchDefinition = "<SearchDefinition />";
        private const int c_editorErrorIconOffset = 4;

        private bool _disposed = false;
        private ImageWorkerService _imageWorker;
        private GridModel _gridModel;
        private GridMouseHandler _mouseHandler;
        internal GridKbdHandler _kbdHandler;
        internal GridEditHandler _editHandler;
        internal GridDropHandler _dropHandler;
        internal GridDragHandler _dragHandler;
        internal GridFilterHandler _filterHandler;
        internal GridPrinter _printer;
        private CellRange _viewRange;

        // style properties
        internal HighLightEnum _highlight;
        internal FocusRectEnum _focusRect;
        internal AllowResizingEnum _allowResizing;
        internal AllowFreezingEnum _allowFreezing;
        internal AllowDraggingEnum _allowDragging;
        internal AllowSortingEnum _allowSorting;
        internal DrawModeEnum _drawMode;
        internal ShowButtonsEnum _showButtons;
        internal bool _showCursor;
        internal bool _showErrors;
        internal bool _allowEditing;
        internal bool _autoClipboard;
        internal bool _autoResize;
        internal bool _extendLastCol;
        internal bool _flatStyle;
        internal bool _inOwnerDraw;
        internal bool _inBeforeEdit;
        private bool _initializing;
        internal ShowSortPositionEnum _sortGlyphPos;
        internal bool _autoGenColumns;
        internal CellLabelControl _cellLabelControl;
        internal GridXmlSerializer _xmlSerializer;
        internal ShowThemedHeadersEnum _themedHeaders;
        internal bool _themedRowHeaders;
        internal bool _themedColHeaders;
        internal bool _invColHeaders, _invRowHeaders;
        private static string _defaultStyles;
        internal ScrollFlags _scrollOptions;

        // custom renderer
        private C1FlexGridRenderer _userRenderer;
        private Language _language;

        private IList<GroupDescription> _groups;
        private IList<GroupDescription> _groupsOld;
        private bool _hideGroupedCols;
        private bool _hideGroupedColsOld;
        private bool _updatingGroups;
        private bool _updatingFooters;
        private bool _selModeChanging;
        internal bool _selChangedBeforeSelChanged;
        internal bool _selChangedRowColChanged;
        internal bool _selChangedAfterSelChanged;
        internal bool _selChangedEnterCell;
        internal bool _selChangedLeaveCell;
        private MouseEventArgs _previousMouseMoveArgs;
        private bool _preserveEditMode;
        private bool _keepMergedRangeScrollingPosition;
        private Point _mergedRangeScrollingPosition;
        private SearchCriterion _searchCriterion;
        private RangeEventArgs _rangeEventArgs;
        private bool _emptyAsNull;
        private string _columnInfo;
        private string _styleInfo;
        private RowDetailProvider _rowDetailProvider;
        private int _cellLabelDelay;
        private FilterIconVisibility _showFilterIcon;
        private EditorValidationFailedReason _editorValidationFailedReason;
        private GridUiaElement _gridUiaElement;
        private bool _waitingForBindingContext;
        private bool _onStartEdit;
        private bool _inError;
        private bool _updatingViewRange;
        private Color? _dBCursorColor;
        private MouseButtons _buttons;
        private Cursor _saveCursor;
        private Dictionary<GridCursors, Cursor> _customCursors;
        private string _newRowWatermark;
        private ClipboardCopyModeEnum _clipboardCopyMode;
        private EventHandler<ItemFormattingEventArgs> _itemFormatting;
        private ListChangedEventHandler _dataChanged;

        #endregion
        /// <summary>
        /// Initializes the control.
        /// </summary>
        internal void Initialize()
        {
            // The flag marks construction-time setup and is cleared at the end of this method.
            _initializing = true;

            _imageWorker = new ImageWorkerService();
            _gridModel = new GridModel(this, 50, 10, 1, 1);
            _mouseHandler = new GridMouseHandler(this);
            _kbdHandler = new GridKbdHandler(this);
            _editHandler = new GridEditHandler(this);
            _dropHandler = new GridDropHandler(this);
            _dragHandler = new GridDragHandler(this);
            _filterHandler = new GridFilterHandler(this);
            _printer = new GridPrinter(this);
            _xmlSerializer = new GridXmlSerializer(this);

            // create footers
            Footers = new Footers(this);

            // initialize defaults
            Styles.SetDefaultFont(this.Font);
            UpdateDefaultSizes();
            // The control's colors are synced to the Normal style, and each one is assigned only
            // when it differs from the style's color.
            CellStyle normal = Styles.Normal;
            if (this.BackColor != normal.BackColor)
            {
                this.BackColor = normal.BackColor;
            }
            if (this.ForeColor != normal.ForeColor)
            {
                this.ForeColor = normal.ForeColor;
            }

            // Flat style is written to the field directly. The remaining defaults go through their
            // property setters.
            _flatStyle = true;
            AllowEditing = true;
            AllowSorting = AllowSortingEnum.SingleColumn;
            AllowResizing = AllowResizingEnum.Columns;
            AllowDragging = AllowDraggingEnum.Columns;
            AutoResize = false;
            AutoClipboard = false;
            HighLight = HighLightEnum.Always;
            FocusRect = FocusRectEnum.Light;
            DrawMode = DrawModeEnum.Normal;
            ShowButtons = ShowButtonsEnum.WithFocus;
            ShowCursor = false;
            ShowSortPosition = ShowSortPositionEnum.Auto;
            AutoGenerateColumns = true;
            ShowThemedHeaders = ShowThemedHeadersEnum.Auto;
            UseCompatibleTextRendering = UseCompatibleTextRenderingDefault;
            NullEmptyString = "(null);(empty)";

            // save copy of orginal styles before styles are changed (if not saved yet)
            if (_defaultStyles == null)
                _defaultStyles = Styles.BuildString(true);

            // The handler is attached after all defaults are set, so changes made during setup are
            // not delivered to OnGridChanged.
            _gridModel.GridChanged += OnGridChanged;

            _initializing = false;

        }

        #endregion

        #region internal methods

        [System.Reflection.Obfuscation(Exclude = true)]
        [SmartAssembly.Attributes.DoNotObfuscate()]
        internal void ShowAboutBox()
        {
            ProviderInfo.ShowAboutBox(this);
        }

        #endregion

        #region public
        #region overrides

        protected override void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here and do not call base.Dispose again.
            if (_disposed)
            {
                return;
            }
            // Owned handlers, the column menu and the model are released only on an explicit
            // dispose. The finalizer path only sets the flag and calls base.
            if (disposing)
            {
                // editing
                if (_editHandler != null)
                    _editHandler.Dispose();

                if (_kbdHandler != null)
                    _kbdHandler.Dispose();

                if (_mouseHandler != null)
                    _mouseHandler.Dispose();

                if (_printer != null)
                    _printer.Dispose();

                if (ColumnContextMenuStrip != null)
                    ColumnContextMenuStrip.Dispose();

                if (_gridModel != null)
                {
                    // The handler is detached before the model is disposed, so disposing the model
                    // cannot call back into this grid.
                    _gridModel.GridChanged -= OnGridChanged;
                    _gridModel.Dispose();
                }
            }
            _disposed = true;

            base.Dispose(disposing);
        }

        #endregion

        #region ISupportInitialize

        /// <summary>
        /// Signals the control that the initialization process has begun.
        /// </summary>
        public virtual void BeginInit()
        {
            _initializing = true;
        }

        /// <summary>
        /// Signals the control that the initialization process has ended.
        /// </summary>
        public 
        virtual void EndInit()
        {
            // Column info saved during initialization is applied once and then cleared, so a
            // second EndInit does not reapply it.
            if (_columnInfo != null)
            {
                Cols.ParseString(this, _columnInfo);
                _columnInfo = null;
            }

            // select the first cell
            if (Rows.Count > Rows.Fixed && Cols.Count > Cols.Fixed)
            {
                Select(Rows.Fixed, Cols.Fixed);
            }

            // Binding is deferred until a BindingContext is available. OnBindingContextChanged
            // completes it.
            if (DataSource != null)
            {
                _waitingForBindingContext = true;
            }

            // The flag is cleared before the style string, the add-new row, footers, scroll size
            // and expressions are processed, so those steps run outside the initializing state.
            _initializing = false;

            // style string comes after col string because is overrides col widths, etc
            if (_styleInfo != null)
                StyleInfo = _styleInfo;

            // add new row if AllowAddNew
            if (AllowAddNew)
            {
                AddNewHandler.UpdateAddRow();
            }

            UpdateFooters();
            UpdateScrollSize();
            _gridModel.ExpressionHelper.UpdateExpressions();
        }
        #endregion

        Language ICustomLocalizer.GetLanguage()
        {
            return Language;
        }

        /// <summary>
        /// Handlers may replace e.Value, and whatever Value holds after the event is returned as
        /// the localized string.
        /// </summary>
        string ICustomLocalizer.GetLocalizedString(string value, string componentName, Control parent, Component component)
        {
            var e = new GetLocalizedStringEventArgs(value, componentName, parent, component);
            OnGetLocalizedString(e);
            return e.Value;
        }

        /// <summary>
        /// Fires when a string needs to be localized before being displayed.
        /// </summary>
        [C1Description("GetLocalizedString", "Fires when a string needs to be localized before being displayed.")]
        public event GetLocalizedStringEventHandler GetLocalizedString;

        /// <summary>
        /// Raises the GetLocalizedString event.
        /// </summary>
        protected virtual void OnGetLocalizedString(GetLocalizedStringEventArgs e)
        {
            if (GetLocalizedString != null)
                GetLocalizedString(this, e);
        }

        /// <summary>
        /// Handles UI Automation requests and the column context menu.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Only a WM_GETOBJECT request for the UI Automation root, and only when
            // SupportsUiaProviders is true, is answered with the grid's provider. Every other
            // request, including one that finds no root element, falls through to base handling.
            if (m.Msg == Win32.Gdi.WM_GETOBJECT && m.LParam == new IntPtr((int)Win32.Gdi.UIAEnum.UiaRootObjectId) && SupportsUiaProviders)
            {
                GridUiaElement accRoot = GridUiaElement;
                if(accRoot != null)
                {
                    m.Result = AutomationInteropProvider.ReturnRawElementProvider(this.Handle, m.WParam, m.LParam, accRoot);
                    return;
                }
            }

            // The custom column menu is shown only for hits in fixed (header) rows. Clicks in data
            // rows get the default WM_CONTEXTMENU handling, such as the control's
            // ContextMenuStrip.
            if(m.Msg == Win32.Gdi.WM_CONTEXTMENU && ColumnContextMenuEnabled)
            {
                HitTestInfo ht = HitTest();
                if(ht.Row >= Rows.Fixed)
                {
                    base.WndProc(ref m);
                    return;
                }

                // The column under the pointer is stored because the menu item handlers act on
                // _contextMenuColumnIndex after the menu closes.
                _contextMenuColumnIndex = ht.Column;
                FillContextMenuItems();
                ShowColumnContextMenu();
                return;
            }

            base.WndProc(ref m);
        }

        private void FillContextMenuItems()
        {
            ColumnCollection cols = Cols;
            ToolStripItemCollection ics = ColumnContextMenuStrip.Items;

            // Items are rebuilt on every open, so captions, check states and the layout reflect
            // the current columns and the clicked column.
            ics.Clear();
            int fixedCount = cols.Fixed;
            // A click over a fixed column produces one check item per scrollable column for
            // toggling visibility. A click over any other column produces sort, hide and auto-size
            // commands for that column.
            if (_contextMenuColumnIndex < fixedCount)
            {
                for (int c = fixedCount; c < cols.Count; c++)
                {
                    Column col = cols[c];
                    ToolStripMenuItem tsi = new ToolStripMenuItem(col.Caption);
                    tsi.CheckOnClick = true;
                    tsi.Checked = col.Visible;
                    // The Column object is kept in Tag so the check handler can find the column
                    // again by reference rather than by index.
                    tsi.Tag = col;
                    tsi.CheckedChanged += new EventHandler(ColumnVisibleMenuItem_CheckedChanged);
                    ics.Add(tsi);
                }
            }
            else
            {
                ToolStripMenuItem tsi = new ToolStripMenuItem(RuntimeStrings.ContextMenu.SortAscending);
                tsi.Click += new EventHandler(SortAscendingMenuItem_Click);
                ics.Add(tsi);

                tsi = new ToolStripMenuItem(RuntimeStrings.ContextMenu.SortDescending);
                tsi.Click += new EventHandler(SortDescendingMenuItem_Click);
                ics.Add(tsi);

                ics.Add(new ToolStripSeparator());

                tsi = new ToolStripMenuItem(RuntimeStrings.ContextMenu.HideThisColumn);
                tsi.Click += new EventHandler(HideThisColumnMenuItem_Click);
                ics.Add(tsi);

                tsi = new ToolStripMenuItem(RuntimeStrings.ContextMenu.AutoSize);
                tsi.Click += new EventHandler(AutoSizeMenuItem_Click);
                ics.Add(tsi);

                tsi = new ToolStripMenuItem(RuntimeStrings.ContextMenu.AutoSizeAllColumns);
                tsi.Click += new EventHandler(AutoSizeAllColumnsMenuItem_Click);
                ics.Add(tsi);
            }
        }

        private void ShowColumnContextMenu()
        {
            // Handlers can cancel. When they do, the menu is not shown and ColumnContextMenuOpened
            // is not raised.
            ColumnContextMenuOpeningEventArgs args = new ColumnContextMenuOpeningEventArgs(ColumnContextMenuStrip, _contextMenuColumnIndex);
            OnColumnContextMenuOpening(args);
            if (args.Cancel)
                return;

            // The menu is placed at the current mouse position, converted to client coordinates.
            Point p = PointToClient(MousePosition);
            ColumnContextMenuStrip.Show(this, p);
            ColumnContextMenuOpenedEventArgs args1 = new ColumnContextMenuOpenedEventArgs(ColumnContextMenuStrip, _contextMenuColumnIndex);
            OnColumnContextMenuOpened(args1);
        }

        private void ColumnVisibleMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripMenuItem tsi = sender as ToolStripMenuItem;
            if (tsi == null) return;

            ColumnCollection cols = Cols;
            if (cols == null) return;

            Column col = null;
            // The column is matched by reference identity against the current collection. If the
            // column was removed after the menu was built, no match is found and nothing changes.
            foreach (Column c in cols)
            {
                if((object)c == tsi.Tag)
                {
                    col = c;
                }
            }

            if (col == null) return;

            col.Visible = tsi.Checked;
        }

        private void SortAscendingMenuItem_Click(object sender, EventArgs e)
        {
            // The sort targets the column recorded when the menu opened, not the current column.
            Sort(SortFlags.Ascending, _contextMenuColumnIndex);
        }

        private void SortDescendingMenuItem_Click(object sender, EventArgs e)
        {
            Sort(SortFlags.Descending, _contextMenuColumnIndex);
        }

        private void HideThisColumnMenuItem_Click(object sender, EventArgs e)
        {
            ColumnCollection cols = Cols;
            if (cols == null) return;

            int c = _contextMenuColumnIndex;
            // The stored index comes from a hit test and may lie outside the collection, so it is
            // range-checked before use.
            if (c < 0 || cols.Count <= c) return;

            cols[c].Visible = false;
        }
        private void AutoSizeMenuItem_Click(object sender, EventArgs e)
        {
            AutoSizeCol(_contextMenuColumnIndex);
        }
        private void AutoSizeAllColumnsMenuItem_Click(object sender, EventArgs e)
        {
            AutoSizeCols();
        }
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new GridAccessibleObject(this);
        }

        protected override AccessibleObject GetAccessibilityObjectById(int objectId)
        {
            // objectId is passed straight through as the child index of the grid's accessibility
            // object.
            return AccessibilityObject.GetChild(objectId);
        }

        #endregion
        #region events

        /// <summary>
        /// Once the BindingContext is changed, the grid should be refreshed.
        /// </summary>
        protected override void OnBindingContextChanged(EventArgs e)
        {
            // Binding-context changes are ignored until Initialize has built the model and while
            // initialization is in progress. The same flag also makes this method return early if
            // RefreshData below raises the event again.
            if (_initializing || _gridModel == null) return; // 77241
            base.OnBindingContextChanged(e);

            // EndInit sets this flag when a DataSource was assigned during designer
            // initialization. The first binding context that arrives afterwards triggers a full
            // refresh, and the flag ensures this happens once.
            if (_waitingForBindingContext)
            {
                _waitingForBindingContext = false;
                // _initializing is held true across the refresh so that a nested
                // OnBindingContextChanged returns at the guard above instead of refreshing again.
                _initializing = true;
                _gridModel.RefreshData(this, true);
                _initializing = false;

                if (AutoResize)
                    AutoSizeCols();
                // The add-new row and the scroll size are only rebuilt when no BeginUpdate batch
                // is open (UpdateCount <= 0) and an add-new handler exists.
                if (UpdateCount <= 0 && AddNewHandler != null)
                {
                    AddNewHandler.UpdateAddRow();
                    UpdateScrollSize();
                    Invalidate();
                }

                _gridModel.ExpressionHelper.UpdateExpressions();
            }
            else if (DataSource != null && BindingContext != null)
            {
                if (!DesignMode)
                    _gridModel.RefreshData(this, false);
            }
        }

        /// <summary>
        /// <see cref="C1FlexGridBase"/> default size.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(240, 150);
            }
        }

        /// <summary>
        /// Fires when the grid or its contents change.
        /// </summary>
        [C1Description("GridChanged", "Fires when the grid or its contents change.")]
        public event GridChangedEventHandler GridChanged;

        /// <summary>
        /// Raises the BeforeMouseDown event.
        /// </summary>
        protected internal virtual void OnBeforeMouseDown(BeforeMouseDownEventArgs e)
        {
            if (BeforeMouseDown != null)
                BeforeMouseDown(this, e);
        }

        /// <summary>
        /// Fires before the MouseDown event is handled by the grid.
        /// </summary>
        [C1Description("BeforeMouseDown", "Fires before the MouseDown event is handled by the grid.")]
        public event BeforeMouseDownEventHandler BeforeMouseDown;

        /// <summary>
        /// Raises the BeforeDoubleClick event.
        /// </summary>
        protected internal virtual void OnBeforeDoubleClick(BeforeMouseDownEventArgs e)
        {
            if (BeforeDoubleClick != null)
                BeforeDoubleClick(this, e);
        }

        /// <summary>
        /// Fires before the DoubleClick event is handled by the grid.
        /// </summary>
        [C1Description("BeforeDoubleClick", "Fires before the DoubleClick event is handled by the grid.")]
        public event BeforeMouseDownEventHandler BeforeDoubleClick;

        /// <summary>
        /// Fires when the user starts dragging a row.
        /// </summary>
        [C1Description("BeforeDragRow", "Fires when the user starts dragging a row.")]
        public event DragRowColEventHandler BeforeDragRow;

        /// <summary>
        /// Raises the BeforeDragRow event.
        /// </summary>
        protected internal virtual void OnBeforeDragRow(DragRowColEventArgs e)
        {
            if (BeforeDragRow != null)
                BeforeDragRow(this, e);
        }

        /// <summary>
        /// Fires as the user drags a row to a new position.
        /// </summary>
        [C1Description("DraggingRow", "Fires as the user drags a row to a new position.")]
        public event DragRowColEventHandler DraggingRow;

        /// <summary>
        /// Raises the DraggingRow event.
        /// </summary>
        protected internal virtual void OnDraggingRow(DragRowColEventArgs e)
        {
            if (DraggingRow != null)
                DraggingRow(this, e);
        }

        /// <summary>
        /// Fires after the user finishes dragging a row.
        /// </summary>
        [C1Description("AfterDragRow", "Fires after the user finishes dragging a row.")]
        public event DragRowColEventHandler AfterDragRow;

        /// <summary>
        /// Raises the AfterDragRow event.
        /// </summary>
        protected internal virtual void OnAfterDragRow(DragRowColEventArgs e)
        {
            if (AfterDragRow != null)
                AfterDragRow(this, e);
        }

        /// <summary>
        /// Fires when the user starts dragging a column.
        /// </summary>
        [C1Description("BeforeDragColumn", "Fires when the user starts dragging a column.")]
        public event DragRowColEventHandler BeforeDragColumn;

        /// <summary>
        /// Raises the BeforeDragColumn event.
        /// </summary>
        protected internal virtual void OnBeforeDragColumn(DragRowColEventArgs e)
        {
            if (BeforeDragColumn != null)
                BeforeDragColumn(this, e);
        }

        /// <summary>
        /// Fires as the user drags a column to a new position.
        /// </summary>
        [C1Description("DraggingColumn", "Fires as the user drags a column to a new position.")]
        public event DragRowColEventHandler DraggingColumn;

        /// <summary>
        /// Raises the DraggingColumn event.
        /// </summary>
        protected internal virtual void OnDraggingColumn(DragRowColEventArgs e)
        {
            if (DraggingColumn != null)
                DraggingColumn(this, e);
        }

        /// <summary>
        /// Fires after the user finishes dragging a column.
        /// </summary>
        [C1Description("AfterDragColumn", "Fires after the user finishes dragging a column.")]
        public event DragRowColEventHandler AfterDragColumn;

        /// <summary>
        /// Raises the AfterDragColumn event.
        /// </summary>
        protected internal virtual void OnAfterDragColumn(DragRowColEventArgs e)
        {
            if (AfterDragColumn != null)
                AfterDragColumn(this, e);
        }

        /// <summary>
        /// Fires before a column is sorted by a click on a column header.
        /// </summary>
        [C1Description("BeforeSort", "Fires before a column is sorted by a click on a column header.")]
        public event SortColEventHandler BeforeSort;

        /// <summary>
        /// Raises the BeforeSort event.
        /// </summary>
        protected internal virtual void OnBeforeSort(SortColEventArgs e)
        {
            if (BeforeSort != null)
                BeforeSort(this, e);
        }

        /// <summary>
        /// Fires after a column is sorted by a click on a column header.
        /// </summary>
        [C1Description("AfterSort", "Fires after a column is sorted by a click on a column header.")]
        public event SortColEventHandler AfterSort;

        /// <summary>
        /// Raises the AfterSort event.
        /// </summary>
        protected internal virtual void OnAfterSort(SortColEventArgs e)
        {
            // Cached calculation data is cleared because row order changed. This happens before
            // AfterSort handlers run, so they never see stale calc results.
            _gridModel.ExpressionHelper.ClearCalcData();
            AfterSort?.Invoke(this, e);
        }

        /// <summary>
        /// Fires before a row is automatically resized by a double-click on a row header.
        /// </summary>
        [C1Description("BeforeAutosizeRow", "Fires before a row is automatically resized by a double-click on a row header.")]
        public event RowColEventHandler BeforeAutosizeRow;

        /// <summary>
        /// Raises the BeforeAutosizeRow event.
        /// </summary>
        protected internal virtual void OnBeforeAutosizeRow(RowColEventArgs e)
        {
            if (BeforeAutosizeRow != null)
                BeforeAutosizeRow(this, e);
        }

        /// <summary>
        /// Fires before a column is automatically resized by a double-click on a column header.
        /// </summary>
        [C1Description("BeforeAutosizeColumn", "Fires before a column is automatically resized by a double-click on a column header.")]
        public event RowColEventHandler BeforeAutosizeColumn;

        /// <summary>
        /// Raises the BeforeAutosizeColumn event.
        /// </summary>
        protected internal virtual void OnBeforeAutosizeColumn(RowColEventArgs e)
        {
            if (BeforeAutosizeColumn != null)
                BeforeAutosizeColumn(this, e);
        }

        /// <summary>
        /// Fires before a row is resized by dragging the row header.
        /// </summary>
        [C1Description("BeforeResizeRow", "Fires before a row is resized by dragging the row header.")]
        public event RowColEventHandler BeforeResizeRow;

        /// <summary>
        /// Fires before a row is resized by dragging the row header.
        /// </summary>
        protected internal virtual void OnBeforeResizeRow(RowColEventArgs e)
        {
            if (BeforeResizeRow != null)
                BeforeResizeRow(this, e);
        }

        /// <summary>
        /// Fires after a row is resized by dragging the row header.
        /// </summary>
        [C1Description("AfterResizeRow", "Fires after a row is resized by dragging the row header.")]
        public event RowColEventHandler AfterResizeRow;

        /// <summary>
        /// Fires after a row is resized by dragging the row header.
        /// </summary>
        protected internal virtual void OnAfterResizeRow(RowColEventArgs e)
        {
            if (AfterResizeRow != null)
                AfterResizeRow(this, e);
        }

        /// <summary>
        /// Fires before a column is resized by dragging the column header.
        /// </summary>
        [C1Description("BeforeResizeColumn", "Fires before a column is resized by dragging the column header.")]
        public event RowColEventHandler BeforeResizeColumn;

        /// <summary>
        /// Raises the BeforeResizeColumn event.
        /// </summary>
        protected internal virtual void OnBeforeResizeColumn(RowColEventArgs e)
        {
            if (BeforeResizeColumn != null)
                BeforeResizeColumn(this, e);
        }

        /// <summary>
        /// Fires after a column is resized by dragging the column header.
        /// </summary>
        [C1Description("AfterResizeColumn", "Fires after a column is resized by dragging the column header.")]
        public event RowColEventHandler AfterResizeColumn;

        /// <summary>
        /// Raises the AfterResizeColumn event.
        /// </summary>
        protected internal virtual void OnAfterResizeColumn(RowColEventArgs e)
        {
            if (AfterResizeColumn != null)
                AfterResizeColumn(this, e);
        }

        /// <summary>
        /// Fires before rows are frozen by dragging the frozen row divider.
        /// </summary>
        [C1Description("BeforeFreezeRow", "Fires before rows are frozen by dragging the frozen row divider.")]
        public event RowColEventHandler BeforeFreezeRow;

        /// <summary>
        /// Raises the BeforeFreezeRow event.
        /// </summary>
        protected internal virtual void OnBeforeFreezeRow(RowColEventArgs e)
        {
            if (BeforeFreezeRow != null)
                BeforeFreezeRow(this, e);
        }

        /// <summary>
        /// Fires after rows are frozen by dragging the frozen row divider.
        /// </summary>
        [C1Description("AfterFreezeRow", "Fires after rows are frozen by dragging the frozen row divider.")]
        public event RowColEventHandler AfterFreezeRow;

        /// <summary>
        /// Raises the AfterFreezeRow event.
        /// </summary>
        protected internal virtual void OnAfterFreezeRow(RowColEventArgs e)
        {
            if (AfterFreezeRow != null)
                AfterFreezeRow(this, e);
        }

        /// <summary>
        /// Fires before columns are frozen by dragging the frozen column divider.
        /// </summary>
        [C1Description("BeforeFreezeColumn", "Fires before columns are frozen by dragging the frozen column divider.")]
        public event RowColEventHandler BeforeFreezeColumn;

        /// <summary>
        /// Raises the BeforeFreezeColumn event.
        /// </summary>
        protected internal virtual void OnBeforeFreezeColumn(RowColEventArgs e)
        {
            if (BeforeFreezeColumn != null)
                BeforeFreezeColumn(this, e);
        }

        /// <summary>
        /// Fires after columns are frozen by dragging the frozen column divider.
        /// </summary>
        [C1Description("AfterFreezeColumn", "Fires after columns are frozen by dragging the frozen column divider.")]
        public event RowColEventHandler AfterFreezeColumn;

        /// <summary>
        /// Raises the AfterFreezeColumn event.
        /// </summary>
        protected internal virtual void OnAfterFreezeColumn(RowColEventArgs e)
        {
            if (AfterFreezeColumn != null)
                AfterFreezeColumn(this, e);
        }

        /// <summary>
        /// Fires when the mouse enters or leaves a cell.
        /// </summary>
        [C1Description("MouseHoverCell", "Fires when the mouse enters or leaves a cell.")]
        [Obsolete("Use OnMouseLeaveCell and OnMouseEnterCell instead.")]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler MouseHoverCell;

        /// <summary>
        /// Raises the MouseHoverCell event.
        /// </summary>
        [Obsolete("Use OnMouseLeaveCell and OnMouseEnterCell instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnMouseHoverCell(EventArgs e)
        {
            if (MouseHoverCell != null)
                MouseHoverCell(this, e);
        }


        /// <summary>
        /// Fires when the mouse enters a cell.
        /// </summary>
        [C1Description("MouseEnterCell", "Fires when the mouse enters a cell.")]
        public event RowColEventHandler MouseEnterCell;

        /// <summary>
        /// OnMouseEnterCell event
        /// </summary>
        protected virtual void OnMouseEnterCell(RowColEventArgs e)
        {
            if (MouseEnterCell != null)
                MouseEnterCell(this, e);
        }

        /// <summary>
        /// Fires when the mouse leaves a cell.
        /// </summary>
        [C1Description("MouseLeaveCell", "Fires when the mouse leaves a cell.")]
        public event RowColEventHandler MouseLeaveCell;

        /// <summary>
        /// OnMouseLeaveCell event
        /// </summary>
        protected virtual void OnMouseLeaveCell(RowColEventArgs e)
        {
            if (MouseLeaveCell != null)
                MouseLeaveCell(this, e);
        }

        /// <summary>
        /// Fires before the grid scrolls.
        /// </summary>
        [C1Description("BeforeScroll", "Fires before the grid scrolls.")]
        public event RangeEventHandler BeforeScroll;

        /// <summary>
        /// Raises the BeforeScroll event.
        /// </summary>
        protected internal virtual void OnBeforeScroll(RangeEventArgs e)
        {
            if (BeforeScroll != null)
                BeforeScroll(this, e);
        }

        /// <summary>
        /// Fires after the grid scrolls.
        /// </summary>
        [C1Description("AfterScroll", "Fires after the grid scrolls.")]
        public event RangeEventHandler AfterScroll;

        /// <summary>
        /// Raises the AfterScroll event.
        /// </summary>
        protected internal virtual void OnAfterScroll(RangeEventArgs e)
        {
            if (AfterScroll != null)
                AfterScroll(this, e);
        }

        /// <summary>
        /// Fires before the vertical ScrollTip is displayed.
        /// </summary>
        [C1Description("ShowScrollTip", "Fires before the vertical ScrollTip is displayed.")]
        public event RowColToolTipEventHandler ShowScrollTip;

        /// <summary>
        /// OnShowScrollTip event handler
        /// </summary>
        protected internal virtual void OnShowScrollTip(ToolTipEventArgs e)
        {
            if (ShowScrollTip != null)
                ShowScrollTip(this, e);
        }

        /// <summary>
        /// Fires before the current cell changes (<see cref="C1FlexGridBase.Row"/> and <see cref="C1FlexGridBase.Col"/> properties).
        /// </summary>
        [C1Description("BeforeRowColChange", "Fires before the current cell changes (Row and Col properties).")]
        public event RangeEventHandler BeforeRowColChange;

        /// <summary>
        /// Raises the BeforeRowColChange event.
        /// </summary>
        protected internal virtual void OnBeforeRowColChange(RangeEventArgs e)
        {
            // While _selModeChanging is set, this event is swallowed, as are AfterRowColChange,
            // the SelChange events and RowColChange. LeaveCell and EnterCell are not swallowed.
            if(BeforeRowColChange != null && !_selModeChanging)
                BeforeRowColChange(this, e);
        }

        /// <summary>
        /// Fires after the current cell changes (<see cref="C1FlexGridBase.Row"/> and <see cref="C1FlexGridBase.Col"/> properties).
        /// </summary>
        [C1Description("AfterRowColChange", "Fires after the current cell changes (Row and Col properties).")]
        public event RangeEventHandler AfterRowColChange;

        /// <summary>
        /// Raises the AfterRowColChange event.
        /// </summary>
        protected internal virtual void OnAfterRowColChange(RangeEventArgs e)
        {
            if (AfterRowColChange != null && !_selModeChanging)
                AfterRowColChange(this, e);
        }

        /// <summary>
        /// Fires before the selection changes (<see cref="C1FlexGridBase.Row"/>, <see cref="C1FlexGridBase.Col"/>, <see cref="C1FlexGridBase.RowSel"/>,
        /// <see cref="C1FlexGridBase.ColSel"/> properties).
        /// </summary>
        [C1Description("BeforeSelChange", "Fires before the selection changes (Row, Col, RowSel, ColSel properties).")]
        public event RangeEventHandler BeforeSelChange;

        /// <summary>
        /// Raises the BeforeSelChange event.
        /// </summary>
        protected internal virtual void OnBeforeSelChange(RangeEventArgs e)
        {
            // The selection is captured before handlers run so that _selChangedBeforeSelChanged
            // records whether a BeforeSelChange handler moved the selection itself. The flag is
            // reset on every call, so it only describes the most recent raise.
            int c1 = Selection.c1;
            int c2 = Selection.c2;
            int r1 = Selection.r1;
            int r2 = Selection.r2;

            if (BeforeSelChange != null && !_selModeChanging)
                BeforeSelChange(this, e);

            _selChangedBeforeSelChanged = false;
            if (c1 != Selection.c1 || c2 != Selection.c2 || r1 != Selection.r1 || r2 != Selection.r2)
                _selChangedBeforeSelChanged = true;
        }

        /// <summary>
        /// Fires after the selection changes (<see cref="C1FlexGridBase.Row"/>, <see cref="C1FlexGridBase.Col"/>, <see cref="C1FlexGridBase.RowSel"/>,
        /// <see cref="C1FlexGridBase.ColSel"/> properties).
        /// </summary>
        [C1Description("AfterSelChange", "Fires after the selection changes (Row, Col, RowSel, ColSel properties).")]
        public event RangeEventHandler AfterSelChange;

        /// <summary>
        /// Raises the AfterSelChange event.
        /// </summary>
        protected internal virtual void OnAfterSelChange(RangeEventArgs e)
        {
            // The same snapshot pattern is used here. _selChangedAfterSelChanged becomes true only
            // if row-detail handling or an AfterSelChange handler altered Selection during this
            // call.
            int c1 = Selection.c1;
            int c2 = Selection.c2;
            int r1 = Selection.r1;
            int r2 = Selection.r2;

            // Row details are updated before handlers run, and they are updated even while
            // _selModeChanging suppresses the event. Handlers therefore always see the details
            // already collapsed or expanded for the new range.
            HandleRowDetailsVisibilityMode(e.OldRange, e.NewRange);

            if (AfterSelChange != null && !_selModeChanging)
                AfterSelChange(this, e);

            _selChangedAfterSelChanged = false;
            if (c1 != Selection.c1 || c2 != Selection.c2 || r1 != Selection.r1 || r2 != Selection.r2)
                _selChangedAfterSelChanged = true;
        }
        private void HandleRowDetailsVisibilityMode(CellRange oldRange, CellRange newRange)
        {
            // This only applies when a detail provider exists and details follow the selection.
            // The old range is collapsed first and the new range expanded second, so rows in both
            // ranges end up expanded. BeginUpdate/EndUpdate batch the changes into a single
            // refresh.
            if (_rowDetailProvider != null && _rowDetailsVisibilityMode == RowDetailsVisibilityMode.VisibleWhenSelected)
            {
                BeginUpdate();
                ApplyRowDetailsState(oldRange,true);
                ApplyRowDetailsState(newRange, false);
                EndUpdate();
            }
        }

        private void ApplyRowDetailsState(CellRange cellRange, bool collapsed)
        {
            RowCollection rows = Rows;
            if (rows != null)
            {
                // The range can reach beyond the scrollable rows (for example fixed rows or a
                // stale range after rows were removed), so each index is clipped to [Rows.Fixed,
                // Rows.Count).
                for(int r = cellRange.TopRow; r <=  cellRange.BottomRow; r++ )
                {
                    if (Rows.Fixed <= r && r < Rows.Count)
                    {
                        Row row = rows[r];
                        if (row != null)
                        {
                            // A range can cover either the row that owns the details or the detail
                            // row itself. A DetailRow is mapped to its Parent, so both cases
                            // toggle the same RowWithDetails. Rows of any other type are left
                            // untouched.
                            RowWithDetails newRow = row as RowWithDetails;
                            if (newRow == null)
                            {
                                newRow = (row as DetailRow)?.Parent;
                            }
                            if (newRow != null)
                            {
                                newRow.Collapsed = collapsed;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires after the current cell changes (<see cref="C1FlexGridBase.Row"/> and <see cref="C1FlexGridBase.Col"/> properties).
        /// </summary>
        [C1Description("RowColChange", "Fires after the current cell changes (Row and Col properties).")]
        public event EventHandler RowColChange;

        /// <summary>
        /// Raises the RowColChange event.
        /// </summary>
        protected internal virtual void OnRowColChange(EventArgs e)
        {
            // This is the snapshot pattern again. _selChangedRowColChanged reports whether a
            // RowColChange handler changed the selection.
            int c1 = Selection.c1;
            int c2 = Selection.c2;
            int r1 = Selection.r1;
            int r2 = Selection.r2;

            if (RowColChange != null && !_selModeChanging)
                RowColChange(this, e);

            _selChangedRowColChanged = false;
            if (c1 != Selection.c1 || c2 != Selection.c2 || r1 != Selection.r1 || r2 != Selection.r2)
                _selChangedRowColChanged = true;
        }

        /// <summary>
        /// Fires after the selection changes (<see cref="C1FlexGridBase.Row"/>, <see cref="C1FlexGridBase.Col"/>, <see cref="C1FlexGridBase.RowSel"/>,
        /// <see cref="C1FlexGridBase.ColSel"/> properties).
        /// </summary>
        [C1Description("SelChange", "Fires after the selection changes (Row, Col, RowSel, ColSel properties).")]
        public event EventHandler SelChange;

        /// <summary>
        /// Raises the SelChange event.
        /// </summary>
        protected internal virtual void OnSelChange(EventArgs e)
        {
            if (SelChange != null && !_selModeChanging)
                SelChange(this, e);

            // The accessibility focus event is sent only when focus is inside the grid. The
            // selection event is sent regardless, even when SelChange itself was suppressed.
            if (ContainsFocus)
                AccessibilityNotifyClients(AccessibleEvents.Focus, Row, Col);

            AccessibilityNotifyClients(AccessibleEvents.Selection, Row, Col);
        }

        /// <summary>
        /// Fires before the current cell changes (<see cref="C1FlexGridBase.Row"/> and <see cref="C1FlexGridBase.Col"/> properties).
        /// </summary>
        [C1Description("LeaveCell", "Fires before the current cell changes (Row and Col properties).")]
        public event EventHandler LeaveCell;

        /// <summary>
        /// Raises the LeaveCell event.
        /// </summary>
        protected internal virtual void OnLeaveCell(EventArgs e)
        {
            // LeaveCell is not gated by _selModeChanging, unlike the selection events.
            // _selChangedLeaveCell is therefore recomputed on every call.
            int c1 = Selection.c1;
            int c2 = Selection.c2;
            int r1 = Selection.r1;
            int r2 = Selection.r2;

            if (LeaveCell != null)
                LeaveCell(this, e);

            _selChangedLeaveCell = false;
            if (c1 != Selection.c1 || c2 != Selection.c2 || r1 != Selection.r1 || r2 != Selection.r2)
                _selChangedLeaveCell = true;
        }

        /// <summary>
        /// Fires after the current cell changes (<see cref="C1FlexGridBase.Row"/> and <see cref="C1FlexGridBase.Col"/> properties).
        /// </summary>
        [C1Description("EnterCell", "Fires after the current cell changes (Row and Col properties).")]
        public event EventHandler EnterCell;

        /// <summary>
        /// Raises the EnterCell event.
        /// </summary>
        protected internal virtual void OnEnterCell(EventArgs e)
        {
            // EnterCell is also raised during a selection-mode change. _selChangedEnterCell tells
            // whether a handler moved the selection.
            int c1 = Selection.c1;
            int c2 = Selection.c2;
            int r1 = Selection.r1;
            int r2 = Selection.r2;

            if (EnterCell != null)
                EnterCell(this, e);

            _selChangedEnterCell = false;
            if (c1 != Selection.c1 || c2 != Selection.c2 || r1 != Selection.r1 || r2 != Selection.r2)
                _selChangedEnterCell = true;
        }

        /// <summary>
        /// Fires after an editable cell is selected.
        /// </summary>
        [C1Description("BeforeEdit", "Fires after an editable cell is selected.")]
        public event RowColEventHandler BeforeEdit;

        /// <summary>
        /// Raises the BeforeEdit event.
        /// </summary>
        protected internal virtual void OnBeforeEdit(RowColEventArgs e)
        {
            // _inBeforeEdit is true only while BeforeEdit handlers are running.
            _inBeforeEdit = true;
            if (BeforeEdit != null)
                BeforeEdit(this, e);
            _inBeforeEdit = false;
        }

        /// <summary>
        /// Fires before the control enters edit mode.
        /// </summary>
        [C1Description("StartEdit", "Fires before the control enters edit mode.")]
        public event RowColEventHandler StartEdit;

        /// <summary>
        /// Raises the StartEdit event.
        /// </summary>
        protected internal virtual void OnStartEdit(RowColEventArgs e)
        {
            if (StartEdit != null)
                StartEdit(this, e);
        }

        /// <summary>
        /// Fires after a cell has been edited.
        /// </summary>
        [C1Description("AfterEdit", "Fires after a cell has been edited.")]
        public event RowColEventHandler AfterEdit;

        /// <summary>
        /// Raises the AfterEdit event.
        /// </summary>
        protected internal virtual void OnAfterEdit(RowColEventArgs e)
        {
            if (AfterEdit != null)
                AfterEdit(this, e);
        }

        /// <summary>
        /// Fires after the control leaves edit mode.
        /// </summary>
        [C1Description("LeaveEdit", "Fires after the control leaves edit mode.")]
        public event RowColEventHandler LeaveEdit;

        /// <summary>
        /// Raises the LeaveEdit event.
        /// </summary>
        protected internal virtual void OnLeaveEdit(RowColEventArgs e)
        {
            // Editor validation state for the cell is reset before LeaveEdit handlers run, so they
            // see the cell without a pending validation error.
            ResetEditorValidation(e.Row, e.Col);

            if (LeaveEdit != null)
                LeaveEdit(this, e);
        }

        /// <summary>
        /// Fires after the user clicks a cell button.
        /// </summary>
        [C1Description("CellButtonClick", "Fires after the user clicks a cell button.")]
        public event RowColEventHandler CellButtonClick;
        #endregion
    }
}

using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using C1.Util.Licensing;
using C1.FlexPivot;
using C1.WPF.Grid;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using C1.WPF.Pivot.Resources;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// <see cref="FlexPivotGrid"/> is a <see cref="FlexGrid"/> with <see cref="C1FlexPivotEngine"/>
    /// capabilities.
    /// </summary>
    public class FlexPivotGrid : FlexGrid
    {
        private const int DEFAULT_COL_WIDTH = 90;
        //----------------------------------------------------
        #region ** fields

        // collapsed/expanded images
        private static BitmapImage _bmpCollapsed;
        private static BitmapImage _bmpExpanded;
        // Dependency property
        /// <summary>
        /// Identifies the <see cref="ShowDetailOnRightClick"/> dependency property.
        /// </summary>
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowDetailOnRightClickProperty;
        /// <summary>
        /// Identifies the <see cref="ItemsSource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty;
        /// <summary>
        /// Identifies the <see cref="SubtotalBackground"/> dependency property.
        /// </summary>
        [DefaultValue(typeof(SolidColorBrush), "#ffdce6fa")]
        public static readonly DependencyProperty SubtotalBackgroundProperty;
        /// <summary>
        /// Identifies the <see cref="CollapsibleSubtotals"/> dependency property.
        /// </summary>
        [DefaultValue(true)]
        public static readonly DependencyProperty CollapsibleSubtotalsProperty;
        #endregion

        //----------------------------------------------------
        #region ** theming
        static FlexPivotGrid()
        {
            ShowDetailOnRightClickProperty = DependencyProperty.Register("ShowDetailOnRightClick", typeof(bool), typeof(FlexPivotGrid),
                new PropertyMetadata(true));

            ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(FlexPivotPanel), typeof(FlexPivotGrid),
                new PropertyMetadata(OnItemsSourcePropertyChanged));

            SubtotalBackgroundProperty = DependencyProperty.Register("SubtotalBackground",
                typeof(System.Windows.Media.Brush),
                typeof(FlexPivotGrid),
                new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 220, 230, 250)), OnSubtotalBackgroundPropertyChanged));

            CollapsibleSubtotalsProperty = DependencyProperty.Register("CollapsibleSubtotals", typeof(bool),
                typeof(FlexPivotGrid),
                new PropertyMetadata(true, OnCollapsibleSubtotalsPropertyChanged));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlexPivotGrid), new FrameworkPropertyMetadata(typeof(FlexGrid)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexPivotGrid"/> class.
        /// </summary>
        public FlexPivotGrid()
        {
            SetCustomDefaultValues();
        }

        private void SetCustomDefaultValues()
        {
            LicenseHelper.Validate(typeof(FlexPivotGrid), this);

            // The images are static and loaded by the first grid created. ImageCell reads them, so
            // they must exist before any cell is built.
            if (_bmpCollapsed == null)
            {
                _bmpCollapsed = CreateImageSource("collapsed");
                _bmpExpanded = CreateImageSource("expanded");
            }

            IsReadOnly = true;
            HeadersVisibility = GridHeadersVisibility.All;
            GridLinesVisibility = GridLinesVisibility.All;
            RowHeaderGridLinesVisibility = GridLinesVisibility.All;
            AllowDragging = GridAllowDragging.None;
            CellFactory = new FlexPivotCellFactory();
            SelectionMode = GridSelectionMode.CellRange;
            // The base members are set here because the hiding properties below expose only fixed
            // getters.
            base.ShowSelectionMenu = false;
            base.NewRowPosition = GridNewRowPosition.Bottom;
            MergeManager = new FlexPivotGridMergeManager();
            // The style is looked up under the FlexGrid key, so the pivot grid takes FlexGrid's
            // theme style.
            SetResourceReference(StyleProperty, typeof(FlexGrid));
        }

        static BitmapImage CreateImageSource(string name)
        {
            // fix pack reference
            string strAssemblyName = Assembly.GetExecutingAssembly().FullName.Split(',')[0];
            // The pack URI is built from this assembly's short name, so Resources/<name>.png
            // resolves from this assembly whichever application hosts it.
            name = string.Format("/{0};component/Resources/{1}.png", strAssemblyName, name);

            // create image
            BitmapImage bmp = new BitmapImage();
            bmp.CreateOptions = BitmapCreateOptions.None;
            bmp.BeginInit();
            bmp.UriSource = new Uri(name, UriKind.Relative);
            bmp.EndInit();
            return bmp;
        }
        #endregion

        //----------------------------------------------------
        #region ** public

        /// <summary>
        /// Shows detail for the value in the given column and row.
        /// </summary>
        /// <param name="row">Index of the aggregate row.</param>
        /// <param name="col">Index of the aggregated column.</param>
        public void ShowDetail(int row, int col)
        {
            C1FlexPivotEngine engine = ItemsSource.FlexPivotEngine;
            DataTable tb = engine.FlexPivotTable;
            GridRow gridRow = Rows[row];
            DataRow dtRow;
            // Same positional fallback as in UpdateHeaders. This also requires ItemsSource to be
            // set.
            if (!TryGetDataRow(gridRow, out dtRow))
            {
                dtRow = tb.Rows[row];
            }
            IList detail = engine.GetDetail(dtRow, engine.FlexPivotTable.Columns[col]);

            // create grid to show detail
            FlexGrid flg = new FlexGrid();
            flg.ItemsSource = detail;
            flg.IsReadOnly = true;
            flg.SelectionMode = GridSelectionMode.Row;
            foreach (GridColumn c in flg.Columns)
            {
                // A column whose binding has no matching engine field keeps its default header;
                // the lookup failure is swallowed.
                try
                {
                    string binding = c.Binding;
                    c.Header = engine.Fields[binding].Caption;
                }
                catch { }
            }
            // show detail
            Window wnd = new Window();
            wnd.FontFamily = FontFamily;
            wnd.FontSize = FontSize;
            // The {1:n0} part formats the row count with group separators, e.g. 1234 becomes
            // "1,234" in an en-US culture.
            wnd.Title = string.Format("{0} {1:n0} {2}", C1.WPF.Pivot.Resources.Resources.DetailView, flg.Rows.Count, C1.WPF.Pivot.Resources.Resources.Items);
            wnd.Content = flg;
            wnd.Width = 600;
            wnd.Height = 400;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // ShowDialog is modal, so the call returns only after the detail window is closed.
            wnd.ShowDialog();
        }

        /// <summary>
        /// Collapses all subtotal columns. 
        /// </summary>
        public void CollapseAllCols()
        {
            this.CollapseExpandAllCols(false);
        }
        /// <summary>
        /// Collapses all subtotal rows. 
        /// </summary>
        public void CollapseAllRows()
        {
            this.CollapseExpandAllRows(false);
        }
        /// <summary>
        /// Expands all subtotal columns. 
        /// </summary>
        public void ExpandAllCols()
        {
            this.CollapseExpandAllCols(true);
        }
        /// <summary>
        /// Expands all subtotal rows. 
        /// </summary>
        public void ExpandAllRows()
        {
            this.CollapseExpandAllRows(true);
        }
        #endregion

        //----------------------------------------------------
        #region ** hiding non-pivot interface elements
        /// <summary>
        /// Remove/expose <b>AddNew</b> from non-pivot API list
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool AllowAddNew
        {
            // The getter always returns false and there is no setter, so callers cannot enable
            // adding rows through this type.
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Remove/expose <b>NewRowPosition</b> from non-pivot API list
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new GridNewRowPosition NewRowPosition
        {
            get
            {
                return GridNewRowPosition.Bottom;
            }
        }
        /// <summary>
        /// Remove/expose <b>ShowSelectionMenu</b> from non-pivot API list
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ShowSelectionMenu
        {
            get
            {
                return false;
            }
        }
        #endregion

        //----------------------------------------------------
        #region ** overrides
        /// <summary>
        /// When user right clicks on cell, grid displays drill-down dialog.
        /// </summary>
        /// <param name="e">Router event arguments.</param>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // forward
            base.OnMouseRightButtonDown(e);

            // display detail window
            if (!e.Handled && ShowDetailOnRightClick)
            {
                // The press is marked handled so it goes no further. The detail window opens on
                // the matching button-up instead.
                e.Handled = true;
            }
        }
        /// <summary>
        /// When user right clicks on cell, grid displays drill-down dialog.
        /// </summary>
        /// <param name="e">Router event arguments.</param>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            // forward
            base.OnMouseRightButtonUp(e);

            // display detail window
            if (!e.Handled && ShowDetailOnRightClick)
            {
                e.Handled = true;
                GridHitTestInfo hti = HitTest(e);
                if (hti.Row > -1 && hti.Column > -1)
                {
                    // Only data cells open the detail view; header clicks are ignored. The cell is
                    // selected first so it shows as the source of the dialog.
                    if (hti.CellType == GridCellType.Cell)
                    {
                        Select(hti.Row, hti.Column, false, false);
                        ShowDetail(hti.Row, hti.Column);
                    }
                }
            }
        }
        #endregion

        //----------------------------------------------------
        #region ** pivot panel events
        // ** pivot panel events

        void FlexPivotPanel_Updating(object sender, EventArgs e)
        {
            // give the flexpivot panel a chance to update the engine without causting a bunch
            // of binding events on this object
            ItemsSource.FlexPivotEngine.FlexPivotDefaultView.ListChanged -= new ListChangedEventHandler(DefaultView_ListChanged);
            // Unbinding while the panel updates the engine keeps each intermediate engine change
            // from rebinding the grid.
            base.ItemsSource = null;
        }
        void FlexPivotPanel_Updated(object sender, EventArgs e)
        {
            // give the pivot panel a chance to update the engine before we update the grid
            base.ItemsSource = ItemsSource.FlexPivotEngine.FlexPivotDefaultView;
            // Updated re-attaches the handler that Updating removed, so the pair keeps a single
            // ListChanged subscription.
            ItemsSource.FlexPivotEngine.FlexPivotDefaultView.ListChanged += new ListChangedEventHandler(DefaultView_ListChanged);

            // update the grid
            UpdateGrid();
        }
        private void DefaultView_ListChanged(object sender, ListChangedEventArgs e)
        {
            // rebind unless the view was reset
            if (e.ListChangedType != ListChangedType.Reset)
            {
                // Setting null and then the view again makes the grid regenerate its rows and
                // columns. On Reset this step is skipped, but headers are still rebuilt below.
                base.ItemsSource = null;
                base.ItemsSource = ItemsSource.FlexPivotEngine.FlexPivotDefaultView;
            }

            // update grid
            UpdateGrid();
        }
        private void OnItemsSourceChanged(FlexPivotPanel oldValue)
        {
            // unhook previous
            if (oldValue != null)
            {
                // Unhooked so a panel no longer shown cannot rebind this grid. The grid is only
                // bound to the new panel's view on that panel's next Updated.
                oldValue.Updating -= new EventHandler(FlexPivotPanel_Updating);
                oldValue.Updated -= new EventHandler(FlexPivotPanel_Updated);
            }

            // hook new
            if (ItemsSource != null)
            {
                ItemsSource.Updating += new EventHandler(FlexPivotPanel_Updating);
                ItemsSource.Updated += new EventHandler(FlexPivotPanel_Updated);
            }
        }

        // ** internal

        private void OnCollapsibleSubtotalsChanged(bool oldValue)
        {
            Refresh();
        }
        private void OnSubtotalBackgroundChanged(System.Windows.Media.Brush oldValue)
        {
            Refresh();
        }
        private void UpdateGrid()
        {
            // Order matters. SetupHeaders sizes the header panels that UpdateHeaders fills, and
            // MergeHeaders compares the captions UpdateHeaders wrote.
            SetupHeaders();
            UpdateHeaders();
            MergeHeaders();
            AllowMerging = GridAllowMerging.All; // changed after setting up headers, needed to allow merge manager to work
            this.Refresh();
        }
        private void SetupHeaders()
        {
            C1FlexPivotEngine engine = ItemsSource.FlexPivotEngine;

            // headers -- make sure we have one row for each columns field and one column for each rows field
            GridPanel p = ColumnHeaders;

            using (p.Rows.DisableAnimations())
            {
                p.Rows.Clear();
                // Math.Max keeps at least one header row even when no column fields are set. The
                // same rule applies to row-header columns below.
                for (int i = 0; i < Math.Max(engine.ColumnFields.Count, 1); i++)
                {
                    p.Rows.Add(new GridRow() { AllowMerging = true });
                }
                // The extra header row below the column-field rows holds the value-field captions
                // (see GetKeyCaption). It exists only when several value fields would share each
                // group.
                if (engine.ValueFields.Count > 1 && engine.ColumnFields.Count > 0)
                {
                    p.Rows.Add(new GridRow());
                }
            }

            p = this.RowHeaders;

            using (p.Columns.DisableAnimations())
            {
                p.Columns.Clear();
                for (int i = 0; i < Math.Max(engine.RowFields.Count, 1); i++)
                {
                    p.Columns.Add(new GridColumn() { AllowMerging = true });
                }

                // clear cells in upper left corner
                for (int r = 0; r < this.TopLeftCells.Rows.Count; r++)
                {
                    for (int c = 0; c < TopLeftCells.Columns.Count; c++)
                    {
                        TopLeftCells[r, c] = null;
                    }
                }
            }
        }
        private void UpdateHeaders()
        { 
            C1FlexPivotEngine engine = ItemsSource.FlexPivotEngine;
            DataTable tb = engine.FlexPivotTable;
            Dictionary<DataRow, bool> totalRows = engine.GetTotalRows();
            Dictionary<DataColumn, bool> totalCols = engine.GetTotalColumns();

            // row field name in row of headers
            for (int i = 0; i < engine.RowFields.Count; i++)
            {
                double w = engine.RowFields[i].Width;
                // A negative field width is treated as unset and falls back to DEFAULT_COL_WIDTH
                // (90).
                if (w < 0) w = DEFAULT_COL_WIDTH;
                TopLeftCells.Columns[i].Width = new GridLength(w);
            }

            // column field names in columns (one row for each field)
            for (int c = 0; c < tb.Columns.Count; c++)
            {
                // is this a subtotal/grand total
                bool isTotal = totalCols.ContainsKey(tb.Columns[c]);

                // get the key info object
                C1FlexPivotKey key = engine.GetFlexPivotKey(tb.Columns[c]);
                // Columns without a pivot key repeat the table column name in every header row,
                // which then merges into one vertical header.
                if (key == null)
                {
                    // column header contains column name (usually 'grand total')
                    for (int r = 0; r < this.ColumnHeaders.Rows.Count; r++)
                    {
                        this.ColumnHeaders[r, c] = tb.Columns[c].ColumnName;
                    }
                }
                else // column header contains field name and value
                {
                    var valueField = engine.GetFlexPivotKey(tb.Columns[c]).ValueField;
                    // The grid may have fewer columns than the pivot table, so formatting and
                    // captions are applied only to columns that exist.
                    if (Columns.Count > c)
                    {
                        GridColumn gridColumn = Columns[c];
                        if (valueField != null)
                        {
                            // Date/time value fields get an empty format, so the field's
                            // numeric-style format string is not applied to dates.
                            gridColumn.Format = (valueField.Type == typeof(DateTime) || valueField.Type == typeof(DateTime?))
                                ? string.Empty
                                : valueField.Format;
                        }

                        for (int r = 0; r < this.ColumnHeaders.Rows.Count; r++)
                        {
                            this.ColumnHeaders[r, c] = GetKeyCaption(key, r);
                        }
                        gridColumn.HeaderHorizontalAlignment = HorizontalAlignment.Center;
                        if (isTotal)
                        {
                            gridColumn.Background = GetSubtotalBrush(key);
                        }
                    }
                }
            }

            // row field names in rows (one column for each field)
            for (int r = 0; r < this.RowHeaders.Rows.Count; r++)
            {
                GridRow gridRow = this.RowHeaders.Rows[r];
                DataRow dtRow;
                // Falls back to the table row at the same position when the grid row's item is not
                // a wrapped DataRowView.
                if (!TryGetDataRow(gridRow, out dtRow))
                {
                    dtRow = tb.Rows[r];
                }

                // is this a subtotal/grand total
                bool isTotal = totalRows.ContainsKey(dtRow);

                // get the key info object
                C1FlexPivotKey key = engine.GetFlexPivotKey(dtRow);
                for (int c = 0; c < this.TopLeftCells.Columns.Count; c++)
                {
                    this.RowHeaders[r, c] = GetKeyCaption(key, c);
                }

                if (isTotal)
                {
                    gridRow.Background = GetSubtotalBrush(key);
                }
            }

            // add field captions to the upper left cells
            if (this.TopLeftCells.Rows.Count > 0)
            {
                int row = this.TopLeftCells.Rows.Count - 1;
                for (int c = 0; c < engine.RowFields.Count; c++)
                {
                    this.TopLeftCells[row, c] = engine.RowFields[c].GetCaption();
                }
            }
        }
        private bool TryGetDataRow(GridRow row, out DataRow dtRow)
        {
            try
            {
                // The data item is read through dynamic. A missing __item member, or a value that
                // is not a DataRowView (drView null), throws and is reported as false instead of
                // propagating.
                object data = row.DataItem;
                dynamic tmp = data;
                var drView = tmp.__item as DataRowView;
                dtRow = drView.Row;
                return true;
            }
            catch
            {
                dtRow = null;
                return false;
            }
        }

        static string GetKeyCaption(C1FlexPivotKey key, int index)
        {
            // Index is the header row or column position. Positions within the key's values show
            // that value. The position equal to Fields.Count shows the value-field caption. Later
            // positions show "Subtotal" when the key has values, or "Total" when it has none.
            if (index < key.Values.Length)
            {
                return key.GetFormattedValue(index);
            }
            else if (index == key.Fields.Count && key.ValueField != null)
            {
                return key.ValueField.GetCaption();
            }
            else if (key.Values.Length > 0)
            {
                return C1.WPF.Pivot.Resources.Resources.Subtotal;
            }
            else
            {
                return C1.WPF.Pivot.Resources.Resources.Total;
            }
        }
        private Brush GetSubtotalBrush(C1FlexPivotKey key)
        {
            SolidColorBrush scb = this.SubtotalBackground as SolidColorBrush;
            if (scb != null)
            {
                // A new brush is built so the opacity change does not alter the brush held by
                // SubtotalBackground, which every subtotal row and column shares. Non-solid
                // brushes are returned as they are, with no depth tint.
                scb = new SolidColorBrush(scb.Color);
                // Deeper subtotals get a lighter tint. Zero key values (grand total) give opacity
                // 1, one value gives 0.5, and two give 0.33.
                scb.Opacity = 1.0 / (key.Values.Length + 1);
                return scb;
            }
            return this.SubtotalBackground;
        }
        private void MergeHeaders()
        {
            // get data range objects
            C1FlexPivotEngine engine = ItemsSource.FlexPivotEngine;
            Dictionary<DataRow, bool> totalRows = engine.GetTotalRows();
            Dictionary<DataColumn, bool> totalCols = engine.GetTotalColumns();
            DataTable tb = engine.FlexPivotTable;

            // get dictionaries
            var mergeManager = this.MergeManager as FlexPivotGridMergeManager;
            var mc = mergeManager.RowHeaders;
            var mr = mergeManager.ColumnHeaders;

            // enable merging on all columns in the row headers
            mc.Clear();

            var p = this.RowHeaders;
            for (int c = 0; c < p.Columns.Count; c++)
            {
                for (int r = 0; r < p.Rows.Count; r++)
                {
                    // tb.Rows[r] is looked up by header row position, so this relies on row r of
                    // the headers matching row r of the pivot table. Total rows span across the
                    // remaining header columns, and other rows span down over repeated values.
                    var rg = totalRows.ContainsKey(tb.Rows[r])
                        ? GetHorizontalRange(p, r, c) // total rows: merge horizontally
                        : GetVerticalRange(p, r, c); // non total rows (merge vertically)
                    if (!rg.IsSingleCell)
                    {
                        mc.Add(rg, true);
                        // Skips the rows already inside this range. The loop increment then moves
                        // on to the first row after it, so ranges added to mc never overlap.
                        r = rg.Row2;
                    }
                }
            }

            // enable merging on the column headers
            mr.Clear();
            // With no pivot columns there is nothing to merge, and tb.Columns[c] below would be
            // out of range.
            if (tb.Columns.Count == 0)
            {
                return;
            }
            p = this.ColumnHeaders;
            for (int r = 0; r < p.Rows.Count; r++)
            {
                for (int c = 0; c < p.Columns.Count; c++)
                {
                    var col = tb.Columns[c];
                    bool isTotalCol = totalCols.ContainsKey(col);
                    // With a single value field, a total column shows the same caption in every
                    // header row, so it merges down. Other columns merge across where neighbouring
                    // columns share a caption.
                    var rg = isTotalCol && engine.ValueFields.Count == 1
                        ? GetVerticalRange(p, r, c) // total columns: merge vertically
                        : GetHorizontalRange(p, r, c); // non total columns: merge horizontally
                    // total column for multiple value fields, merge horizontally
                    if (rg.IsSingleCell && isTotalCol && engine.ValueFields.Count > 1)
                    {
                        rg = GetHorizontalRange(p, r, c);
                    }
                    if (!rg.IsSingleCell)
                    {
                        mr.Add(rg, true);
                        // Skips the columns already covered so each merged range in mr is added
                        // once and none overlap.
                        c = rg.Column2;
                    }
                }
            }
        }
        static GridCellRange GetVerticalRange(GridPanel p, int r, int c)
        {
            // get cell range merging vertically
            GridCellRange cr = new GridCellRange(r, c);
            object obj = p[r, c];
            for (int i = r + 1; i < p.Rows.Count; i++)
            {
                if (!object.Equals(obj, p[i, c])) break;
                cr.Row2 = i;
            }
            return cr;
        }
        static GridCellRange GetHorizontalRange(GridPanel p, int r, int c)
        {
            // get cell range merging horizontally
            GridCellRange cr = new GridCellRange(r, c);
            object obj = p[r, c];
            for (int j = c + 1; j < p.Columns.Count; j++)
            {
                if (!object.Equals(obj, p[r, j])) break;
                cr.Column2 = j;
            }
            return cr;
        }
        #endregion

        //----------------------------------------------------
        #region ** C1FlexPivotComponent 
        /// <summary>
        /// Sorts the columns in the grid using the specified <see cref="IComparer{GridColumn}"/>.
        /// </summary>
        /// <param name="compare">Comparer to use when sorting the columns.</param>
        public void SortColumns(IComparer<GridColumn> compare)
        {
            var cols = new List<GridColumn>();
            for (int c = 0; c < Columns.Count; c++)
            {
                cols.Add(Columns[c]);
            }
            // List.Sort is not stable, so items the comparer treats as equal may change order.
            cols.Sort(compare);

            Columns.Clear();
            for (int c = 0; c < cols.Count; c++)
            {
                Columns.Add(cols[c]);
            }
        }

        /// <summary>
        /// Sorts the rows in the grid using the specified <see cref="IComparer{GridRow}"/>.
        /// </summary>
        /// <param name="compare">Comparer to use when sorting the rows.</param>
        public void SortRows(IComparer<GridRow> compare)
        {
            var rows = new List<GridRow>();
            for (int r = 0; r < Rows.Count; r++)
            {
                rows.Add(Rows[r]);
            }
            // List.Sort is not stable, so rows the comparer treats as equal may change order.
            rows.Sort(compare);

            Rows.Clear();
            for (int r = 0; r < rows.Count; r++)
            {
                Rows.Add(rows[r]);
            }
        }

        internal bool RangeHasCollapsedRows(GridCellRange rg)
        {
            // True if any row in the range is hidden. The expander uses this to show its collapsed
            // image.
            for (int r = rg.Row; r <= rg.Row2; r++)
            {
                if (!Rows[r].IsVisible)
                {
                    return true;
                }
            }
            return false;
        }

        private void CollapseExpandRows(GridCellRange range, bool expand)
        {
            // if user held control, expand/collapse all groups of this level
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                // With Ctrl held, every group at the clicked header column is processed, walking
                // from the top with Row2 + 1 until GetMergedRows returns null.
                range = GetMergedRows(0, range.Column);
                while (range != null)
                {
                    CollapseExpandRowsInternal(range, expand);
                    range = GetMergedRows(range.Row2 + 1, range.Column);
                }
            }
            // just expand/collapse 1 level
            else
            {
                CollapseExpandRowsInternal(range, expand);
            }
        }

        private void CollapseExpandRowsInternal(GridCellRange range, bool expand)
        {
            // if there's only one row, do nothing
            if (range.Row >= range.Row2) return;

            // collapse/expand the rows
            for (int r = range.Row; r < range.Row2; r++)
            {
                Rows[r].IsVisible = expand;
            }

            // fire the event
            var e = new GroupCellEventArgs(range, CollapseExpandAction.Row);
            // Raised after visibility has changed, for the whole clicked range, before any nested
            // expansion.
            if (expand) OnExpaned(e);
            else OnCollapsed(e);

            // if this is being expanded, and there's any columns in the row-headers to the right
            // of the merged-range, and we are clicking on a subtotal row of that merged-range
            // then do this same expand operation on the sub row-group in that merged-range
            if (expand && range.Column < RowHeaders.Columns.Count - 1)
            {
                int row2 = range.Row2;
                int col = range.Column + 1;
                // After each recursive call, range holds the sub-group just handled, so the next
                // iteration starts at the row after that sub-group ends. This walks each sub-group
                // of the next header column once until row2.
                for (int row = range.Row; row <= row2; row = range.Row2, row ++)
                {
                    range = GetMergedRows(row, col);
                    CollapseExpandRowsInternal(range, expand);
                }

            }
        }

        // gets the merged-range of rows in this grid within the specified range
        // includes all columns to the right of this range in the row-headers
        private GridCellRange GetMergedRows(int row, int col)
        {
            // Null past the last row is what ends the group-walking loops.
            if (row >= Rows.Count) return null;

            // start with range that spans from given row to the right
            var range = new GridCellRange(row, col);
            // The range grows up and down while RowHeaders holds an equal caption in column col.
            // Adjacent null cells count as equal.
            object value = RowHeaders[row, col];

            // extend range up
            for (int r = row - 1; r >= 0; r--)
            {
                object current = RowHeaders[r, col];
                if (!object.Equals(value, current)) break;
                range.Row = r;
            }

            // and down
            for (int r = row + 1; r < Rows.Count; r++)
            {
                object current = RowHeaders[r, col];
                if (!object.Equals(value, current)) break;
                range.Row2 = r;
            }

            // return merged range
            return range;
        }

        internal bool RangeHasCollapsedCols(GridCellRange rg)
        {
            for (int c = rg.Column; c <= rg.Column2; c++)
            {
                if (!Columns[c].IsVisible)
                {
                    return true;
                }
            }
            return false;
        }

        private void CollapseExpandAllCols(bool expand)
        {

            // Acts only when column subtotals are shown and there are at least two column fields.
            // The last level is skipped because it has no sub-groups to fold.
            if (CollapsibleSubtotals && ItemsSource != null && ItemsSource.FlexPivotEngine.ColumnFields.Count > 1 && ItemsSource.FlexPivotEngine.ShowTotalsColumns == ShowTotals.Subtotals)
            {
                for (int j = 0; j < ItemsSource.FlexPivotEngine.ColumnFields.Count - 1; j++)
                {
                    var range = GetMergedCols(j, 0);
                    while (range != null)
                    {
                        CollapseExpandColsInternal(range, expand);
                        range = GetMergedCols(range.Row, range.Column2 + 1);
                    }
                }
            }
        }

        private void CollapseExpandAllRows(bool expand)
        {
            // Acts only when row subtotals are shown and there are at least two row fields. The
            // last level is skipped because it has no sub-groups to fold.
            if (CollapsibleSubtotals && ItemsSource != null && ItemsSource.FlexPivotEngine.RowFields.Count > 1 && ItemsSource.FlexPivotEngine.ShowTotalsRows == ShowTotals.Subtotals)
            {
                for (int j = 0; j < ItemsSource.FlexPivotEngine.RowFields.Count - 1; j++)
                {
                    var range = GetMergedRows(0, j);
                    while (range != null)
                    {
                        CollapseExpandRowsInternal(range, expand);
                        range = GetMergedRows(range.Row2 + 1, range.Column);
                    }
                }
            }
        }

        private void CollapseExpandCols(GridCellRange range, bool expand)
        {
            // if user held control, expand/collapse all groups of this level
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                // Ctrl applies the action to every group in the clicked header row, walking left
                // to right until GetMergedCols returns null past the last column.
                range = GetMergedCols(range.Row, 0);
                while (range != null)
                {
                    CollapseExpandColsInternal(range, expand);
                    range = GetMergedCols(range.Row, range.Column2 + 1);
                }
            }
            // just expand/collapse 1 level
            else
            {
                CollapseExpandColsInternal(range, expand);
            }
        }

        private void CollapseExpandColsInternal(GridCellRange range, bool expand)
        {
            // if there's only one column, do nothing
            if (range.Column >= range.Column2) return;

            // collapse/expand the columns
            var engine = ItemsSource.FlexPivotEngine;
            int vf = engine.ValueFields.Count;
            int end = range.Column2 - vf;
            // Only range.Column through Column2 - vf change visibility, so the last vf columns of
            // the group (one per value field) stay visible. Example: range 2..9 with 2 value
            // fields hides or shows 2..7 and keeps 8 and 9.
            for (int c = range.Column; c <= end; c++)
            {
                Columns[c].IsVisible = expand;
            }

            // fire the event
            var e = new GroupCellEventArgs(range, CollapseExpandAction.Column);
            if (expand) OnExpaned(e);
            else OnCollapsed(e);

            // if this is being expanded, and there's any rows in the column-headers to the bottom
            // of the merged-range, and we are clicking on a subtotal column of that merged-range
            // then do this same expand operation on the sub column-group in that merged-range
            if (expand && range.Row < ColumnHeaders.Rows.Count - 1)
            {
                int col2 = range.Column2;
                int row = range.Row + 1;
                // Same stepping as the row case: range is reassigned to the sub-group handled, so
                // col jumps past it before the next sub-group of the next header row is looked up.
                for (int col = range.Column; col <= col2; col = range.Column2, col ++)
                {
                    range = GetMergedCols(row, col);
                    CollapseExpandColsInternal(range, expand);
                }
            }
        }

        // gets the merged-range of cols in this grid within the specified range
        // includes all rows to the bottom of this range in the column-headers
        private GridCellRange GetMergedCols(int row, int col)
        {
            // Null past the last column is what ends the group-walking loops.
            if (col >= Columns.Count) return null;

            var range = new GridCellRange(row, col);
            var value = ColumnHeaders[range.Row, range.Column];

            for (int c = col - 1; c >= 0; c--)
            {
                var current = ColumnHeaders[row, c];
                if (!object.Equals(value, current)) break;
                range.Column = c;
            }

            for (int c = col + 1; c < Columns.Count; c++)
            {
                var current = ColumnHeaders[row, c];
                if (!object.Equals(value, current)) break;
                range.Column2 = c;
            }
            return range;
        }
        //----event
        // ** collapsed/expanded events
        /// <summary>
        /// Occurs after detail data have been hidden either horizontally or vertically.
        /// </summary>
        public event EventHandler<GroupCellEventArgs> Collapsed;
        private void OnCollapsed(GroupCellEventArgs e)
        {
            if (Collapsed != null)
            {
                Collapsed(this, e);
            }
        }

        /// <summary>
        /// Occurs when detail data has been displayed either horizontally or vertically.
        /// </summary>
        public event EventHandler<GroupCellEventArgs> Expaned;
        private void OnExpaned(GroupCellEventArgs e)
        {
            if (Expaned != null)
            {
                Expaned(this, e);
            }
        }
        #endregion

        #region pulic properties

        // ** object model
        /// <summary>
        /// Gets or sets a value indicating whether the row detail dialog is
        /// displayed when the user right clicks a grid row.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowDetailOnRightClick
        {
            get
            {
                return (bool)GetValue(ShowDetailOnRightClickProperty);
            }
            set
            {
                SetValue(ShowDetailOnRightClickProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="FlexPivotPanel"/> used to generate the 
        /// content of the grid.
        /// </summary>
        public FlexPivotPanel ItemsSource
        {
            get { return (FlexPivotPanel)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fpg = d as FlexPivotGrid;
            var oldValue = (FlexPivotPanel)e.OldValue;

            // call overridable
            fpg.OnItemsSourceChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the brush used to paint the background of pivot grid subtotals.
        /// </summary>
        [DefaultValue(typeof(SolidColorBrush), "#ffdce6fa")]
        public Brush SubtotalBackground
        {
            get { return (Brush)GetValue(SubtotalBackgroundProperty); }
            set { SetValue(SubtotalBackgroundProperty, value); }
        }
        private static void OnSubtotalBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as FlexPivotGrid;
            var oldValue = (Brush)e.OldValue;
            // call overridable
            grid.OnSubtotalBackgroundChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets a value indicating whether user can collapse subtotal columns by clicking on an expander.
        /// </summary>
        [DefaultValue(true)]
        public bool CollapsibleSubtotals
        {
            get { return (bool)GetValue(CollapsibleSubtotalsProperty); }
            set { SetValue(CollapsibleSubtotalsProperty, value); }
        }
        private static void OnCollapsibleSubtotalsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as FlexPivotGrid;
            var oldValue = (bool)e.OldValue;

            // call overridable
            grid.OnCollapsibleSubtotalsChanged(oldValue);
        }
        #endregion

        //----------------------------------------------------
        #region ** Creating grid cell factory which will create merge manager
        /// <summary>
        /// Creates <see cref="FlexPivotCellFactory"/> that produces cells with <see cref="System.Windows.Controls.Image"/>.
        /// </summary>
        public class FlexPivotCellFactory : GridCellFactory
        {
            //---------------------------------------
            #region ** overrides

            /// <inheritdoc/>
            public override object GetCellContentType(GridCellType cellType, GridCellRange range)
            {
                var grid = this.Grid as FlexPivotGrid;
                if (cellType != GridCellType.RowHeader && cellType != GridCellType.ColumnHeader && !grid.CollapsibleSubtotals)
                {
                    return base.GetCellContentType(cellType, range);
                }
                else
                {
                    var pivotPanel = grid.ItemsSource;
                    if (pivotPanel != null)
                    {
                        var engine = pivotPanel.FlexPivotEngine;
                        // Without subtotals in either direction there is nothing to collapse, so
                        // no expander images are created.
                        if (engine.ShowTotalsRows != ShowTotals.Subtotals && engine.ShowTotalsColumns != ShowTotals.Subtotals)
                        {
                            return base.GetCellContentType(cellType, range);
                        }

                        var mergeManager = grid.MergeManager;
                        var cr = mergeManager.GetMergedRange(cellType, range);
                        var rows = cr.Row2 - cr.Row + 1;
                        var cols = cr.Column2 - cr.Column + 1;
                        // Row expanders need a merged span of more than one row, and never appear
                        // in the last row-header column, which has no deeper level to fold.
                        bool isSubtotalRow = cellType == GridCellType.RowHeader && rows > 1 && cr.Column < grid.RowHeaders.Columns.Count - 1 && engine.ShowTotalsRows == ShowTotals.Subtotals && grid.CollapsibleSubtotals;
                        // A column group only gets an expander when it spans more columns than
                        // there are value fields. Example: with 2 value fields, a span of 6 gets
                        // an image and a span of 2 does not, because there would be nothing to
                        // hide. The last header row never gets one.
                        bool isSubtotalCol = cellType == GridCellType.ColumnHeader && cols > engine.ValueFields.Count && cr.Row < grid.ColumnHeaders.Rows.Count - 1 && engine.ShowTotalsColumns == ShowTotals.Subtotals && grid.CollapsibleSubtotals;
                        if (isSubtotalRow || isSubtotalCol)
                        {
                            // images on subtotal rows only
                            return typeof(ImageCell);
                        }
                    }
                }

                // default
                return base.GetCellContentType(cellType, range);
            }

            /// <inheritdoc/>
            public override FrameworkElement CreateCellContent(GridCellType cellType, GridCellRange range, object cellContentType)
            {
                // if we have an ImageCell, create an ImageCell control
                if (cellContentType as Type == typeof(ImageCell))
                {
                    return new ImageCell();
                }

                // default
                return base.CreateCellContent(cellType, range, cellContentType);
            }

            /// <inheritdoc/>
            public override void BindCellContent(GridCellType cellType, GridCellRange range, FrameworkElement cellContent)
            {
                ImageCell imgCell = cellContent as ImageCell;
                if (imgCell != null)
                {
                    // get text to display in the cell
                    string text = Grid.GetCellText(cellType, range);
                    imgCell.TextBlock.Text = text;

                    // get image data
                    FlexPivotGrid grid = this.Grid as FlexPivotGrid;
                    GridCellRange rngMerged = grid.MergeManager.GetMergedRange(cellType, range);

                    if (cellType == GridCellType.RowHeader)
                    {
                        ImageTagData td = new ImageTagData(rngMerged, true);
                        imgCell.Tag = td;
                        // IsCollapsed is set before the handler below is attached, so restoring
                        // the state of a recycled cell does not itself collapse or expand
                        // anything.
                        imgCell.IsCollapsed = grid.RangeHasCollapsedRows(rngMerged);
                    }
                    else
                    {
                        ImageTagData td = new ImageTagData(rngMerged, false);
                        imgCell.Tag = td;
                        imgCell.IsCollapsed = grid.RangeHasCollapsedCols(rngMerged);
                    }

                    // bind event handlers
                    imgCell.IsCollapsedChanged += new EventHandler(OnIsCollapsedChanged);

                    // done
                    return;
                }

                // default
                base.BindCellContent(cellType, range, cellContent);
            }

            /// <inheritdoc/>
            public override void UnbindCellContent(GridCellType cellType, GridCellRange range, FrameworkElement cellContent)
            {
                ImageCell imgCell = cellContent as ImageCell;
                if (imgCell != null)
                {
                    // Detaches the handler bound in BindCellContent so a reused ImageCell does not
                    // act on a range it no longer shows.
                    imgCell.IsCollapsedChanged -= new EventHandler(OnIsCollapsedChanged);
                    return;
                }

                // default
                base.UnbindCellContent(cellType, range, cellContent);
            }

            void OnIsCollapsedChanged(object sender, EventArgs e)
            {
                // collapse or expand sender range
                var imgCell = sender as ImageCell;
                ImageTagData td = imgCell.Tag as ImageTagData;
                // IsCollapsed true means the user folded the group, so expand is passed as its
                // negation.
                if (td.IsRow)
                {
                    (this.Grid as FlexPivotGrid).CollapseExpandRows(td.ClickedRange, !imgCell.IsCollapsed);
                }
                else
                {
                    (this.Grid as FlexPivotGrid).CollapseExpandCols(td.ClickedRange, !imgCell.IsCollapsed);
                }
            }
            #endregion

            #region Image cell content, image and TextBlock

            /// <summary>
            /// Carries the merged header range an expander acts on, and whether that range is made
            /// of rows or columns.
            /// </summary>
            class ImageTagData
            {
                internal GridCellRange ClickedRange;
                internal bool IsRow;

                internal ImageTagData(GridCellRange range, bool isRow)
                {
                    this.ClickedRange = range;
                    this.IsRow = isRow;
                }
            }

            // content for grid cells containing an Image
            class ImageCell : StackPanel
            {
                const double ALPHA = .5;

                System.Windows.Controls.Image _img;
                bool _isCollapsed;

                // ** ctor
                public ImageCell()
                {
                    // create children
                    base.Orientation = Orientation.Horizontal;
                    _img = new System.Windows.Controls.Image();
                    _img.Source = _bmpExpanded;
                    _img.Width = 25;
                    _img.Height = 15;
                    _img.VerticalAlignment = VerticalAlignment.Center;
                    _img.Stretch = Stretch.None;
                    _img.MouseLeftButtonDown += new MouseButtonEventHandler(img_MouseLeftButtonDown);
                    _img.MouseEnter += new MouseEventHandler(img_MouseEnter);
                    _img.MouseLeave += new MouseEventHandler(img_MouseLeave);
                    // The expander is half transparent (ALPHA) until hovered, when it is drawn at
                    // full opacity.
                    _img.Opacity = ALPHA;
                    base.Children.Add(_img);
                    this.TextBlock = new TextBlock();
                    this.TextBlock.VerticalAlignment = VerticalAlignment.Center;
                    base.Children.Add(this.TextBlock);
                }

                // ** object model

                // text block
                public TextBlock TextBlock 
                { 
                    get; 
                    private set; 
                }

                // IsCollapsed event and property
                public event EventHandler IsCollapsedChanged;
                public bool IsCollapsed
                {
                    get
                    { 
                        return _isCollapsed; 
                    }
                    set
                    {
                        // The event is raised only on an actual change, so assigning the current
                        // state does nothing.
                        if (_isCollapsed != value)
                        {
                            _isCollapsed = value;
                            _img.Source = value ? _bmpCollapsed : _bmpExpanded;
                            if (this.IsCollapsedChanged != null)
                            {
                                this.IsCollapsedChanged(this, new EventArgs());
                            }
                        }
                    }
                }

                // ** toggle collapsed icon when you click on img
                void img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
                {
                    // toggle state
                    var imgCell = (sender as System.Windows.Controls.Image).Parent as ImageCell;
                    imgCell.IsCollapsed = !imgCell.IsCollapsed;
                    // Marked handled so clicking the expander does not also select the header
                    // cell.
                    e.Handled = true;
                }

                // ** darken img when mouse enters
                void img_MouseEnter(object sender, MouseEventArgs e)
                {
                    (sender as System.Windows.Controls.Image).Opacity = 1;
                }

                // ** make img transparent when mouse leaves
                void img_MouseLeave(object sender, MouseEventArgs e)
                {
                    (sender as System.Windows.Controls.Image).Opacity = ALPHA;
                }
                #endregion
            }
        }
        #endregion

        //----------------------------------------------------
        #region ** class FlexPivotGridMergeManager
        /// <summary>
        /// Meges <see cref="GridCellRange"/> in <see cref="FlexPivotGrid"/>.
        /// </summary>
        internal class FlexPivotGridMergeManager : GridMergeManager
        {
            #region ** properties
            /// <summary>
            /// Gets cell <see cref="GridCellRange"/> of row headers of <see cref="FlexPivotGrid"/>.
            /// </summary>
            /// <remarks>
            /// Row headers have <see cref="GridRow"/>s of <see cref="FlexPivotGrid"/> as their parent.
            /// </remarks>
            internal Dictionary<GridCellRange, bool> RowHeaders
            {
                get
                {
                    return this._mrgRowHeaders;
                }
            }

            /// <summary>
            /// Gets cell <see cref="GridCellRange"/> of column headers of <see cref="FlexPivotGrid"/>.
            /// </summary>
            /// <remarks>
            /// Column headers have <see cref="GridColumn"/>s of <see cref="FlexPivotGrid"/> as their parent.
            /// </remarks>
            internal Dictionary<GridCellRange, bool> ColumnHeaders
            {
                get
                {
                    return this._mrgColumnHeaders;
                }
            }
            #endregion

            #region ** object model

            /// <summary>
            /// Only the keys are used as merged ranges. MergeHeaders refills both dictionaries on
            /// every grid update.
            /// </summary>
            private Dictionary<GridCellRange, bool> _mrgRowHeaders = new Dictionary<GridCellRange, bool>();
            private Dictionary<GridCellRange, bool> _mrgColumnHeaders = new Dictionary<GridCellRange, bool>();

            /// <inheritdoc/>
            public override GridCellRange GetMergedRange(GridCellType cellType, GridCellRange range)
            {
                // find applicable merge ranges
                Dictionary<GridCellRange, bool> mr =
                    cellType == GridCellType.RowHeader ? _mrgRowHeaders :
                    cellType == GridCellType.ColumnHeader ? _mrgColumnHeaders :
                    null;

                // check whether the requested range is here a cells range (row)
                if (mr != null)
                {
                    // search merged ranges for one that contains the given range
                    foreach (GridCellRange r in mr.Keys)
                    {
                        // The first stored range that contains the cell wins. Cells outside the
                        // header panels (mr null) are never merged here.
                        if (r.Contains(range))
                        {
                            return r;
                        }
                    }
                }

                // return the given range
                return range;
            }
            #endregion
        }
        #endregion
    }
}

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using C1.WPF;
using C1.WPF.Core;
using C1.FlexPivot;
using C1.WPF.Pivot.Resources;
using C1.WPF.TabControl;
using C1.WPF.Chart;
using C1.WPF.Ribbon;

namespace C1.WPF.Pivot
{
    public partial class FlexPivotPage
    {
        #region DataSource
        /// <summary>
        /// Identifies the <see cref="DataSource"/> dependency property.
        /// </summary> 
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(nameof(DataSource), typeof(object), typeof(FlexPivotPage), null);

        /// <summary>
        /// Gets or sets the collection that serves as a data source for the control.
        /// </summary>
        public object DataSource
        {
            // BindChildElements binds this one-way to the raw grid and two-way to the panel, so a
            // source set by the panel shows up here.
            get { return GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
        #endregion DataSource

        #region ShowRawData
        /// <summary>
        /// Identifies the <see cref="ShowRawData"/> dependency property.
        /// </summary>
        [Category("Behavior")]
        [Description("Whether the page should include a tab showing the raw data.")]
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowRawDataProperty =
            DependencyProperty.Register(nameof(ShowRawData), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true, OnShowRawDataPropertyChanged));

        /// <summary>
        /// The callback can run before the template is applied. OnShowRawDataChanged does nothing
        /// until _isLoaded is set.
        /// </summary>
        private static void OnShowRawDataPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (bool)e.OldValue;
            ctl.OnShowRawDataChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether to show raw data <see cref="C1TabItem"/>.
        /// </summary> 
        [Category("Behavior")]
        [Description("Whether the page should include a tab showing the raw data.")]
        [DefaultValue(true)]
        public bool ShowRawData
        {
            get { return (bool)GetValue(ShowRawDataProperty); }
            set { SetValue(ShowRawDataProperty, value); }
        }
        #endregion ShowRawData

        #region ShortcutsEnabled
        /// <summary>
        /// Identifies the <see cref="ShortcutsEnabled"/> dependency property.
        /// </summary>
        [Description("Whether the page should handle shortcut keys (open/save/undo/redo).")]
        [DefaultValue(true)]
        public static readonly DependencyProperty ShortcutsEnabledProperty =
            DependencyProperty.Register(nameof(ShortcutsEnabled), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets whether keyboard shortcuts are enabled,
        /// allowing the user to open, save, undo and redo actions.
        /// </summary> 
        [Description("Whether the page should handle shortcut keys (open/save/undo/redo).")]
        [DefaultValue(true)]
        public bool ShortcutsEnabled
        {
            // Nothing in this page reads this value. Shortcut handling, if any, takes place
            // elsewhere.
            get { return (bool)GetValue(ShortcutsEnabledProperty); }
            set { SetValue(ShortcutsEnabledProperty, value); }
        }
        #endregion ShortcutsEnabled

        #region ShowUndoRedo
        /// <summary>
        /// Identifies the <see cref="ShowUndoRedo"/> dependency property.
        /// </summary>
        [Description("Whether the toolbar should include undo/redo buttons.")]
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowUndoRedoProperty =
            DependencyProperty.Register(nameof(ShowUndoRedo), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true, OnShowUndoRedoPropertyChanged));

        private static void OnShowUndoRedoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (bool)e.OldValue;
            ctl.OnShowUndoRedoChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether to show undo/redo <see cref="C1ButtonTool"/>s.
        /// </summary> 
        [Description("Whether the toolbar should include undo/redo buttons.")]
        [DefaultValue(true)]
        public bool ShowUndoRedo
        {
            get { return (bool)GetValue(ShowUndoRedoProperty); }
            set { SetValue(ShowUndoRedoProperty, value); }
        }
        #endregion ShowUndoRedo

        #region ChartType
        /// <summary>
        /// Identifies the <see cref="ChartType"/> dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Determines the type of chart to create.")]
        [DefaultValue(ChartType.Bar)]
        public static readonly DependencyProperty ChartTypeProperty =
            DependencyProperty.Register(nameof(ChartType), typeof(ChartType), typeof(FlexPivotPage),
                new PropertyMetadata(ChartType.Bar, OnChartTypePropertyChanged));

        /// <summary>
        /// The same callback pattern is used for each property: cast the sender to the page and
        /// resync the menu. A value set in XAML arrives before loading and is ignored until
        /// OnAfterApplyTemplate calls SynchronizeMenu.
        /// </summary>
        private static void OnChartTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (ChartType)e.OldValue;
            ctl.OnChartTypeChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the type of chart to create.
        /// </summary> 
        [Category("Chart")]
        [Description("Determines the type of chart to create.")]
        [DefaultValue(ChartType.Bar)]
        public ChartType ChartType
        {
            get { return (ChartType)GetValue(ChartTypeProperty); }
            set { SetValue(ChartTypeProperty, value); }
        }
        #endregion ChartType

        #region Stacked
        /// <summary>
        /// Identifies the <see cref="Stacked"/> dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Whether series should be stacked or placed side-by-side.")]
        [DefaultValue(true)]
        public static readonly DependencyProperty StackedProperty =
            DependencyProperty.Register(nameof(Stacked), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true, OnStackedPropertyChanged));

        private static void OnStackedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (bool)e.OldValue;
            ctl.OnStackedChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether series should be stacked or placed
        /// side-by-side.
        /// </summary> 
        [Category("Chart")]
        [Description("Whether series should be stacked or placed side-by-side.")]
        [DefaultValue(true)]
        public bool Stacked
        {
            get { return (bool)GetValue(StackedProperty); }
            set { SetValue(StackedProperty, value); }
        }
        #endregion Stacked

        #region ShowLegend
        /// <summary>
        /// Identifies the <see cref="ShowLegend"/> dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Whether the chart should include a legend.")]
        [DefaultValue(ShowLegend.Automatic)]
        public static readonly DependencyProperty ShowLegendProperty =
            DependencyProperty.Register(nameof(ShowLegend), typeof(ShowLegend), typeof(FlexPivotPage),
                new PropertyMetadata(ShowLegend.Automatic));

        /// <summary>
        /// Gets or sets whether the chart should include a legend.
        /// </summary> 
        [Category("Chart")]
        [Description("Whether the chart should include a legend.")]
        [DefaultValue(ShowLegend.Automatic)]
        public ShowLegend ShowLegend
        {
            // There is no change callback here, because no menu item reflects the legend.
            get { return (ShowLegend)GetValue(ShowLegendProperty); }
            set { SetValue(ShowLegendProperty, value); }
        }
        #endregion ShowLegend

        #region ShowTitle
        /// <summary>
        /// Identifies the <see cref="ShowTitle"/> dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Whether the chart should include a title.")]
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowTitleProperty =
            DependencyProperty.Register(nameof(ShowTitle), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true, OnShowTitlePropertyChanged));

        private static void OnShowTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (bool)e.OldValue;
            ctl.OnShowTitleChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the chart should include a title.
        /// </summary> 
        [Category("Chart")]
        [Description("Whether the chart should include a title.")]
        [DefaultValue(true)]
        public bool ShowTitle
        {
            get { return (bool)GetValue(ShowTitleProperty); }
            set { SetValue(ShowTitleProperty, value); }
        }
        #endregion ShowTitle

        #region ShowGridLines
        /// <summary>
        /// Identifies the <see cref="ShowGridLines"/> dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Whether the chart should include gridlines along the X axis.")]
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowGridLinesProperty =
            DependencyProperty.Register(nameof(ShowGridLines), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true, OnShowGridLinesPropertyChanged));

        private static void OnShowGridLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (bool)e.OldValue;
            ctl.OnShowGridLinesChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the chart should include gridlines along
        /// the x-axis.
        /// </summary> 
        [Category("Chart")]
        [Description("Whether the chart should include gridlines along the X axis.")]
        [DefaultValue(true)]
        public bool ShowGridLines
        {
            get { return (bool)GetValue(ShowGridLinesProperty); }
            set { SetValue(ShowGridLinesProperty, value); }
        }
        #endregion ShowGridLines

        #region Palette
        /// <summary>
        /// Identifies the <see cref="Palette"/> dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Determines the color scheme for the chart.")]
        [DefaultValue(C1.Chart.Palette.Standard)]
        public static readonly DependencyProperty PaletteProperty =
            DependencyProperty.Register(nameof(Palette), typeof(C1.Chart.Palette), typeof(FlexPivotPage),
                new PropertyMetadata(C1.Chart.Palette.Standard, OnPalettePropertyChanged));

        private static void OnPalettePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (C1.Chart.Palette)e.OldValue;
            ctl.OnPaletteChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the color scheme for the chart series.
        /// </summary> 
        [Category("Chart")]
        [Description("Determines the color scheme for the chart.")]
        [DefaultValue(C1.Chart.Palette.Standard)]
        public C1.Chart.Palette Palette
        {
            get { return (C1.Chart.Palette)GetValue(PaletteProperty); }
            set { SetValue(PaletteProperty, value); }
        }
        #endregion Palette

        #region MaxSeries
        /// <summary>
        /// Identifies the <see cref="MaxSeries"/> dependency property.
        /// </summary>
        [DefaultValue(MAX_SERIES)]
        public static readonly DependencyProperty MaxSeriesProperty =
            DependencyProperty.Register(nameof(MaxSeries), typeof(int), typeof(FlexPivotPage),
                new PropertyMetadata(MAX_SERIES));

        /// <summary>
        /// Gets or sets the maximum number of series to show in the chart.
        /// </summary> 
        [DefaultValue(MAX_SERIES)]
        public int MaxSeries
        {
            // No range is checked here. The value is passed to the chart as it is.
            get { return (int)GetValue(MaxSeriesProperty); }
            set { SetValue(MaxSeriesProperty, value); }
        }
        #endregion MaxSeries

        #region MaxPoints
        /// <summary>
        /// Identifies the <see cref="MaxPoints"/> dependency property.
        /// </summary>
        [DefaultValue(MAX_POINTS)]
        public static readonly DependencyProperty MaxPointsProperty =
            DependencyProperty.Register(nameof(MaxPoints), typeof(int), typeof(FlexPivotPage),
                new PropertyMetadata(MAX_POINTS));

        /// <summary>
        /// Gets or sets the maximum number of data points to show in the chart.
        /// </summary> 
        [DefaultValue(MAX_POINTS)]
        public int MaxPoints
        {
            get { return (int)GetValue(MaxPointsProperty); }
            set { SetValue(MaxPointsProperty, value); }
        }
        #endregion MaxPoints

        #region ChartTotals
        /// <summary>
        /// Identifies the <see cref="ChartTotals"/> dependency property.
        /// </summary>
        [Description("Gets or sets whether the chart should include only totals.")]
        [DefaultValue(false)]
        public static readonly DependencyProperty ChartTotalsProperty =
            DependencyProperty.Register(nameof(ChartTotals), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(false, OnChartTotalsPropertyChanged));

        private static void OnChartTotalsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (bool)e.OldValue;
            ctl.OnChartTotalsChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the chart should include only totals.
        /// </summary> 
        [Description("Gets or sets whether the chart should include only totals.")]
        [DefaultValue(false)]
        public bool ChartTotals
        {
            // Turning this on through the menu also switches column totals on when they were None.
            // Setting the property directly does not.
            get { return (bool)GetValue(ChartTotalsProperty); }
            set { SetValue(ChartTotalsProperty, value); }
        }
        #endregion ChartTotals

        #region ShowDetailOnRightClick
        /// <summary>
        /// Identifies the <see cref="ShowDetailOnRightClick"/> dependency property.
        /// </summary>
        [Category("Grid")]
        [Description("Whether to show the detail records when the user right-clicks a cell.")]
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowDetailOnRightClickProperty =
            DependencyProperty.Register(nameof(ShowDetailOnRightClick), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets whether to show the detail records when the user
        /// right-clicks a cell in the <see cref="C1.WPF.Pivot.FlexPivotGrid">FlexPivotGrid</see>.
        /// </summary> 
        [Category("Grid")]
        [Description("Whether to show the detail records when the user right-clicks a cell.")]
        [DefaultValue(true)]
        public bool ShowDetailOnRightClick
        {
            get { return (bool)GetValue(ShowDetailOnRightClickProperty); }
            set { SetValue(ShowDetailOnRightClickProperty, value); }
        }
        #endregion ShowDetailOnRightClick

        #region SubtotalBackground
        /// <summary>
        /// Identifies the <see cref="SubtotalBackground"/> dependency property.
        /// </summary>
        [DefaultValue(typeof(SolidColorBrush), "#ffdce6fa")]
        public static readonly DependencyProperty SubtotalBackgroundProperty =
            DependencyProperty.Register(nameof(SubtotalBackground), typeof(Brush), typeof(FlexPivotPage),
                new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 220, 230, 250))));

        /// <summary>
        /// Gets or sets the background color for subtotals and totals rows and columns.
        /// </summary> 
        [DefaultValue(typeof(SolidColorBrush), "#ffdce6fa")]
        public Brush SubtotalBackground
        {
            get { return (Brush)GetValue(SubtotalBackgroundProperty); }
            set { SetValue(SubtotalBackgroundProperty, value); }
        }
        #endregion SubtotalBackground

        #region CollapsibleSubtotals
        /// <summary>
        /// Identifies the <see cref="CollapsibleSubtotals"/> dependency property.
        /// </summary>
        [DefaultValue(true)]
        public static readonly DependencyProperty CollapsibleSubtotalsProperty =
            DependencyProperty.Register(nameof(CollapsibleSubtotals), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets whether to allow users to collapse subtotals
        /// by clicking on the subtotal header.
        /// </summary> 
        [DefaultValue(true)]
        public bool CollapsibleSubtotals
        {
            get { return (bool)GetValue(CollapsibleSubtotalsProperty); }
            set { SetValue(CollapsibleSubtotalsProperty, value); }
        }
        #endregion CollapsibleSubtotals

        #region ShowTotalsRows
        /// <summary>
        /// Identifies the <see cref="ShowTotalsRows"/> dependency property.
        /// </summary>
        [DefaultValue(ShowTotals.GrandTotals)]
        public static readonly DependencyProperty ShowTotalsRowsProperty =
            DependencyProperty.Register(nameof(ShowTotalsRows), typeof(ShowTotals), typeof(FlexPivotPage),
                new PropertyMetadata(ShowTotals.GrandTotals, OnShowTotalsRowsPropertyChanged));

        private static void OnShowTotalsRowsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (ShowTotals)e.OldValue;
            ctl.OnShowTotalsRowsChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether to show subtotals and grand totals on the rows.
        /// </summary> 
        [DefaultValue(ShowTotals.GrandTotals)]
        public ShowTotals ShowTotalsRows
        {
            // Kept in step with the engine after each update, as long as the binding to the panel
            // still exists.
            get { return (ShowTotals)GetValue(ShowTotalsRowsProperty); }
            set { SetValue(ShowTotalsRowsProperty, value); }
        }
        #endregion ShowTotalsRows

        #region ShowTotalsColumns
        /// <summary>
        /// Identifies the <see cref="ShowTotalsColumns"/> dependency property.
        /// </summary>
        [DefaultValue(ShowTotals.GrandTotals)]
        public static readonly DependencyProperty ShowTotalsColumnsProperty =
            DependencyProperty.Register(nameof(ShowTotalsColumns), typeof(ShowTotals), typeof(FlexPivotPage),
                new PropertyMetadata(ShowTotals.GrandTotals, OnShowTotalsColumnsPropertyChanged));

        private static void OnShowTotalsColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (ShowTotals)e.OldValue;
            ctl.OnShowTotalsColumnsChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether to show subtotals and grand totals on the columns.
        /// </summary> 
        [DefaultValue(ShowTotals.GrandTotals)]
        public ShowTotals ShowTotalsColumns
        {
            get { return (ShowTotals)GetValue(ShowTotalsColumnsProperty); }
            set { SetValue(ShowTotalsColumnsProperty, value); }
        }
        #endregion ShowTotalsColumns

        #region ShowZeros
        /// <summary>
        /// Identifies the <see cref="ShowZeros"/> dependency property.
        /// </summary>
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowZerosProperty =
            DependencyProperty.Register(nameof(ShowZeros), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(true, OnShowZerosPropertyChanged));

        private static void OnShowZerosPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = d as FlexPivotPage;
            var oldValue = (bool)e.OldValue;
            ctl.OnShowZerosChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether to show values that are zero.
        /// </summary> 
        [DefaultValue(true)]
        public bool ShowZeros
        {
            get { return (bool)GetValue(ShowZerosProperty); }
            set { SetValue(ShowZerosProperty, value); }
        }
        #endregion ShowZeros

        #region ScrollPoints
        /// <summary>
        /// Identifies the <see cref="ScrollPoints"/> dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Whether the chart should display an axis scroll bar when the number of data points is greater than MaxPoints.")]
        [DefaultValue(false)]
        public static readonly DependencyProperty ScrollPointsProperty =
            DependencyProperty.Register(nameof(ScrollPoints), typeof(bool), typeof(FlexPivotPage),
                new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets whether the chart should display an axis scroll bar when the number
        /// of data points is greater than the value of <see cref="MaxPoints" />.
        /// </summary> 
        [Category("Chart")]
        [Description("Whether the chart should display an axis scroll bar when the number of data points is greater than MaxPoints.")]
        [DefaultValue(false)]
        public bool ScrollPoints
        {
            get { return (bool)GetValue(ScrollPointsProperty); }
            set { SetValue(ScrollPointsProperty, value); }
        }
        #endregion ScrollPoints
    }
}

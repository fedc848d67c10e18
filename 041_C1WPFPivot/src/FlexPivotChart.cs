/*
 * Draws the data of a pivot engine as a WPF chart and keeps that chart in step with its source
 * panel. Setting DataSource subscribes to the panel's Updated event, and each update, like nearly
 * every property change, runs UpdateChart, which clears the chart and rebuilds it. UpdateChart
 * makes one series per pivot-table column and one category caption per row, skips total rows and
 * columns, and caps the counts with MaxSeries and MaxPoints. UpdateChart does nothing until
 * OnApplyTemplate has found the Root, Chart and Title template parts. Seven of the settings can be
 * written to XML and read back. When a property is bound to a FlexPivotPage, ReadXml writes to
 * that page instead of to the control.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Data;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Resources;
using System.ComponentModel;
using C1.FlexPivot;
using C1.WPF.Chart;
using c1 = C1.WPF.Chart;
using C1.Chart;
using C1.WPF.Core;

namespace C1.WPF.Pivot
{
    using Grid = System.Windows.Controls.Grid;

    /// <summary>
    /// Provides integrated charting capabilities and rich interaction with C1PivotEngine
    /// </summary>
    /// <remarks>
    /// <para><see cref="FlexPivotChart"/> displays the <see cref="FlexPivotEngine"/> data.</para>
    /// <para>The axes are determined by the rows and columns in the <see cref="C1.FlexPivot.C1FlexPivotEngine"/>.
    /// The values plotted in the chart correspond to the <see cref="C1.FlexPivot.C1FlexPivotEngine.ValueField"/>.</para>
    /// <para>Note that a number of the chart properties are bindable if the <see cref="FlexPivotChart"/> is part of a 
    /// <see cref="FlexPivotPanel"/>.</para>
    /// <para>If it's desirable to use advanced charting options from the C1Chart Control, these options are accessible
    /// through the <see cref="ChartControl"/> property.</para>
    /// </remarks>
    /// <seealso cref="FlexPivotControl"/>
    /// <seealso cref="FlexPivotPanel"/>
    [TemplatePart(Name="Root", Type=typeof(Grid))]
    [TemplatePart(Name="Chart", Type=typeof(C1.WPF.Chart.FlexChart))]
    [TemplatePart(Name="Title", Type=typeof(TextBlock))]
    public class FlexPivotChart : Control
    {
        #region ** fields

        private DoubleCollection _solidLine;

        // state
        private string _chartTitle;
        /// <summary>
        /// Holds the DataTemplate found under the key _chartTooltip in the Root part's resources.
        /// It is loaded again after the template is applied and on every full UpdateChart, and it
        /// stays null when that key holds something other than a DataTemplate.
        /// </summary>
        private DataTemplate _tooltipTemplate;
        #endregion

        #region ** object model

        /// <summary>
        /// Gets or sets the <see cref="FlexPivotPanel"/> that provides data for this <see cref="FlexPivotChart"/>.
        /// </summary>
        public FlexPivotPanel DataSource
        {
            get { return (FlexPivotPanel)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="DataSource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register(
                "DataSource",
                typeof(FlexPivotPanel),
                typeof(FlexPivotChart),
                new PropertyMetadata(new PropertyChangedCallback(OnDataSourcePropertyChanged)));
        /// <summary>
        /// Each static callback in this region casts the sender back to the control and hands the
        /// old value to an instance handler. Here the old panel is passed on so that its Updated
        /// subscription can be removed.
        /// </summary>
        private static void OnDataSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            FlexPivotPanel oldValue = (FlexPivotPanel)e.OldValue;
            ctl.OnDataSourceChanged(oldValue);
        }

        /// <summary>
        /// Gets the chart control.
        /// </summary>
        public c1.FlexChart ChartControl
        {
            // Returns null until OnApplyTemplate has found the Chart template part, so callers
            // must expect null before the template is applied.
            get { return _elementChart; }
        }

        /// <summary>
        /// gets or sets the chart type.
        /// </summary>
        [DefaultValue(ChartType.Bar)]
        public ChartType ChartType
        {
            get { return (ChartType)GetValue(ChartTypeProperty); }
            set { SetValue(ChartTypeProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ChartType"/> dependency property.
        /// </summary>
        [DefaultValue(C1.WPF.Pivot.ChartType.Bar)]
        public static readonly DependencyProperty ChartTypeProperty =
            DependencyProperty.Register(
                "ChartType",
                typeof(ChartType),
                typeof(FlexPivotChart),
                new PropertyMetadata(ChartType.Bar, new PropertyChangedCallback(OnChartTypePropertyChanged)));
        /// <summary>
        /// The switch in UpdateChart maps the new value onto the FlexChart type and also decides
        /// which axis carries the categories.
        /// </summary>
        private static void OnChartTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            ChartType oldValue = (ChartType)e.OldValue;
            ctl.OnChartTypeChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the chart is stacked or not.
        /// </summary>
        [DefaultValue(true)]
        public bool Stacked
        {
            get { return (bool)GetValue(StackedProperty); }
            set { SetValue(StackedProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Stacked"/> dependency property.
        /// </summary>
        [DefaultValue(true)]
        public static readonly DependencyProperty StackedProperty =
            DependencyProperty.Register(
                "Stacked",
                typeof(bool),
                typeof(FlexPivotChart),
                new PropertyMetadata(true, new PropertyChangedCallback(OnStackedPropertyChanged)));
        private static void OnStackedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            bool oldValue = (bool)e.OldValue;
            ctl.OnStackedChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets what kind of legend the chart should have.
        /// </summary>
        [DefaultValue(ShowLegend.Automatic)]
        public ShowLegend ShowLegend
        {
            get { return (ShowLegend)GetValue(ShowLegendProperty); }
            set { SetValue(ShowLegendProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ShowLegend"/> dependency property.
        /// </summary>
        [DefaultValue(C1.WPF.Pivot.ShowLegend.Automatic)]
        public static readonly DependencyProperty ShowLegendProperty =
            DependencyProperty.Register(
                "ShowLegend",
                typeof(ShowLegend),
                typeof(FlexPivotChart),
                new PropertyMetadata(ShowLegend.Automatic, new PropertyChangedCallback(OnShowLegendPropertyChanged)));
        private static void OnShowLegendPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            ShowLegend oldValue = (ShowLegend)e.OldValue;
            ctl.OnShowLegendChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the chart should have title or not.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowTitle
        {
            get { return (bool)GetValue(ShowTitleProperty); }
            set { SetValue(ShowTitleProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ShowTitle"/> dependency property.
        /// </summary>
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowTitleProperty =
            DependencyProperty.Register(
                "ShowTitle",
                typeof(bool),
                typeof(FlexPivotChart),
                new PropertyMetadata(true, new PropertyChangedCallback(OnShowTitlePropertyChanged)));
        private static void OnShowTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            bool oldValue = (bool)e.OldValue;
            ctl.OnShowTitleChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the chart should have grid lines or not.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowGridLines
        {
            get { return (bool)GetValue(ShowGridLinesProperty); }
            set { SetValue(ShowGridLinesProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ShowGridLines"/> dependency property.
        /// </summary>
        [DefaultValue(true)]
        public static readonly DependencyProperty ShowGridLinesProperty =
            DependencyProperty.Register(
                "ShowGridLines",
                typeof(bool),
                typeof(FlexPivotChart),
                new PropertyMetadata(true, new PropertyChangedCallback(OnShowGridLinesPropertyChanged)));
        private static void OnShowGridLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            bool oldValue = (bool)e.OldValue;
            ctl.OnShowGridLinesChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the color scheme for the chart's series.
        /// </summary>
        public C1.Chart.Palette Palette
        {
            get { return (C1.Chart.Palette)GetValue(PaletteProperty); }
            set { SetValue(PaletteProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="Palette"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PaletteProperty =
            DependencyProperty.Register(
                "Palette",
                typeof(C1.Chart.Palette),
                typeof(FlexPivotChart),
                new PropertyMetadata(new PropertyChangedCallback(OnPalettePropertyChanged)));
        private static void OnPalettePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            C1.Chart.Palette oldValue = (C1.Chart.Palette)e.OldValue;
            ctl.OnPaletteChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the maximum number of data series in the chart.
        /// </summary>
        [DefaultValue(MAX_SERIES)]
        public int MaxSeries
        {
            // The default of 100 comes from MAX_SERIES. UpdateChart stops adding columns once this
            // many series exist. For example, with 3 and ten eligible columns, only the first
            // three are charted.
            get { return (int)GetValue(MaxSeriesProperty); }
            set { SetValue(MaxSeriesProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="MaxSeries"/> dependency property.
        /// </summary>
        [DefaultValue(MAX_SERIES)]
        public static readonly DependencyProperty MaxSeriesProperty =
            DependencyProperty.Register(
                "MaxSeries",
                typeof(int),
                typeof(FlexPivotChart),
                new PropertyMetadata(MAX_SERIES, new PropertyChangedCallback(OnMaxSeriesPropertyChanged)));
        private static void OnMaxSeriesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            int oldValue = (int)e.OldValue;
            ctl.OnMaxSeriesChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the maximum number of data points in the chart.
        /// </summary>
        [DefaultValue(MAX_POINTS)]
        public int MaxPoints
        {
            // The default of 100 comes from MAX_POINTS. It bounds the points in each series and
            // the category captions, unless ScrollPoints is true.
            get { return (int)GetValue(MaxPointsProperty); }
            set { SetValue(MaxPointsProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="MaxPoints"/> dependency property.
        /// </summary>
        [DefaultValue(MAX_POINTS)]
        public static readonly DependencyProperty MaxPointsProperty =
            DependencyProperty.Register(
                "MaxPoints",
                typeof(int),
                typeof(FlexPivotChart),
                new PropertyMetadata(MAX_POINTS, new PropertyChangedCallback(OnMaxPointsPropertyChanged)));
        private static void OnMaxPointsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            int oldValue = (int)e.OldValue;
            ctl.OnMaxPointsChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the chart should include only totals.
        /// </summary>
        [Description("Gets or sets whether the chart should include only totals.")]
        [DefaultValue(false)]
        public bool ChartTotals
        {
            get { return (bool)GetValue(ChartTotalsProperty); }
            set { SetValue(ChartTotalsProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ChartTotals"/> dependency property.
        /// </summary>
        [Description("Gets or sets whether the chart should include only totals.")]
        [DefaultValue(false)]
        public static readonly DependencyProperty ChartTotalsProperty =
            DependencyProperty.Register(
                "ChartTotals",
                typeof(bool),
                typeof(FlexPivotChart),
                new PropertyMetadata(new PropertyChangedCallback(OnChartTotalsPropertyChanged)));
        /// <summary>
        /// The metadata gives no default, so the property starts at false, the CLR default for
        /// bool, which matches the DefaultValue attribute above.
        /// </summary>
        private static void OnChartTotalsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            bool oldValue = (bool)e.OldValue;
            ctl.OnChartTotalsChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets whether the series include all points regardless of <see cref="MaxPoints"/>.
        /// </summary>
        [DefaultValue(false)]
        public bool ScrollPoints
        {
            // When true, the row loops in UpdateChart and CreateSeries ignore MaxPoints and take
            // every non-total row of the view.
            get { return (bool)GetValue(ScrollPointsProperty); }
            set { SetValue(ScrollPointsProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="ScrollPoints"/> dependency property.
        /// </summary>
        [DefaultValue(false)]
        public static readonly DependencyProperty ScrollPointsProperty =
            DependencyProperty.Register(
                "ScrollPoints",
                typeof(bool),
                typeof(FlexPivotChart),
                new PropertyMetadata(false, new PropertyChangedCallback(OnScrollPointsPropertyChanged)));
        private static void OnScrollPointsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotChart ctl = d as FlexPivotChart;
            bool oldValue = (bool)e.OldValue;
            ctl.OnScrollPointsChanged(oldValue);
        }
        #endregion 

        #region ** ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="FlexPivotChart"/> class.
        /// </summary>
        public FlexPivotChart()
        {
            // Runs for every instance, before any template is applied.
            SetCustomDefaultValues(); // change default settings, if needed.
        }
        static FlexPivotChart()
        {
            // Points the default style key at this type, so the theme style for FlexPivotChart
            // supplies the template that holds the Root, Chart and Title parts.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FlexPivotChart), new FrameworkPropertyMetadata(typeof(FlexPivotChart)));
        }
        /// <summary>
        /// Per-instance setup: it builds the dash collection, runs license validation for this type
        /// and hooks the size handler that clips the Root part.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            _solidLine = new DoubleCollection();
            _solidLine.Clear();
            _solidLine.Add(1.0);

            new c1.FlexChart();

            C1.Util.Licensing.LicenseHelper.Validate(typeof(FlexPivotChart), this);

            // The handler reads _elementRoot, which is assigned only in OnApplyTemplate.
            this.SizeChanged += new SizeChangedEventHandler(FlexPivotChart_SizeChanged);
        }
        #endregion

        #region ** protected methods
        /// <summary>
        /// This is the last chance to fiddle with the template.
        /// </summary>
        private void OnAfterApplyTemplate()
        {
            // Reached only when all three template parts were found, so _elementRoot,
            // _elementChart and _elementTitle are non-null here.
            _tooltipTemplate = _elementRoot.Resources["_chartTooltip"] as DataTemplate;

            // Draws the chart for any DataSource that was set before the template existed, since
            // the earlier UpdateChart calls returned early with no chart part.
            UpdateChart();
        }
        #endregion

        #region ** public methods

        /// <summary>
        /// Gets or sets the chart title.
        /// </summary>
        public string ChartTitle
        {
            // A plain field, not a dependency property, so it cannot be bound and WriteXml does
            // not save it.
            get { return _chartTitle; }
            set
            {
                _chartTitle = value;

                // update
                if (_elementTitle != null)
                {
                    // A null title falls back to the engine's view title. Setting a non-null value
                    // makes it override that title in UpdateChart as well.
                    _elementTitle.Text = _chartTitle ?? this.DataSource.FlexPivotEngine.GetViewTitle();
                }
            }
        }

        /// <summary>
        /// Updates the chart.
        /// </summary>
        public void UpdateChart()
        {
            // Before the template is applied there is no chart to fill. OnAfterApplyTemplate calls
            // this method again once the parts exist.
            if (_elementChart == null)
            {
                return;
            }

            // BeginUpdate batches the changes, and every exit path below calls EndUpdate to close
            // that batch.
            _elementChart.BeginUpdate();
            // Series are cleared before the source checks, so a null DataSource or an undefined
            // view leaves an empty chart instead of stale series.
            _elementChart.Series.Clear();

            if (this.DataSource == null)
            {
                _elementChart.EndUpdate();
                UpdateChartScale();
                return;
            }

            C1FlexPivotEngine engine = this.DataSource.FlexPivotEngine;
            DataTable data = engine.FlexPivotTable;
            // With no view defined, the chart is left empty. The title visibility, legend and axes
            // keep whatever the last full update gave them.
            if (!engine.IsViewDefined)
            {
                _elementChart.EndUpdate();
                UpdateChartScale();
                return;
            }

            _elementTitle.Visibility = this.ShowTitle ? Visibility.Visible : Visibility.Collapsed;

            // Maps the Boolean onto FlexChart stacking. false means the series are drawn side by
            // side or overlaid.
            _elementChart.Stacking = this.Stacked ? 
                C1.Chart.Stacking.Stacked : 
                C1.Chart.Stacking.None;

            // A ChartType value that is none of these five cases leaves the FlexChart's current
            // type unchanged.
            switch (this.ChartType)
            {
                case ChartType.Area:
                    _elementChart.ChartType = C1.Chart.ChartType.Area; ;
                    break;
                case ChartType.Bar:
                    _elementChart.ChartType = C1.Chart.ChartType.Bar;
                    break;
                case ChartType.Column:
                    _elementChart.ChartType = C1.Chart.ChartType.Column;
                    break;
                case ChartType.Line:
                    _elementChart.ChartType = C1.Chart.ChartType.Line;
                    break;
                case ChartType.Scatter:
                    _elementChart.ChartType = C1.Chart.ChartType.Scatter;
                    break;
            }

            IBindingList view = engine.FlexPivotDefaultView;
            // Either dictionary may be null, and each check below treats null as meaning that no
            // row or column is a total.
            Dictionary<DataRow, bool> totalRows = engine.GetTotalRows();
            Dictionary<DataColumn, bool> totalCols = engine.GetTotalColumns();
            int cols = data.Columns.Count;
            // Estimates the series count for the legend by leaving out total columns. For example,
            // 7 table columns with 2 totals gives 5.
            if (totalCols != null) cols -= totalCols.Count;
            // Totals mode needs all three: ChartTotals set, the engine showing totals columns, and
            // a totals-column dictionary to pick from.
            bool total = this.ChartTotals && engine.ShowTotalsColumns != C1.FlexPivot.ShowTotals.None && totalCols != null;
            if (total)
            {
                // In totals mode, one series is expected per value field. For example, 2 value
                // fields gives cols = 2, so an Automatic legend is shown.
                cols = engine.ValueFields.Count;
            }

            switch (this.ShowLegend)
            {
                case ShowLegend.Automatic:
                    // Automatic shows the legend only when more than one series is expected. A
                    // single series needs no legend, because the title already names it.
                    _elementChart.LegendPosition = (cols > 1 ? C1.Chart.Position.Bottom : C1.Chart.Position.None);
                    break;
                case ShowLegend.Always:
                    _elementChart.LegendPosition = C1.Chart.Position.Bottom;
                    break;
                case ShowLegend.Never:
                    _elementChart.LegendPosition = C1.Chart.Position.None;
                    break;
            }

            _tooltipTemplate = _elementRoot.Resources["_chartTooltip"] as DataTemplate;

            // Columns are taken in table order until MaxSeries is reached. Totals mode keeps only
            // total columns that have a pivot key. The normal mode keeps every column that is not
            // a total.
            for (int c = 0; c < data.Columns.Count && _elementChart.Series.Count < this.MaxSeries; c++)
            {
                DataColumn col = data.Columns[c];
                if (total)
                {
                    C1FlexPivotKey key = engine.GetFlexPivotKey(col);
                    if (totalCols.ContainsKey(col) && key != null)
                    {
                        c1.Series ser = CreateSeries(view, col);
                        _elementChart.Series.Add(ser);
                    }
                }
                else if (totalCols == null || !totalCols.ContainsKey(col))
                {
                    c1.Series ser = CreateSeries(view, col);
                    _elementChart.Series.Add(ser);
                }
            }

            // FlexChart bar charts are horizontal, so the categories go on the Y axis and the
            // values on X. For every other type the categories go on X.
            bool x_is_category = this.ChartType == C1.WPF.Pivot.ChartType.Bar;
            c1.Axis axisCategory = x_is_category ? _elementChart.AxisY : _elementChart.AxisX;
            c1.Axis axisOther = x_is_category ? _elementChart.AxisX : _elementChart.AxisY;

            // Category captions are tilted 45 degrees on a horizontal category axis so that long
            // captions fit. On the vertical axis of a bar chart they stay level.
            axisCategory.LabelAngle = x_is_category ? 0 : 45;
            axisOther.LabelAngle = 0;
            // Grid lines belong only to the value axis, and only when ShowGridLines is set.
            axisCategory.MajorGrid = false;
            axisOther.MajorGrid = this.ShowGridLines;

            // enumerate visible rows
            List<string> pts = new List<string>();
            IBindingList rows = engine.FlexPivotDefaultView;
            // As in CreateSeries, MaxPoints bounds the captions added, not the rows scanned, and
            // ScrollPoints lifts it, so there is one caption for each point.
            for (int r = 0; r < rows.Count && (this.ScrollPoints || pts.Count < this.MaxPoints); r++)
            {
                DataRowView drv = rows[r] as DataRowView;
                // Total rows are skipped here as they are in CreateSeries, so the captions follow
                // the same row filter as the plotted values.
                if (totalRows == null || !totalRows.ContainsKey(drv.Row))
                {
                    C1FlexPivotKey key = engine.GetFlexPivotKey(drv.Row);
                    if (key != null)
                    {
                        pts.Add(GetCaption(key));
                    }
                }
            }
            if (x_is_category)
            {
                // Reversed together with the point lists that CreateSeries reverses for bar
                // charts, so captions and values stay paired in the same order.
                pts.Reverse();
            }
            // A list of strings as the axis ItemsSource supplies the category labels by position.
            axisCategory.ItemsSource = pts;
            // The value axis keeps its own numeric scale and takes its number format from the
            // engine's value field.
            axisOther.ItemsSource = null;
            axisOther.Format = engine.ValueField.Format;


            // The chart header is shown only when ShowTitle is true. A null header removes it.
            _elementChart.Header = this.ShowTitle
                ? _chartTitle ?? engine.GetViewTitle()
                : null;
            // With no series, both axes are hidden so that an empty chart shows no bare axis
            // lines.
            axisOther.Position = axisCategory.Position = _elementChart.Series.Count > 0 
                ? C1.Chart.Position.Auto 
                : C1.Chart.Position.None;

            // The Title text block is filled on every rebuild, whether it is visible or not. Its
            // visibility was set earlier from ShowTitle.
            _elementTitle.Text = _chartTitle ?? engine.GetViewTitle();

            // all done
            _elementChart.Palette = this.Palette;
            _elementChart.EndUpdate();
            UpdateChartScale();
        }

        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <param name="path">The path.</param>
        public void WriteXml(string path)
        {
            // FileMode.Create replaces any existing file at the path. The writer settings come
            // from the engine so that both produce the same layout.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            using (XmlWriter xw = XmlWriter.Create(fs, C1FlexPivotEngine.GetXmlWriterSettings()))
            {
                WriteXml(xw);
            }
        }
        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <param name="xw">The xw.</param>
        public void WriteXml(XmlWriter xw)
        {
            // Writes only this one element and no document header, so it can be embedded in a
            // larger pivot layout document. Booleans are written as True or False. MaxSeries,
            // MaxPoints, ScrollPoints and ChartTitle are not saved.
            xw.WriteStartElement("FlexPivotChart");
            xw.WriteAttributeString("ChartType", this.ChartType.ToString());
            // The palette is stored under the attribute name ColorGeneration, and ReadXml reads it
            // back from that name.
            xw.WriteAttributeString("ColorGeneration", this.Palette.ToString());
            xw.WriteAttributeString("ShowTitle", this.ShowTitle.ToString());
            xw.WriteAttributeString("ShowLegend", this.ShowLegend.ToString());
            xw.WriteAttributeString("ShowGridLines", this.ShowGridLines.ToString());
            xw.WriteAttributeString("Stacked", this.Stacked.ToString());
            xw.WriteAttributeString("ChartTotals", this.ChartTotals.ToString());
            xw.WriteEndElement(); // FlexPivotChart
        }
        /// <summary>
        /// Reads XML.
        /// </summary>
        /// <param name="path">The path.</param>
        public void ReadXml(string path)
        {
            // FileMode.Open throws if the file does not exist. Only the first FlexPivotChart
            // element found in the file is applied.
            using (FileStream fs = new FileStream(path, FileMode.Open))
            {
                XmlReader xr = XmlReader.Create(fs);
                ReadXml(xr);
            }
        }
        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="xr">The xr.</param>
        public void ReadXml(XmlReader xr)
        {
            // The reader may start anywhere: it scans forward to the FlexPivotChart element and
            // applies its attributes. The loop ends there, leaving the reader on that element, or at
            // a closing FlexPivotChart tag or the end of the input.
            bool done = false;
            while (!done)
            {
                if (xr.NodeType == XmlNodeType.Element && xr.Name == "FlexPivotChart")
                {
                    // A missing attribute falls back to the default passed here. For example, XML
                    // without Stacked gives true, and XML without ChartTotals gives false.
                    UpdateBinding(ChartTypeProperty, "ChartType", (ChartType)XmlHelper.GetEnumAttribute(xr, "ChartType", C1.WPF.Pivot.ChartType.Bar));
                    UpdateBinding(PaletteProperty, "Palette", (C1.Chart.Palette)XmlHelper.GetEnumAttribute(xr, "ColorGeneration", C1.Chart.Palette.Standard));
                    UpdateBinding(ShowTitleProperty, "ShowTitle", XmlHelper.GetBoolAttribute(xr, "ShowTitle", true));
                    UpdateBinding(ShowLegendProperty, "ShowLegend", (ShowLegend)XmlHelper.GetEnumAttribute(xr, "ShowLegend", C1.WPF.Pivot.ShowLegend.Automatic));
                    UpdateBinding(ShowGridLinesProperty, "ShowGridLines", XmlHelper.GetBoolAttribute(xr, "ShowGridLines", true));
                    UpdateBinding(StackedProperty, "Stacked", XmlHelper.GetBoolAttribute(xr, "Stacked", true));
                    UpdateBinding(ChartTotalsProperty, "ChartTotals", XmlHelper.GetBoolAttribute(xr, "ChartTotals", false));
                    // Marks success but lets the end-element check below still run before the loop
                    // exits.
                    done = true;
                }
                if (xr.NodeType == XmlNodeType.EndElement && xr.Name == "FlexPivotChart")
                {
                    break;
                }
                // Read returning false means the input is exhausted, which ends the loop with
                // nothing applied.
                if (!done) done = !xr.Read();
            }
        }
        /// <summary>
        /// Writes a loaded setting where it will last. If the property is bound to a FlexPivotPage,
        /// the page's property of the same name is set. Otherwise this control's own property is
        /// set. The name must exist on both types.
        /// </summary>
        private void UpdateBinding(DependencyProperty property, string parentPropertyName, object value)
        {
            try
            {
                // With no binding, GetBindingExpression returns null, so this line throws and
                // control passes to the catch.
                FlexPivotPage parent = GetBindingExpression(property).DataItem as FlexPivotPage;
                // If DataItem is not a FlexPivotPage, parent is null, and setting an instance
                // property on null throws, which also sends control to the catch.
                typeof(FlexPivotPage).GetProperty(parentPropertyName).SetValue(parent, value, null);
            }
            catch
            {
                // Fallback: sets this control's own property through reflection, which fires the
                // usual change callback and rebuild.
                typeof(FlexPivotChart).GetProperty(parentPropertyName).SetValue(this, value, null);
            }
        }
        #endregion

        #region ** client area event handlers
        // resize content rectangle
        private void FlexPivotChart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // clip to control rectangle
            RectangleGeometry g = new RectangleGeometry();
            // Clipping Root to the control's bounds keeps chart drawing inside the control when it
            // is sized smaller than its content.
            g.Rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            _elementRoot.Clip = g;

            // update chart only when the appropriate size dimension changed
            if ((e.PreviousSize.Height == e.NewSize.Height && this.ChartType == C1.WPF.Pivot.ChartType.Bar)
                || (e.PreviousSize.Width == e.NewSize.Width && this.ChartType != C1.WPF.Pivot.ChartType.Bar))
            {
                return;
            }
            UpdateChartScale();

        }
        #endregion

        #region ** event handlers (reflect changes in the chart)
        // user changed layout
        private void _pivot_Updated(object sender, EventArgs e)
        {
            // Any change reported by the panel rebuilds the whole chart.
            UpdateChart();
        }
        #endregion

        #region ** property change handlers
        // respond to changes in the DataSource property
        private void OnDataSourceChanged(FlexPivotPanel oldValue)
        {
            // Detaching from the old panel stops its updates from redrawing this chart after the
            // source has been replaced.
            if (oldValue != null)
            {
                oldValue.Updated -= new EventHandler(_pivot_Updated);
            }
            if (this.DataSource != null)
            {
                // Subscribes with a new delegate for the same method. Removal by equal delegate
                // works, because delegates compare equal when they share target and method.
                this.DataSource.Updated += new EventHandler(_pivot_Updated);
            }
            UpdateChart();
        }
        // respond to changes in the ShowGridLines property
        private void OnShowGridLinesChanged(bool oldValue)
        {
            UpdateChart();
        }
        // respond to changes in the ShowLegend property
        private void OnShowLegendChanged(ShowLegend oldValue)
        {
            UpdateChart();
        }
        // respond to changes in the ShowTitle property
        private void OnShowTitleChanged(bool oldValue)
        {
            // Only toggles visibility without a rebuild. The chart header still follows ShowTitle
            // as of the last UpdateChart.
            if (_elementTitle != null)
            {
                _elementTitle.Visibility = this.ShowTitle ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        // respond to changes in the Stacked property
        private void OnStackedChanged(bool oldValue)
        {
            UpdateChart();
        }
        // respond to changes in the ChartType property
        private void OnChartTypeChanged(ChartType oldValue)
        {
            UpdateChart();
        }
        // respond to changes in the MaxSeries property
        private void OnMaxSeriesChanged(int oldValue)
        {
            UpdateChart();
        }
        // respond to changes in the MaxPoints property
        private void OnMaxPointsChanged(int oldValue)
        {
            UpdateChart();
        }
        // respond to changes in the ChartTotals property
        private void OnChartTotalsChanged(bool oldValue)
        {
            UpdateChart();
        }
        // respond to changes in the Palette property
        private void OnPaletteChanged(C1.Chart.Palette oldValue)
        {
            UpdateChart();
        }
        // respond to changes in the ScrollPoints property
        private void OnScrollPointsChanged(bool oldValue)
        {
            UpdateChart();
        }
        #endregion 

        #region ** private definitions
        /// <summary>
        /// Defaults for MaxSeries and MaxPoints. They are constants because attribute arguments and
        /// metadata defaults need compile-time values.
        /// </summary>
        const int MAX_SERIES = 100;
        const int MAX_POINTS = 100;

        private c1.Axis AxisX
        {
            get { return this.ChartType == C1.WPF.Pivot.ChartType.Bar ? _elementChart.AxisY : _elementChart.AxisX; }
        }
        private c1.Axis AxisY
        {
            get { return this.ChartType == C1.WPF.Pivot.ChartType.Bar ? _elementChart.AxisX : _elementChart.AxisY; }
        }

        // create a series with the given header, binding, y field
        private c1.Series CreateSeries(IBindingList view, DataColumn col)
        {
            // Called only from UpdateChart after the DataSource null check, so DataSource is set
            // here.
            C1FlexPivotEngine engine = this.DataSource.FlexPivotEngine;

            // header
            var ser = new c1.Series();
            C1FlexPivotKey key = engine.GetFlexPivotKey(col);
            // The series name comes from the column's pivot key, and it is what the legend shows.
            ser.SeriesName = GetCaption(key);

            // create points
            var pts = new List<Point>();
            var totalRows = engine.GetTotalRows();
            // Same row filter and cap as the caption loop in UpdateChart. MaxPoints counts points
            // added, not rows visited.
            for (int r = 0; r < view.Count && (this.ScrollPoints || pts.Count < this.MaxPoints); r++)
            {
                DataRow row = (view[r] as DataRowView).Row;
                if (totalRows == null || !totalRows.ContainsKey(row))
                {
                    // X is the row's index in the view, counting skipped total rows. Y goes
                    // through float, so it keeps about seven significant digits. For example, row
                    // 3 holding 12.5 gives Point(3, 12.5), and a null cell gives a NaN gap.
                    pts.Add(new Point(r, (float)GetDouble(row[col])));
                }
            }
            if (this.ChartType == C1.WPF.Pivot.ChartType.Bar)
            {
                // Bar charts list categories bottom to top, so the points are reversed to match
                // the reversed captions.
                pts.Reverse();
            }

            // done
            ser.ItemsSource = pts;
            // Binding Y tells FlexChart to read each Point's Y as the plotted value. Position
            // along the category axis comes from the item's order.
            ser.Binding = "Y";
            return ser;
        }

        // get visible caption from key
        private string GetCaption(C1.FlexPivot.C1FlexPivotKey key)
        {
            // Builds the label for a row or column key from its formatted level values, with "; "
            // between parts.
            StringBuilder sb = new StringBuilder();
            switch (key.Values.Length)
            {
                // A key with no level values, such as a grand total column, is named after its
                // value field, or is empty if it has none.
                case 0:
                    if (key.ValueField != null)
                    {
                        sb.Append(key.ValueField.Caption);
                    }
                    break;
                case 1:
                    sb.Append(key.GetFormattedValue(0));
                    // With one level, the value field caption is added only when several value
                    // fields exist. For example, East with fields Sales and Cost gives "East;
                    // Sales".
                    if (this.DataSource.FlexPivotEngine.ValueFields.Count > 1)
                    {
                        if (key.ValueField != null) sb.AppendFormat("; {0}", key.ValueField.Caption);
                    }
                    break;
                default:
                    // With several levels, the formatted values are joined in level order. For
                    // example, East and Books gives "East; Books". The value field caption is not
                    // added here.
                    for (int i = 0; i < key.Values.Length; i++)
                    {
                        if (i > 0) sb.Append("; ");
                        sb.Append(key.GetFormattedValue(i));
                    }
                    break;
            }
            return sb.ToString();
        }
        private static double GetDouble(object value)
        {
            // Empty cells become NaN, which the chart leaves as a gap instead of plotting zero.
            if (value == null || value == DBNull.Value) return double.NaN;
            if (value is double) return (double)value;
            // Dates are plotted as their OLE Automation day count, so they land on a numeric axis.
            if (value is DateTime) return ((DateTime)value).ToOADate();
            // Other types are converted with the invariant culture, so a string such as "1.5"
            // parses the same on every machine. A value that cannot be converted throws.
            return (double)Convert.ChangeType(value, TypeCode.Double, System.Globalization.CultureInfo.InvariantCulture);
        }

        private void RemoveAxisScrollBars()
        {
        }


        // find the last level at which both keys have the same formatted values
        int GetMergeIndex(C1FlexPivotKey key1, C1FlexPivotKey key2)
        {
            int index = -1;
            if (key1 != null && key2 != null && key1.Values.Length == key2.Values.Length)
            {
                for (int i = 0; i < key1.Values.Length; i++)
                {
                    if (key1.GetFormattedValue(i) == key2.GetFormattedValue(i))
                    {
                        index = i;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return index;
        }
        private void UpdateChartScale()
        {
            // do nothing
        }
        #endregion

        #region ** apply template helpers
        /// <summary>
        /// When overridden in a derived class, it allows us to find and
        /// to get properly typed named template parts from a control template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Collects messages for missing or mistyped parts from each GetTemplateChild call
            // below.
            var errors = string.Empty;

            base.OnApplyTemplate();

            _elementRoot = GetTemplateChild<Grid>(RootElementName, true, ref errors);
            _elementChart = GetTemplateChild<C1.WPF.Chart.FlexChart>(ChartElementName, true, ref errors);
            _elementTitle = GetTemplateChild<TextBlock>(TitleElementName, true, ref errors);


            // A missing part is ignored when no template is set, and at design time. At run time
            // it throws. OnAfterApplyTemplate runs only when every part was found.
            if (!string.IsNullOrEmpty(errors))
            {
                if (this.Template == null)
                {
                    return;
                }
                else
                {
                    bool designMode = C1.WPF.Core.ViewEx.IsDesignTime(this);
                    if (!designMode)
                    {
                        throw new InvalidOperationException(
                            string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to FlexPivotChart.\nDetails: {0}", errors));
                    }
                }
            }
            else
            {
                OnAfterApplyTemplate();
            }
        }
        /// <summary>
        /// Looks the part up by name and passes it to ApplyTemplateHelper.VerifyTemplateChild with
        /// the expected type and required flag, which may add to errors. The cast returns null when
        /// the part is absent or of another type.
        /// </summary>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors)
            where T : class
        {
            var child = base.GetTemplateChild(childName);
            C1.WPF.Core.ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
            return child as T;
        }
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors)
            where T : class
        {
            object o = root.Resources[resourceName];
            C1.WPF.Core.ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, o, required, ref errors);
            return o as T;
        }
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
        #endregion

        #region ** 
        // named template parts
        internal System.Windows.Controls.Grid _elementRoot;
        /// <summary>
        /// These names match the TemplatePart attributes on the class and the x:Name values a
        /// custom template must use.
        /// </summary>
        internal const string RootElementName = "Root";
        internal c1.FlexChart _elementChart;
        internal const string ChartElementName = "Chart";
        internal TextBlock _elementTitle;
        internal const string TitleElementName = "Title";
        #endregion
    }
}

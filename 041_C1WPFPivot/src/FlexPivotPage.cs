/*
 * Hosts a pivot panel, pivot grid, pivot chart and raw-data grid in one templated control with a
 * toolbar. Once the template is applied, OnAfterApplyTemplate subscribes to toolbar clicks and
 * engine and panel events, builds the chart-type and palette menus, points grid and chart at the
 * panel, and binds child properties to the page's dependency properties. Engine updates are copied
 * back into those properties, whose change callbacks re-sync menu check marks. The view definition
 * is the engine, report-option and chart state written under one FlexPivotPage XML element; open,
 * save and ViewDefinitionChanged all work on it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using C1.WPF;
using C1.WPF.Chart;
using C1.WPF.Pivot.Resources;
using C1.WPF.Grid;
using C1.WPF.TabControl;
using C1.WPF.Ribbon;
using C1.FlexPivot;
using C1.Chart;
using C1.Util;
using C1.Util.Licensing;
using System.Xml;
using Microsoft.Win32;
using System.Text;
using System.ComponentModel;
using C1.WPF.Core;
using System.Collections.Generic;

namespace C1.WPF.Pivot
{
    // Each attribute pairs a part name constant, which OnApplyTemplate looks up, with the type
    // that part must have.
    [TemplatePart(Name = FlexPivotPage.RootElementName, Type = typeof(System.Windows.Controls.Grid))]
    [TemplatePart(Name = FlexPivotPage.FlexPivotPanelElementName, Type = typeof(FlexPivotPanel))]
    [TemplatePart(Name = FlexPivotPage.FlexPivotGridElementName, Type = typeof(FlexPivotGrid))]
    [TemplatePart(Name = FlexPivotPage.FlexPivotChartElementName, Type = typeof(FlexPivotChart))]
    [TemplatePart(Name = FlexPivotPage.RawDataGridElementName, Type = typeof(FlexGrid))]
    [TemplatePart(Name = FlexPivotPage.MainMenuElementName, Type = typeof(C1ToolStrip))]
    [TemplatePart(Name = FlexPivotPage.MenuPaletteElementName, Type = typeof(C1MenuTool))]
    [TemplatePart(Name = FlexPivotPage.MenuChartTypeElementName, Type = typeof(C1MenuTool))]
    [TemplatePart(Name = FlexPivotPage.MenuOpenElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuSaveElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuUndoElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuRedoElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuPrintElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuPrintOptionsElementName, Type = typeof(C1ButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuTRGrandElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuTRSubElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuTRNoneElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuTCGrandElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuTCSubElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuTCNoneElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuZerosElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuTitleElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuGridlinesElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuStackedElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.MenuTotalsOnlyElementName, Type = typeof(C1ToggleButtonTool))]
    [TemplatePart(Name = FlexPivotPage.TabElementName, Type = typeof(C1TabControl))]
    [TemplatePart(Name = FlexPivotPage.TabGridElementName, Type = typeof(C1TabItem))]
    [TemplatePart(Name = FlexPivotPage.TabChartElementName, Type = typeof(C1TabItem))]
    [TemplatePart(Name = FlexPivotPage.TabRawDataElementName, Type = typeof(C1TabItem))]
    [TemplatePart(Name = FlexPivotPage.MenuExportElementName, Type = typeof(C1ButtonTool))]
    public partial class FlexPivotPage : Control
    {
        // Defaults for the MaxSeries and MaxPoints dependency properties.
        const int MAX_SERIES = 100;
        const int MAX_POINTS = 100;

        #region fields

        // Serialized view last reported through ViewDefinitionChanged; it starts null, so the
        // first comparison always differs and raises the event.
        private string _lastViewDefinition;
        // Single options instance shared by printing, the options dialog and the view-definition
        // XML.
        private ReportOptions _reportOptions;
        // Set when template parts are wired; SynchronizeMenu and OnShowRawDataChanged do nothing
        // while it is false, since the menu and tab fields are still null then.
        private bool _isLoaded;

        #region template parts

        // Part references are null until OnApplyTemplate fills them; each constant is the element
        // name the template must use.
        internal System.Windows.Controls.Grid _elementRoot;
        internal const string RootElementName = "Root";

        internal FlexPivotPanel _elementFlexPivotPanel;
        internal const string FlexPivotPanelElementName = "FlexPivotPanel";

        internal FlexPivotGrid _elementFlexPivotGrid;
        internal const string FlexPivotGridElementName = "FlexPivotGrid";

        internal FlexPivotChart _elementFlexPivotChart;
        internal const string FlexPivotChartElementName = "FlexPivotChart";

        internal FlexGrid _elementRawDataGrid;
        internal const string RawDataGridElementName = "RawDataGrid";

        internal C1ToolStrip _elementMainMenu;
        internal const string MainMenuElementName = "MainMenu";

        internal C1MenuTool _elementMenuPalette;
        internal const string MenuPaletteElementName = "MenuPalette";

        internal C1MenuTool _elementMenuChartType;
        internal const string MenuChartTypeElementName = "MenuChartType";

        internal C1ButtonTool _elementMenuOpen;
        internal const string MenuOpenElementName = "MenuOpen";

        internal C1ButtonTool _elementMenuSave;
        internal const string MenuSaveElementName = "MenuSave";

        internal C1ButtonTool _elementMenuUndo;
        internal const string MenuUndoElementName = "MenuUndo";

        internal C1ButtonTool _elementMenuRedo;
        internal const string MenuRedoElementName = "MenuRedo";

        internal C1ButtonTool _elementMenuPrint;
        internal const string MenuPrintElementName = "MenuPrint";

        internal C1ButtonTool _elementMenuPrintOptions;
        internal const string MenuPrintOptionsElementName = "MenuPrintOptions";

        internal C1ToggleButtonTool _elementMenuTRGrand;
        internal const string MenuTRGrandElementName = "MenuTRGrand";

        internal C1ToggleButtonTool _elementMenuTRSub;
        internal const string MenuTRSubElementName = "MenuTRSub";

        internal C1ToggleButtonTool _elementMenuTRNone;
        internal const string MenuTRNoneElementName = "MenuTRNone";

        internal C1ToggleButtonTool _elementMenuTCGrand;
        internal const string MenuTCGrandElementName = "MenuTCGrand";

        internal C1ToggleButtonTool _elementMenuTCSub;
        internal const string MenuTCSubElementName = "MenuTCSub";

        internal C1ToggleButtonTool _elementMenuTCNone;
        internal const string MenuTCNoneElementName = "MenuTCNone";

        internal C1ToggleButtonTool _elementMenuZeros;
        internal const string MenuZerosElementName = "MenuZeros";

        internal C1ToggleButtonTool _elementMenuTitle;
        internal const string MenuTitleElementName = "MenuTitle";

        internal C1ToggleButtonTool _elementMenuGridlines;
        internal const string MenuGridlinesElementName = "MenuGridlines";

        internal C1ToggleButtonTool _elementMenuStacked;
        internal const string MenuStackedElementName = "MenuStacked";

        internal C1ToggleButtonTool _elementMenuTotalsOnly;
        internal const string MenuTotalsOnlyElementName = "MenuTotalsOnly";

        internal C1TabControl _elementTab;
        internal const string TabElementName = "Tab";

        internal C1TabItem _elementTabGrid;
        internal const string TabGridElementName = "TabGrid";

        internal C1TabItem _elementTabChart;
        internal const string TabChartElementName = "TabChart";

        internal C1TabItem _elementTabRawData;
        internal const string TabRawDataElementName = "TabRawData";

        internal C1ButtonTool _elementMenuExport;
        internal const string MenuExportElementName = "MenuExport";

        #endregion

        #endregion

        #region ** initialization

        static FlexPivotPage()
        {
            // Makes WPF use the default style keyed by this type, which supplies the template
            // holding the parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlexPivotPage), new FrameworkPropertyMetadata(typeof(FlexPivotPage)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexPivotPage"/> control.
        /// </summary>
        public FlexPivotPage()
        {
            SetCustomDefaultValues();
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            // validate the control
            LicenseHelper.Validate(typeof(FlexPivotPage), this);

            // initialize object model
            _reportOptions = new ReportOptions();
            // Grid and chart are included in the report while raw data is not; the header and
            // footer strings carry &[...] tokens such as &[Page] and &[PageCount].
            _reportOptions.IncludeGrid = true;
            _reportOptions.IncludeChart = true;
            _reportOptions.IncludeRawData = false;
            _reportOptions.Margin = new Thickness(0);
            // Chart pages use FitPageHeight scaling; grid and raw data use ShrinkToFit.
            _reportOptions.ChartScale = GridScaleMode.FitPageHeight;
            _reportOptions.GridScale = GridScaleMode.ShrinkToFit;
            _reportOptions.RawDataScale = GridScaleMode.ShrinkToFit;
            _reportOptions.ShowFooterSeparator = true;
            _reportOptions.ShowHeaderSeparator = true;
            _reportOptions.HeaderCenter = "&[ViewTitle]";
            _reportOptions.HeaderRight = "&[Date]";
            _reportOptions.FooterRight = "Page &[Page] of &[PageCount]";

            // trigger applyTemplate
            Loaded += (s, e) => ApplyTemplate();
        }
        
        // Called by OnApplyTemplate
        private void OnAfterApplyTemplate()
        {
            // Set first; SynchronizeMenu and OnShowRawDataChanged at the end of this method act
            // only when it is true.
            _isLoaded = true;
            // Toolbar handlers are attached only here, so they exist only after a template
            // application with no errors.
            _elementMenuOpen.Click += _elementMenuOpen_Click;
            _elementMenuSave.Click += _elementMenuSave_Click;
            _elementMenuExport.Click += _elementMenuExport_Click;
            _elementMenuPrint.Click += _elementMenuPrint_Click;
            _elementMenuPrintOptions.Click += _elementMenuPrintOptions_Click;
            // All eleven toggle tools share one handler, which tells them apart by element Name.
            _elementMenuTRGrand.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuTRSub.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuTRNone.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuTCGrand.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuTCSub.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuTCNone.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuZeros.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuTitle.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuGridlines.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuStacked.Click += C1ToggleButtonTool_ItemClick;
            _elementMenuTotalsOnly.Click += C1ToggleButtonTool_ItemClick;

            // Receives the page and both buttons; no reference to it is kept here.
            new FlexPivotPageUndoStack(this, _elementMenuUndo, _elementMenuRedo);

            // Engine events are re-raised as the page's Updating, Updated and LoadedFields events,
            // with extra syncing on Updated.
            var _pivotEngine = _elementFlexPivotPanel.FlexPivotEngine;
            _pivotEngine.Updating += FlexPivotEngine_Updating;
            _pivotEngine.Updated += FlexPivotEngine_Updated;
            _pivotEngine.LoadedFields += FlexPivotEngine_LoadedFields;

            // connect elements
            _elementFlexPivotPanel.DataSourceChanged += FlexPivotPanel_DataSourceChanged;
            // Panel data-source, connection and view-definition changes are forwarded to the
            // page's own events and to the raw grid.
            _elementFlexPivotPanel.DataEngineConnectionChanged += FlexPivotPanel_DataEngineConnectionChanged;
            _elementFlexPivotPanel.ViewDefinitionChanged += FlexPivotPanel_ViewDefinitionChanged;

            // build chart types menu with localized text
            var names = C1.WPF.Pivot.Resources.Resources.ChartTypes.Split('|');
            // Labels come from a '|'-separated resource string matched by position: the n-th name
            // labels the n-th ChartType value, so the string needs at least as many entries as the
            // enum has values.
            int iName = 0;
            foreach (ChartType v in Util.GetEnumValues(typeof(ChartType)))
            {
                // Tag holds the enum value read back by the click handler; only the item equal to
                // the chart's current type starts checked.
                var mi = new C1ToggleButtonTool()
                {
                    Label = names[iName++],
                    Tag = v,
                    IsChecked = v == FlexPivotChart.ChartType
                };
                mi.Click += _elementMenuChartType_Click;
                _elementMenuChartType.Tools.Add(mi);
            }

            // build palettes menu
            foreach (C1.Chart.Palette v in Util.GetEnumValues(typeof(C1.Chart.Palette)))
            {
                // Custom is left out of the palette menu; every other Palette value gets a tool
                // labelled with its enum name.
                if (v != C1.Chart.Palette.Custom)
                {
                    var mi = new C1ToggleButtonTool()
                    {
                        Label = v.ToString(),
                        Tag = v,
                        IsChecked = v == FlexPivotChart.Palette,
                    };
                    mi.Click += _elementMenuPalette_Click;
                    _elementMenuPalette.Tools.Add(mi);
                }
            }

            // connect to grid to save column widths
            _elementFlexPivotGrid.ResizedColumn += FlexPivotGrid_ResizedColumn;
            // re-draw the chart when the grid is sorted
            _elementFlexPivotGrid.SortedColumn += FlexPivotGrid_SortedColumn;

            _elementFlexPivotGrid.Loaded += _elementFlexPivotGrid_Loaded;

            // !important!
            _elementFlexPivotGrid.ItemsSource = _elementFlexPivotPanel;
            // Grid and chart both take the panel itself as their source, so they follow the same
            // panel.
            _elementFlexPivotChart.DataSource = _elementFlexPivotPanel;

            // bind child elements to control properties
            BindChildElements();
            // Aligns check marks with the bound property values, then applies ShowRawData; the
            // false argument is ignored, since the handler reads the current value.
            SynchronizeMenu();
            OnShowRawDataChanged(false);
        }

        // Points the raw grid at the DataEngine view when the panel connects to a DataEngine table.
        private void FlexPivotPanel_DataEngineConnectionChanged(object sender, EventArgs e)
        {
            // The null check covers the event arriving before the template parts are fetched.
            if (_elementRawDataGrid != null)
            {
                // Same source choice OnUpdated makes for a connected DataEngine.
                _elementRawDataGrid.ItemsSource = FlexPivotPanel.FlexPivotEngine.DataEngineView;
            }
        }

        private void _elementFlexPivotGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        // Binds child controls to this page's dependency properties by path name, using this page
        // as the binding source.
        private void BindChildElements()
        {

            // rawGrid
            _elementRawDataGrid.SetBinding(FlexGrid.ItemsSourceProperty, CreateBinding("DataSource", BindingMode.OneWay));

            // pivotControl
            _elementFlexPivotPanel.SetBinding(FlexPivotPanel.DataSourceProperty, CreateBinding("DataSource", BindingMode.TwoWay));

            // chart
            _elementFlexPivotChart.SetBinding(FlexPivotChart.ChartTypeProperty, CreateBinding("ChartType"));
            // Chart bindings use CreateBinding's default TwoWay mode; among the bindings above,
            // only the raw grid's ItemsSource is OneWay.
            _elementFlexPivotChart.SetBinding(FlexPivotChart.StackedProperty, CreateBinding("Stacked"));
            _elementFlexPivotChart.SetBinding(FlexPivotChart.ShowLegendProperty, CreateBinding("ShowLegend"));
            _elementFlexPivotChart.SetBinding(FlexPivotChart.ShowTitleProperty, CreateBinding("ShowTitle"));
            _elementFlexPivotChart.SetBinding(FlexPivotChart.ShowGridLinesProperty, CreateBinding("ShowGridLines"));
            _elementFlexPivotChart.SetBinding(FlexPivotChart.PaletteProperty, CreateBinding("Palette"));
            _elementFlexPivotChart.SetBinding(FlexPivotChart.MaxSeriesProperty, CreateBinding("MaxSeries"));
            _elementFlexPivotChart.SetBinding(FlexPivotChart.MaxPointsProperty, CreateBinding("MaxPoints"));
            _elementFlexPivotChart.SetBinding(FlexPivotChart.ChartTotalsProperty, CreateBinding("ChartTotals"));
            _elementFlexPivotChart.SetBinding(FlexPivotChart.ScrollPointsProperty, CreateBinding("ScrollPoints"));

            // pivotgrid
            _elementFlexPivotGrid.SetBinding(FlexPivotGrid.ShowDetailOnRightClickProperty, CreateBinding("ShowDetailOnRightClick"));
            _elementFlexPivotGrid.SetBinding(FlexPivotGrid.SubtotalBackgroundProperty, CreateBinding("SubtotalBackground"));
            _elementFlexPivotGrid.SetBinding(FlexPivotGrid.CollapsibleSubtotalsProperty, CreateBinding("CollapsibleSubtotals"));
            // Totals and zero settings bind to the panel rather than the grid;
            // FlexPivotEngine_Updated checks for these exact bindings before copying engine values
            // back.
            _elementFlexPivotPanel.SetBinding(FlexPivotPanel.ShowTotalsColumnsProperty, CreateBinding("ShowTotalsColumns"));
            _elementFlexPivotPanel.SetBinding(FlexPivotPanel.ShowTotalsRowsProperty, CreateBinding("ShowTotalsRows"));
            _elementFlexPivotPanel.SetBinding(FlexPivotPanel.ShowZerosProperty, CreateBinding("ShowZeros"));

            // Undo and redo visibility follows ShowUndoRedo through VisibilityConverter, one
            // converter instance per button.
            _elementMenuUndo.SetBinding(UIElement.VisibilityProperty,
                new Binding("ShowUndoRedo") { Source = this, Converter = new VisibilityConverter() });
            _elementMenuRedo.SetBinding(UIElement.VisibilityProperty,
                new Binding("ShowUndoRedo") { Source = this, Converter = new VisibilityConverter() });

            // fonts: chart, pivot panel, pivot grid, raw grid
            CreateFontBindings(_elementFlexPivotChart);
            CreateFontBindings(_elementFlexPivotPanel);
            CreateFontBindings(_elementFlexPivotGrid);
            CreateFontBindings(_elementRawDataGrid);
        }

        // Binds the five font properties of element to the same properties on this page, so a font
        // change on the page reaches each child.
        private void CreateFontBindings(FrameworkElement element)
        {
            element.SetBinding<FlexPivotPage>(FontSizeProperty, this, tc => tc.FontSize, null, false);
            element.SetBinding<FlexPivotPage>(FontFamilyProperty, this, tc => tc.FontFamily, null, false);
            element.SetBinding<FlexPivotPage>(FontStyleProperty, this, tc => tc.FontStyle, null, false);
            element.SetBinding<FlexPivotPage>(FontWeightProperty, this, tc => tc.FontWeight, null, false);
            element.SetBinding<FlexPivotPage>(FontStretchProperty, this, tc => tc.FontStretch, null, false);
        }

        // Binding to a page property with this page as Source; the mode is TwoWay unless another
        // is given.
        private Binding CreateBinding(string path, BindingMode bindingMode = BindingMode.TwoWay)
        {
            return new Binding(path) { Source = this, Mode = bindingMode };
        }
        #endregion

        #region ** object model

        /// <summary>
        /// Gets or sets the maximum number of raw data rows to load.
        /// </summary>
        /// <remarks>
        /// This property only applies when the control is connected
        /// to a DataEngine project or view.
        /// </remarks>
        [Category("Behavior")]
        [Description("Maximum raw data rows to show when connected to C1 DataEngine.")]
        [DefaultValue(10000)]
        public int RawGridLimit
        {
            // Delegates to the panel, so it works only once the template has supplied
            // FlexPivotPanel.
            get { return this.FlexPivotPanel.RawViewLimit; }
            set
            {
                // Assigning the current value is a no-op and leaves the panel untouched.
                if (RawGridLimit == value)
                {
                    return;
                }
                this.FlexPivotPanel.RawViewLimit = value;
            }
        }

        /// <summary>
        /// Gets a reference to the <see cref="C1.WPF.Pivot.FlexPivotPanel"/> that drives
        /// the grid and the chart in the control.
        /// </summary>
        public FlexPivotPanel FlexPivotPanel
        {
            // Null until OnApplyTemplate fills the field; the same holds for the other part
            // getters below.
            get { return _elementFlexPivotPanel; }
        }

        /// <summary>
        /// Gets a reference to the <see cref="C1.WPF.Pivot.FlexPivotGrid"/> contained in the control.
        /// </summary>
        public FlexPivotGrid FlexPivotGrid
        {
            get { return _elementFlexPivotGrid; }
        }

        /// <summary>
        /// Gets a reference to the raw data <see cref="C1.WPF.Grid.FlexGrid"/> contained in the control.
        /// </summary>
        public FlexGrid RawDataGrid
        {
            get { return _elementRawDataGrid; }
        }

        /// <summary>
        /// Gets a reference to the <see cref="C1.WPF.Pivot.FlexPivotChart"/> contained in the control.
        /// </summary>
        public FlexPivotChart FlexPivotChart
        {
            get { return _elementFlexPivotChart; }
        }

        /// <summary>
        /// Gets a reference to the <see cref="C1.FlexPivot.C1FlexPivotEngine"/> that is the data source for the grid and the chart.
        /// </summary>
        public C1FlexPivotEngine FlexPivotEngine
        {
            get { return this.FlexPivotPanel.FlexPivotEngine; }
        }

        /// <summary>
        /// Gets a reference to the <see cref="C1.WPF.Ribbon.C1ToolStrip"/> menu in the control.
        /// </summary>
        public C1ToolStrip MainMenu
        {
            get { return _elementMainMenu; }
        }

        /// <summary>
        /// Gets or sets an XML string that describes the current view.
        /// </summary>
        /// <remarks>
        /// You can capture the view definition, save it on the server as
        /// part of the current user's profile, and then restore it the next
        /// time the user opens the view.
        /// </remarks>
        public string ViewDefinition
        {
            // get
            get
            {
                // write view definition to a string
                var sb = new StringBuilder();
                // Uses the engine's writer settings; disposing the writer flushes it into sb
                // before ToString is called.
                using (var xw = XmlWriter.Create(sb, C1FlexPivotEngine.GetXmlWriterSettings()))
                {
                    WriteXml(xw);
                }

                // done
                return sb.ToString();
            }
            // set
            set
            {
                // load view definition from a string
                var xmlR = XmlReader.Create(new StringReader(value));
                // ReadXml applies each section. The change check then compares the new
                // serialization with the last one reported, so loading an identical view raises no
                // event.
                ReadXml(xmlR);
                OnViewDefinitionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the view definition to a file.
        /// </summary>
        /// <param name="path">Path of the file to create.</param>
        public void WriteXml(string path)
        {
            // FileMode.Create overwrites an existing file.
            using (var fs = new FileStream(path, FileMode.Create))
            {
                using (var xw = XmlWriter.Create(fs, C1FlexPivotEngine.GetXmlWriterSettings()))
                {
                    WriteXml(xw);
                }
            }
        }

        /// <summary>
        /// Writes the view definition to an <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="xw">The <see cref="XmlWriter"/> where the view definition is written to.</param>
        public void WriteXml(XmlWriter xw)
        {
            // open master element
            xw.WriteStartElement("FlexPivotPage");

            // write view definitions for controls
            FlexPivotEngine.WriteXml(xw);
            // Sections are written as engine, report options and chart; ReadXml matches them by
            // element name, not by position.
            _reportOptions.WriteXml(xw);
            FlexPivotChart.WriteXml(xw);

            // close master element
            xw.WriteEndElement();
        }

        /// <summary>
        /// Reads control definition from a file.
        /// </summary>
        /// <param name="path">Path of the file to read from.</param>
        public void ReadXml(string path)
        {
            // FileMode.Open requires the file to exist.
            using (var fs = new FileStream(path, FileMode.Open))
            {
                var xr = XmlReader.Create(fs);
                ReadXml(xr);
            }
        }
        /// <summary>
        /// Reads control definition from an <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="xr">The <see cref="XmlReader"/> to read from.</param>
        public void ReadXml(XmlReader xr)
        {
            // read document
            var done = false;
            // Walks nodes from the reader's current position. A fresh reader starts on no node, so
            // the first pass matches nothing and Read advances it.
            while (!done)
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    // Known sections are handed to their owners as subtrees. Any other element is
                    // not consumed here, so the loop continues into its children.
                    switch (xr.Name)
                    {
                        case "C1FlexPivotEngine":
                            FlexPivotEngine.ReadXml(xr.ReadSubtree());
                            break;
                        case "PivotPrintDocument":
                            _reportOptions.ReadXml(xr.ReadSubtree());
                            break;
                        case FlexPivotChartElementName:
                            _elementFlexPivotChart.ReadXml(xr.ReadSubtree());
                            break;
                    }
                }
                // Stops at the closing FlexPivotPage tag, or at end of input when Read returns
                // false.
                if (xr.NodeType == XmlNodeType.EndElement && xr.Name == "FlexPivotPage")
                {
                    break;
                }
                done = !xr.Read();
            }
        }
        #endregion

        #region ** events
        /// <summary>
        /// Occurs when the view is about to be updated.
        /// </summary>
        public event EventHandler Updating;
        /// <summary>
        /// Raises the <see cref="Updating"/> event.
        /// </summary>
        protected virtual void OnUpdating(EventArgs e)
        {
            if (Updating != null)
            {
                Updating(this, e);
            }
        }

        /// <summary>
        /// Occurs after the view has been updated.
        /// </summary>
        public event EventHandler Updated;
        /// <summary>
        /// Raises the <see cref="Updated"/> event.
        /// </summary>
        protected virtual void OnUpdated(EventArgs e)
        {
            if (Updated != null)
            {
                Updated(this, e);
            }
            if (_elementRawDataGrid != null)
            {
                // The raw grid shows the engine's in-memory DataSource when no DataEngine is
                // connected and DataEngineView when one is, so the raw tab follows the connection
                // state.
                if (!FlexPivotPanel.FlexPivotEngine.IsDataEngineConnected)
                {
                    _elementRawDataGrid.ItemsSource = FlexPivotPanel.FlexPivotEngine.DataSource;
                }
                else
                {
                    _elementRawDataGrid.ItemsSource = FlexPivotPanel.FlexPivotEngine.DataEngineView;

                }
            }
        }

        /// <summary>
        /// Occurs after the underlying <see cref="C1FlexPivotEngine"/> is loaded with new data.
        /// </summary>
        public event EventHandler LoadedFields;
        /// <summary>
        /// Raises the <see cref="LoadedFields"/> event.
        /// </summary>
        protected virtual void OnLoadedFields(EventArgs e)
        {
            if (LoadedFields != null)
            {
                LoadedFields(this, e);
            }
        }

        /// <summary>
        /// Occurs when the view definition changes.
        /// </summary>
        public event EventHandler ViewDefinitionChanged;
        /// <summary>
        /// Raises the <see cref="ViewDefinitionChanged"/> event.
        /// </summary>
        protected virtual void OnViewDefinitionChanged(EventArgs e)
        {
            // Serializes the whole view on every call and raises the event only when the text
            // differs. For example, two calls with no change in between raise it at most once.
            string currentViewDefinition = ViewDefinition;
            if (currentViewDefinition != _lastViewDefinition)
            {
                _lastViewDefinition = currentViewDefinition;
                if (ViewDefinitionChanged != null)
                {
                    ViewDefinitionChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="DataSource"/> property changes.
        /// </summary>
        public event EventHandler DataSourceChanged;
        /// <summary>
        /// Raises the <see cref="DataSourceChanged"/> event.
        /// </summary>
        protected virtual void OnDataSourceChanged(EventArgs e)
        {
            if (DataSourceChanged != null)
            {
                DataSourceChanged(this, e);
            }
        }

        #endregion

        #region ** report options
        /// <summary>
        /// Displays the report options dialog, which you can use to configure the print document.
        /// </summary>
        public void ShowReportOptions()
        {
            // Modal dialog of 600 by 350 over the same _reportOptions instance used by printing
            // and the XML.
            var w = new Window()
            {
                Title = C1.WPF.Pivot.Resources.Resources.DocumentOptions,
                Content = new PivotReportOptions(_reportOptions),
                Width = 600,
                Height = 350,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // The dialog takes the page's font family and size.
            w.FontFamily = this.FontFamily;
            w.FontSize = this.FontSize;
            w.ShowDialog();
        }
        #endregion

        #region ** control event handlers

        private void FlexPivotGrid_SortedColumn(object sender, GridCellRangeEventArgs e)
        {
            _elementFlexPivotChart.UpdateChart();
        }

        private void FlexPivotGrid_ResizedColumn(object sender, GridCellRangeEventArgs e)
        {
            // A column resize is treated as a possible view change; OnViewDefinitionChanged
            // decides whether anything really changed.
            OnViewDefinitionChanged(e);
        }

        private void FlexPivotPanel_ViewDefinitionChanged(object sender, EventArgs e)
        {
            OnViewDefinitionChanged(e);
        }

        private void FlexPivotPanel_DataSourceChanged(object sender, EventArgs e)
        {
            OnDataSourceChanged(e);
        }

        private void _elementMenuOpen_Click(object sender, RoutedEventArgs e)
        {
            string fileDialogFilter = C1.WPF.Pivot.Resources.Resources.FileDialogFilter;
            var ofd = new OpenFileDialog()
            {
                Filter = fileDialogFilter
            };
            var showDialogResult = ofd.ShowDialog();
            // ShowDialog returns a nullable bool, and Value is true only when the user confirmed a
            // file.
            if (showDialogResult.Value)
            {
                var fi = new FileInfo(ofd.FileName);
                string def;
                using (var reader = fi.OpenText())
                {
                    def = reader.ReadToEnd();
                }
                // Goes through the setter, so the file is parsed as a view and
                // ViewDefinitionChanged fires if it differs.
                this.ViewDefinition = def;
            }
        }

        private void _elementMenuSave_Click(object sender, RoutedEventArgs e)
        {
            string fileDialogFilter = C1.WPF.Pivot.Resources.Resources.FileDialogFilter;
            var sfd = new SaveFileDialog()
            {
                Filter = fileDialogFilter,
                DefaultExt = C1.WPF.Pivot.Resources.Resources.DefaultExtension
            };
            var showDialogResult = sfd.ShowDialog();
            if (showDialogResult.Value)
            {
                // OpenFile creates or overwrites the chosen file, and the whole serialized view is
                // written as text.
                using (var sw = new StreamWriter(sfd.OpenFile()))
                {
                    sw.Write(ViewDefinition);
                }
            }
        }

        private void _elementMenuExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var sfd = new SaveFileDialog()
                {
                    Filter = C1.WPF.Pivot.Resources.Resources.ExportDialogFilter,
                    DefaultExt = C1.WPF.Pivot.Resources.Resources.ExportDialogDefaultExt
                };
                var showDialogResult = sfd.ShowDialog();
                if (showDialogResult.Value)
                {
                    using (var stream = sfd.OpenFile())
                    {
                        // The format follows the lowercased extension: Sales.CSV gives .csv and a
                        // CSV export, while .xlsx or no extension falls through to plain text.
                        var ext = Path.GetExtension(sfd.SafeFileName).ToLower();
                        switch (ext)
                        {
                            case ".html":
                                this.FlexPivotGrid.Save(stream, GridFileFormat.Html);
                                break;
                            case ".csv":
                                this.FlexPivotGrid.Save(stream, GridFileFormat.Csv);
                                break;
                            case ".txt":
                            default:
                                this.FlexPivotGrid.Save(stream, GridFileFormat.Text);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in the dialog, the file or the save are shown in a message box instead
                // of propagating.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK);
            }
        }
        private void _elementMenuPrint_Click(object sender, RoutedEventArgs e)
        {
            // A new print manager is made per click and given the page and the shared report
            // options.
            var printManager = new PivotPrintManager();
            printManager.Print(this, _reportOptions);
        }
        private void _elementMenuPrintOptions_Click(object sender, RoutedEventArgs e)
        {
            ShowReportOptions();
        }

        // Radio-style menu: the clicked item's Tag becomes ChartType and every other item is
        // unchecked.
        private void _elementMenuChartType_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as C1ToggleButtonTool;
            this.ChartType = (ChartType)item.Tag;
            // The loop casts every tool to C1ToggleButtonTool; OnAfterApplyTemplate fills this
            // menu only with such tools.
            foreach (C1ToggleButtonTool mi in _elementMenuChartType.Tools)
            {
                mi.IsChecked = mi == item;
            }
        }

        // Same radio behaviour for the palette menu, writing the page's Palette property.
        private void _elementMenuPalette_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as C1ToggleButtonTool;
            Palette = (C1.Chart.Palette)item.Tag;
            foreach (C1ToggleButtonTool mi in _elementMenuPalette.Tools)
            {
                mi.IsChecked = mi == item;
            }
        }

        private void C1ToggleButtonTool_ItemClick(object sender, RoutedEventArgs e)
        {
            var item = sender as C1ToggleButtonTool;
            // Checked state after the click, used by the on/off options below.
            var value = item.IsChecked == true;
            // Dispatch relies on each tool's Name equalling its element-name constant, the same
            // name OnApplyTemplate used to find it.
            switch (item.Name)
            {
                case MenuTRGrandElementName:
                    ShowTotalsRows = ShowTotals.GrandTotals;
                    // Totals choices act as radio items. The clicked one is forced checked,
                    // because clicking an already checked item would uncheck it while the
                    // unchanged property raises no callback to restore it. When the value does
                    // change, SynchronizeMenu unchecks the rest.
                    item.IsChecked = true;
                    break;
                case MenuTRSubElementName:
                    ShowTotalsRows = ShowTotals.Subtotals;
                    item.IsChecked = true;
                    break;
                case MenuTRNoneElementName:
                    ShowTotalsRows = ShowTotals.None;
                    item.IsChecked = true;
                    break;
                case MenuTCGrandElementName:
                    ShowTotalsColumns = ShowTotals.GrandTotals;
                    item.IsChecked = true;
                    break;
                case MenuTCSubElementName:
                    ShowTotalsColumns = ShowTotals.Subtotals;
                    item.IsChecked = true;
                    break;
                case MenuTCNoneElementName:
                    ShowTotalsColumns = ShowTotals.None;
                    item.IsChecked = true;
                    break;
                case MenuZerosElementName:
                    ShowZeros = value;
                    break;
                case MenuTitleElementName:
                    ShowTitle = value;
                    break;
                case MenuGridlinesElementName:
                    ShowGridLines = value;
                    break;
                case MenuStackedElementName:
                    Stacked = value;
                    break;
                case MenuTotalsOnlyElementName:
                    ChartTotals = value;
                    var engine = this.FlexPivotPanel.FlexPivotEngine;
                    // Turning on totals-only charting while column totals are None switches the
                    // engine to grand totals; turning it off leaves the totals setting alone.
                    if (value && engine.ShowTotalsColumns == ShowTotals.None)
                    {
                        engine.ShowTotalsColumns = ShowTotals.GrandTotals;
                    }
                    break;
            }
        }

        private void FlexPivotEngine_Updating(object sender, EventArgs e)
        {
            OnUpdating(e);
        }

        private void FlexPivotEngine_Updated(object sender, EventArgs e)
        {
            // The engine's value is copied into the page property only when the binding from
            // BindChildElements is present; the property's callback then re-syncs the menu.
            if (_elementFlexPivotPanel.GetBindingExpression(FlexPivotPanel.ShowZerosProperty) != null)
            {
                this.ShowZeros = FlexPivotEngine.ShowZeros;
            }
            if (_elementFlexPivotPanel.GetBindingExpression(FlexPivotPanel.ShowTotalsRowsProperty) != null)
            {
                this.ShowTotalsRows = FlexPivotEngine.ShowTotalsRows;
            }
            if (_elementFlexPivotPanel.GetBindingExpression(FlexPivotPanel.ShowTotalsColumnsProperty) != null)
            {
                this.ShowTotalsColumns = FlexPivotEngine.ShowTotalsColumns;
            }
            // Raw-grid headers are replaced with field captions, using each column's Binding as
            // the field name. A column whose lookup fails keeps its header, because the exception
            // is swallowed.
            if (_elementRawDataGrid != null)
            {
                foreach (var c in _elementRawDataGrid.Columns)
                {
                    try
                    {
                        var name = c.Binding;
                        c.Header = _elementFlexPivotPanel.FlexPivotEngine.Fields[name].Caption;
                    }
                    catch { }
                }
            }

            // Raised last, once the properties and headers reflect the update; OnUpdated also
            // re-points the raw grid.
            OnUpdated(e);
        }

        private void FlexPivotEngine_LoadedFields(object sender, EventArgs e)
        {
            OnLoadedFields(e);
        }
        #endregion

        #region ** property change handlers
        // raw grid
        private void OnShowRawDataChanged(bool oldValue)
        {
            // Adds or removes the raw-data tab to match ShowRawData. The Contains checks stop
            // repeated calls from adding the tab twice, and a re-added tab goes to the end of the
            // tab list.
            if (this._isLoaded)
            {
                if (this.ShowRawData)
                {
                    if (!this._elementTab.Items.Contains(this._elementTabRawData))
                    {
                        this._elementTab.Items.Add(this._elementTabRawData);
                    }
                }
                else
                {
                    if (this._elementTab.Items.Contains(this._elementTabRawData))
                    {
                        this._elementTab.Items.Remove(this._elementTabRawData);
                    }
                }
            }
        }

        // view menu
        private void SynchronizeMenu()
        {
            // Sets every menu check mark from the current property values; it does nothing before
            // the template parts are wired.
            if (this._isLoaded)
            {
                // controls on the Chart Type menu
                foreach (C1ToggleButtonTool menu in _elementMenuChartType.Tools)
                {
                    // Only the item whose Tag equals the current value is checked; with
                    // ChartType.Bar, for example, just the entry tagged Bar.
                    CheckMenuItem(menu, (ChartType)menu.Tag == this.ChartType);
                }

                foreach (C1ToggleButtonTool menu in _elementMenuPalette.Tools)
                {
                    CheckMenuItem(menu, (C1.Chart.Palette)menu.Tag == Palette);
                }

                CheckMenuItem(_elementMenuTitle, ShowTitle);
                CheckMenuItem(_elementMenuGridlines, ShowGridLines);
                CheckMenuItem(_elementMenuStacked, Stacked);
                CheckMenuItem(_elementMenuTotalsOnly, ChartTotals);

                CheckMenuItem(_elementMenuTRGrand, this.ShowTotalsRows == ShowTotals.GrandTotals);
                CheckMenuItem(_elementMenuTRSub, this.ShowTotalsRows == ShowTotals.Subtotals);
                CheckMenuItem(_elementMenuTRNone, this.ShowTotalsRows == ShowTotals.None);

                CheckMenuItem(_elementMenuTCGrand, this.ShowTotalsColumns == ShowTotals.GrandTotals);
                CheckMenuItem(_elementMenuTCSub, this.ShowTotalsColumns == ShowTotals.Subtotals);
                CheckMenuItem(_elementMenuTCNone, this.ShowTotalsColumns == ShowTotals.None);
                CheckMenuItem(_elementMenuZeros, ShowZeros);
            }
        }
        // Ignores items that are null or not toggle tools, which covers optional parts absent from
        // the template.
        private void CheckMenuItem(object item, bool value)
        {
            var mi = item as C1ToggleButtonTool;
            if (mi != null)
            {
                mi.IsChecked = value;
            }
        }
        // Each of these change callbacks only re-syncs menu check marks through SynchronizeMenu.
        private void OnChartTotalsChanged(bool oldValue)
        {
            this.SynchronizeMenu();
        }
        private void OnChartTypeChanged(ChartType oldValue)
        {
            this.SynchronizeMenu();
        }
        private void OnPaletteChanged(C1.Chart.Palette oldValue)
        {
            this.SynchronizeMenu();
        }
        private void OnShowGridLinesChanged(bool oldValue)
        {
            this.SynchronizeMenu();
        }
        private void OnShowTitleChanged(bool oldValue)
        {
            this.SynchronizeMenu();
        }
        private void OnShowTotalsColumnsChanged(ShowTotals oldValue)
        {
            this.SynchronizeMenu();
        }
        private void OnShowTotalsRowsChanged(ShowTotals oldValue)
        {
            this.SynchronizeMenu();
        }
        // ShowUndoRedo shows or hides the buttons through the Visibility bindings in
        // BindChildElements; this callback only re-syncs check marks.
        private void OnShowUndoRedoChanged(bool oldValue)
        {
            this.SynchronizeMenu();
        }
        private void OnShowZerosChanged(bool oldValue)
        {
            this.SynchronizeMenu();
        }
        private void OnStackedChanged(bool oldValue)
        {
            this.SynchronizeMenu();
        }
        #endregion
    }
}

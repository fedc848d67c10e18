namespace C1.WPF.Pivot
{
    using  System;
    using  System.Collections;
    using  System.Collections.Generic;
    using  System.Linq;
    using  System.Windows.Controls;
    using  System.Windows;
    using  C1.WPF.Core;
    using  System.Windows.Input;
    using  System.Windows.Media;
    using  System.Windows.Markup;
    using  System.Xml;
    using  C1.FlexPivot;
    using  System.Data;
    using  System.Windows.Media.Animation;
    using  System.Globalization;
    using System.ComponentModel;
    using C1.WPF.Menu;
    
    
    /// <summary>
    /// Represents a control that contains all UI that is necessary for the end user to 
    /// manipulate the <see cref="C1FlexPivotEngine"/> object.
    /// </summary>
    /// <remarks>
    /// <para>
    /// FlexPivotPanel consists of two parts: list of fields to use in the pivot table and pivot table itself.
    /// The list of fields enables the user to change <see cref="C1FlexPivotEngine" /> properties that define how data
    /// is presented in the pivot table, for example user can change values of <see cref="C1FlexPivotField.Function"/>,
    /// <see cref="C1FlexPivotField.ShowAs"/> etc. The pivot table itself allows the user to change value filters using 
    /// the UI.
    /// </para> 
    /// <para>
    /// If you don't need the UI part you may use the <see cref="System.Data.DataTable">pivot table</see>
    /// represented by<see cref="FlexPivotPanel.FlexPivotTable"/> property. It is automatically updated
    /// when underlying data or <see cref="C1FlexPivotEngine.ViewDefinition" /> change. Though begin/end update
    /// mechanism is still valid.
    /// </para>
    /// </remarks>
    [TemplatePart(Name = RootElementName, Type = typeof(Grid))]
    [TemplatePart(Name = FieldsElementName, Type = typeof(ListBox))]
    [TemplatePart(Name = FilterElementName, Type = typeof(ListBox))]
    [TemplatePart(Name = RowsElementName, Type = typeof(ListBox))]
    [TemplatePart(Name = ColumnsElementName, Type = typeof(ListBox))]
    [TemplatePart(Name = ValuesElementName, Type = typeof(ListBox))]
    [TemplatePart(Name = CtxMenuElementName, Type = typeof(ContextMenu))]
    [TemplatePart(Name = CmdMoveUpElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdMoveDownElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdMoveToBegElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdMoveToEndElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdMoveToRowsElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdMoveToColsElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdMoveToValsElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdMoveToFilterElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdRemoveFieldElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdFieldSettingsElementName, Type = typeof(MenuItem))]
    [TemplatePart(Name = CmdTopSeparatorElementName, Type = typeof(Separator))]
    public class FlexPivotPanel : Control
    {
        private C1FlexPivotEngine _fpEngine = new C1FlexPivotEngine();
        private C1DragDropManager _dd = new C1DragDropManager();
        private string _lastViewDefinition;
		internal Grid _elementRoot;
		internal const string RootElementName = "Root";
		internal ListBox _elementFields;
		internal const string FieldsElementName = "Fields";
		internal ListBox _elementFilter;
		internal const string FilterElementName = "Filter";
		internal ListBox _elementRows;
		internal const string RowsElementName = "Rows";
		internal ListBox _elementColumns;
		internal const string ColumnsElementName = "Columns";
		internal ListBox _elementValues;
		internal const string ValuesElementName = "Values";
		internal ContextMenu _elementCtxMenu;
		internal const string CtxMenuElementName = "CtxMenu";
		internal MenuItem _elementCmdMoveUp;
		internal const string CmdMoveUpElementName = "CmdMoveUp";
		internal MenuItem _elementCmdMoveDown;
		internal const string CmdMoveDownElementName = "CmdMoveDown";
		internal MenuItem _elementCmdMoveToBeg;
		internal const string CmdMoveToBegElementName = "CmdMoveToBeg";
		internal MenuItem _elementCmdMoveToEnd;
		internal const string CmdMoveToEndElementName = "CmdMoveToEnd";
		internal MenuItem _elementCmdMoveToRows;
		internal const string CmdMoveToRowsElementName = "CmdMoveToRows";
		internal MenuItem _elementCmdMoveToCols;
		internal const string CmdMoveToColsElementName = "CmdMoveToCols";
		internal MenuItem _elementCmdMoveToVals;
		internal const string CmdMoveToValsElementName = "CmdMoveToVals";
		internal MenuItem _elementCmdMoveToFilter;
		internal const string CmdMoveToFilterElementName = "CmdMoveToFilter";
		internal MenuItem _elementCmdRemoveField;
		internal const string CmdRemoveFieldElementName = "CmdRemoveField";
		internal MenuItem _elementCmdFieldSettings;
		internal const string CmdFieldSettingsElementName = "CmdFieldSettings";
		internal Separator _elementCmdTopSeparator;
		internal const string CmdTopSeparatorElementName = "CmdTopSeparator";
        /// <summary>Identifies the <see cref="DataSource"/> dependency property.</summary>
        /// <remarks>
        /// DataSource determines the source used to create the pivot table.
        /// This should be assigned IEnumerable, IList or DataTable.
        /// </remarks>
		public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(object), typeof(FlexPivotPanel), new PropertyMetadata(new PropertyChangedCallback(OnDataSourcePropertyChanged)));
        /// <summary>Identifies the <see cref="ShowTotalsRows"/> dependency property.</summary>
        /// <remarks>
        /// ShowTotalsRows determines whether row totals should be displayed. 
        /// </remarks>
		[DefaultValue(ShowTotals.GrandTotals)]
		public static readonly DependencyProperty ShowTotalsRowsProperty = DependencyProperty.Register("ShowTotalsRows", typeof(ShowTotals), typeof(FlexPivotPanel), new PropertyMetadata(ShowTotals.GrandTotals, new PropertyChangedCallback(OnShowTotalsRowsPropertyChanged)));
        /// <summary>Identifies the <see cref="ShowTotalsColumns"/> dependency property.</summary>
        /// <remarks>
        /// ShowTotalsColumns determines whether column totals should be displayed. 
        /// </remarks>
		[DefaultValue(ShowTotals.GrandTotals)]
		public static readonly DependencyProperty ShowTotalsColumnsProperty = DependencyProperty.Register("ShowTotalsColumns", typeof(ShowTotals), typeof(FlexPivotPanel), new PropertyMetadata(ShowTotals.GrandTotals, new PropertyChangedCallback(OnShowTotalsColumnsPropertyChanged)));
        /// <summary>Identifies the <see cref="ShowZeros"/> dependency property.</summary>
        /// <remarks>
        /// ShowZeros determines whether the empty cell should be filled with 0 or not.
        /// </remarks>
		[DefaultValue(true)]
		public static readonly DependencyProperty ShowZerosProperty = DependencyProperty.Register("ShowZeros", typeof(bool), typeof(FlexPivotPanel), new PropertyMetadata(true, new PropertyChangedCallback(OnShowZerosPropertyChanged)));
        
        static FlexPivotPanel()
        {
            
            // This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            // This style is defined in themes\generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlexPivotPanel), new FrameworkPropertyMetadata(typeof(FlexPivotPanel)));
        }
        
        /// <summary>
        /// Initializes custom defaults for properties.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            // Key columns are hidden in the pivot table by default.
            _fpEngine.ShowKeyColumns = false;
            // Engine events are re-raised through the panel's virtual On* methods so that
            // subclasses and panel subscribers see them.
            _fpEngine.Updating += new EventHandler(FlexPivotEngine_Updating);
            _fpEngine.Updated += new EventHandler(FlexPivotEngine_Updated);
            _fpEngine.LoadedFields += new EventHandler(FlexPivotEngine_LoadedFields);
            // Licensing is checked on every construction. CreateWorkspace relies on that by
            // building a throwaway panel.
            C1.Util.Licensing.LicenseHelper.Validate(typeof(FlexPivotPanel), this);

            this.MouseRightButtonDown += (s, e) =>
            {
                // A right click anywhere on the panel hides the menu. The field presenters make it
                // visible again when they open it.
                _elementCtxMenu.Visibility = Visibility.Collapsed;
            };
            _fpEngine.UpdateProgressChanged += (c, d) =>
            {
                // The panel stays disabled while the engine reports progress. The Updated handler
                // below is the only place that re-enables it.
                this.IsEnabled = false;
            };
            _fpEngine.Updated += (c, d) =>
            {
                this.IsEnabled = true;
            };
            
        }

        /// <summary>
        /// This method is executed when panel's template is applied.
        /// </summary>
        private void OnAfterApplyTemplate()
        {
            // The list boxes show the engine's own field collections, so changes made through the
            // engine appear in the UI without copying.
            _elementFields.ItemsSource = _fpEngine.Fields;
            _elementFilter.ItemsSource = _fpEngine.FilterFields;
            _elementRows.ItemsSource = _fpEngine.RowFields;
            _elementColumns.ItemsSource = _fpEngine.ColumnFields;
            _elementValues.ItemsSource = _fpEngine.ValueFields;

            //register handlers for context menu items

            foreach ( object o in _elementCtxMenu.Items )
            {
                if ( o is MenuItem )
                {
                    (o as MenuItem).Click += new RoutedEventHandler(_ctxMenu_ItemClick);
                }
            }

            //register drop targets
            foreach ( ItemsControl targetElement in new ItemsControl[] 
                { _elementFields, _elementFilter, _elementRows, _elementColumns, _elementValues } )
            {
                // All five lists accept drops, including the master field list, which deactivates
                // fields dropped onto it.
                _dd.RegisterDropTarget(targetElement, true);
                // A list without its own item template shows its fields as draggable items.
                targetElement.ItemTemplate = targetElement.ItemTemplate ?? GetDefaultDataTemplate();
            }

            _dd.DragLeave += new DragDropEventHandler(_dd_DragLeave);
            _dd.DragEnter += new DragDropEventHandler(_dd_DragEnter);
            _dd.DragDrop += new DragDropEventHandler(_dd_DragDrop);

            // prevent auto scroll because document always fits into viewport. 
            _dd.AutoScroll = false;

            (GetTemplateChild("_chkDeferUpdates") as CheckBox).Click += new RoutedEventHandler(_chkDeferUpdates_Click);
        }

        /// <summary>
        /// Gets a <see cref="DataTable"/> representing pivot table.
        /// </summary>
        /// <value>A <see cref="DataTable"/> representing pivot table.</value>
        /// <remarks>All changes in <see cref="C1FlexPivotEngine"/> object results in automatic pivot table 
        /// recalculationb. The view of <see cref="C1FlexPivotEngine"/> object 
        /// is produced by applying <see cref="C1FlexPivotEngine.OutlineView">OutlineView</see> property value 
        /// to the pivot table. </remarks>
        public DataTable FlexPivotTable
        {
            get { return _fpEngine.FlexPivotTable; }
        }


        /// <summary>
        /// Gets a <see cref="C1FlexPivotEngine"/> instance associated with the control.
        /// </summary>
        /// <value>A <see cref="C1FlexPivotEngine"/> instance associated with the control.</value>
        /// <remarks>Initially <see cref="C1FlexPivotEngine"/> object contains its default settings. 
        /// Some of the properties are set by the UI changes, for example, properties of the <see cref="C1FlexPivotField">Field</see> 
        /// objects are changed by the user when the control is rendered. These properties can be changed by the application 
        /// programmatically as well. All changes in the <see cref="C1FlexPivotEngine"/> object 
        /// results in recalculation of the pivot table. View of the Pivot table is produced by applying <see cref="C1FlexPivotEngine.OutlineView">OutlineView</see> 
        /// property to the pivot table.
        /// </remarks>
        public C1FlexPivotEngine FlexPivotEngine
        {
            get { return _fpEngine; }
        }

        /// <summary>Occurs when <see cref="FlexPivotPanel"/> contents are changed.</summary>
        public event EventHandler Updating;
        /// <summary>
        /// Raises the <see cref="Updating"/> event with the given arguments.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnUpdating(EventArgs e)
        {
            // The view definition check runs before the cancellation test, so
            // ViewDefinitionChanged can fire even for an update that is later reported as
            // cancelled.
            OnViewDefinitionChanged(e);
            if (e is AsyncCompletedEventArgs && ((AsyncCompletedEventArgs)e).Cancelled )
            {
                return;
            }


            if (Updating != null)
            {
                Updating(this, e);
            }
        }

        /// <summary>Occurs when the <see cref="C1FlexPivotEngine.FlexPivotTable"/> property is updated.</summary>
        public event EventHandler Updated;
        /// <summary>
        /// Raises the <see cref="Updated"/> event with the given arguments.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnUpdated(EventArgs e)
        {
            if (e is AsyncCompletedEventArgs && ((AsyncCompletedEventArgs)e).Cancelled)
            {
                return;
            }
            if (Updated != null)
            {
                Updated(this, e);
            }
        }


        /// <summary>Occurs when the <see cref="FlexPivotPanel"/> loads its fields list.</summary>
        public event EventHandler LoadedFields;
        /// <summary>
        /// Raises the <see cref="LoadedFields"/> event with the given arguments.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnLoadedFields(EventArgs e)
        {
            if (LoadedFields != null)
            {
                LoadedFields(this, e);
            }
        }

        /// <summary>
        /// Restores or retrieves the current object state in string format.
        /// </summary>
        /// <value>A <see cref="String"/> representing control view definition.</value>
        public string ViewDefinition
        {
            get { return _fpEngine.ViewDefinition; }
            set { _fpEngine.ViewDefinition = value; }
        }

        /// <summary>Occurs when the <see cref="ViewDefinition"/> property changes.</summary>
        public event EventHandler ViewDefinitionChanged;

        private DataTemplate GetDefaultDataTemplate()
        {
            // XAML template
            string DefaultItemsTemplateString = "<DataTemplate" + " " +
                "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"" + " " +
                "xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"" + " " +
                "xmlns:local=\"http://schemas.veltenor.com/winfx/2006/xaml\"" + ">";
            DefaultItemsTemplateString += "<local:DraggableItem Background=\"Transparent\" HorizontalAlignment=\"Stretch\">";
            DefaultItemsTemplateString += "<Grid>";
            DefaultItemsTemplateString += "<Grid.Resources>";
            DefaultItemsTemplateString += "<local:SubtotalConverter x:Key=\"SubtotalConverter\" />";
            DefaultItemsTemplateString += "<local:VisibilityConverter x:Key=\"visibilityConverter\" />";
            DefaultItemsTemplateString += "</Grid.Resources>";
            DefaultItemsTemplateString += "<Grid.ColumnDefinitions>";
            DefaultItemsTemplateString += "<ColumnDefinition Width=\"*\" />";
            DefaultItemsTemplateString += "<ColumnDefinition Width=\"auto\" />";
            DefaultItemsTemplateString += "</Grid.ColumnDefinitions>";
            DefaultItemsTemplateString += "<StackPanel Orientation=\"Horizontal\">";
            DefaultItemsTemplateString += "<TextBlock Text=\"{Binding Caption}\" HorizontalAlignment=\"Stretch\" />";
            DefaultItemsTemplateString += "</StackPanel>";
            DefaultItemsTemplateString += "<TextBlock Grid.Column=\"1\" HorizontalAlignment=\"Right\" Visibility=\"{Binding Filter.IsActive,Converter={StaticResource visibilityConverter}}\" Text=\"&#xE16E;\" VerticalAlignment=\"Center\" FontFamily=\"Segoe UI Symbol\" />";
            DefaultItemsTemplateString += "</Grid>";
            DefaultItemsTemplateString += "</local:DraggableItem>";
            DefaultItemsTemplateString += "</DataTemplate>";

            // The template is parsed from markup at runtime, so its namespaces must resolve to the
            // types it names.
            return (DataTemplate)System.Windows.Markup.XamlReader.Load(XmlReader.Create(new System.IO.StringReader(DefaultItemsTemplateString)));
        }

        /// <summary>
        /// Raises the <see cref="ViewDefinitionChanged"/> event with the given arguments.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnViewDefinitionChanged(EventArgs e)
        {
            string viewDef = ViewDefinition;
            // The event fires only when the string actually differs from the last one seen.
            // Because the stored value starts as null, the first non-null definition always raises
            // it.
            if (viewDef != _lastViewDefinition)
            {
                _lastViewDefinition = viewDef;
                if (ViewDefinitionChanged != null)
                {
                    ViewDefinitionChanged(this, e);
                }
            }
        }

        /// <summary>Occurs when the <see cref="DataSource"/> property changes.</summary>
        public event EventHandler DataSourceChanged;
        /// <summary>
        /// Raises the <see cref="DataSourceChanged"/> event with the given arguments.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnDataSourceChanged(EventArgs e)
        {
            if (DataSourceChanged != null)
            {
                DataSourceChanged(this, e);
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="C1.DataEngine.Workspace" /> object to use when creating a pivot table.
        /// </summary>
        /// <value>A <see cref="C1.DataEngine.Workspace" /> object to use when creating a pivot table.</value>
        /// <remarks><para>When this property is set, you may connect a pivot table to a table or query defined by a workspace.</para>
        /// <para>This approach allows creation of much faster pivot tables. Besides that, an additional property - 
        /// <see cref="C1FlexPivotEngine.DataEngineViewLimit">FlexPivotEngine.DataEngineViewLimit</see> - is provided. It allows one to get a "preview" of a
        /// pivot table immediately.</para></remarks>
        public C1.DataEngine.Workspace Workspace
        {
            get { return _fpEngine.Workspace; }
            set { _fpEngine.Workspace = value; }
        }

        /// <summary>
        /// Returns a new <see cref="C1.DataEngine.Workspace"/> object that can be used to
        /// create a new <see cref="C1.DataEngine.Table"/> or <see cref="C1.DataEngine.Query"/> or for constructing 
        /// new SQL queries. 
        /// </summary>
        /// <returns>A new <see cref="C1.DataEngine.Workspace"/> object.</returns>
        public static C1.DataEngine.Workspace CreateWorkspace()
        {
            // just create an instance to ensure that license was validated
            new FlexPivotPanel();

            // The workspace is independent of any panel until it is assigned to Workspace.
            return new C1.DataEngine.Workspace();
        }

        /// <summary>
        /// Connects DataEngine based workspace.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method allows one to set the <see cref="C1.DataEngine.Table"/> or <see cref="C1.DataEngine.Query"/>
        /// as data source for a pivot table. Normally, the <see cref="C1.DataEngine.Table"/> or <see cref="C1.DataEngine.Query"/> 
        /// is accessed by a name such as <i>Database.Table</i>. <i>Database</i> is one of the <see cref="C1.DataEngine.Database" /> 
        /// objects inside the <see cref="C1.DataEngine.Workspace" /> object. When the method is called the method analyzes the name
        /// and determines whether it is a <see cref="C1.DataEngine.Table" /> or a <see cref="C1.DataEngine.Query" /> object. 
        /// The following algorithm is used:
        /// </para>
        /// <para>
        /// If the provided name contains ".", then the search of the object is started from the <see cref="C1.DataEngine.Workspace" /> object.
        /// First, all the <see cref="C1.DataEngine.Database" /> objects are searched, and then within the <see cref="C1.DataEngine.Database" />
        /// all the tables and queries are checked against their <see cref="C1.DataEngine.C1Object.Name">Name</see> property.
        /// </para>
        /// <para>
        /// If the provided name doesn't contain ".", then all <see cref="C1.DataEngine.Table" /> or <see cref="C1.DataEngine.Query" /> objects
        /// in all <see cref="C1.DataEngine.Database" /> objects are checked against their 
        /// <see cref="C1.DataEngine.C1Object.Name">Name</see> property.
        /// </para>
        /// <para>
        /// When the object is found, then the <see cref="FlexPivotPanel">FlexPivotPanel</see> performs validation of the object structure
        /// to ensure that it is possible to create a pivot table.
        /// </para>
        /// </remarks>
        /// <param name="tableName">A full name to get a <see cref="C1.DataEngine.Table"/> (or <see cref="C1.DataEngine.Query"/>) 
        /// object to create pivot table.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="tableName"/> isn't a valid Table or Query object.</exception>
        public void ConnectDataEngine(string tableName)
        {
            // An empty or null name is not rejected; it means disconnect. A non-empty name must
            // match a table or a query in the workspace.
            if (!string.IsNullOrEmpty(tableName) && Workspace.TableExists(tableName) == false && Workspace.QueryExists(tableName) == false)
            {
                throw new ArgumentOutOfRangeException("tableName");
            }

            // Disconnecting when no engine is connected does nothing and raises no event.
            if (string.IsNullOrEmpty(tableName) && _fpEngine.IsDataEngineConnected == false)
            {
                return;
            }

            // Clearing DataSource first keeps a data source and a data-engine connection from
            // being active together. This also raises DataSourceChanged.
            DataSource = null;
            _fpEngine.ConnectDataEngine(tableName);
            OnDataEngineConnectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when <see cref="FlexPivotPanel"/> connection to DataEngine changes.
        /// </summary>
        public event EventHandler DataEngineConnectionChanged;
        /// <summary>
        /// Raises the <see cref="DataEngineConnectionChanged"/> event with the given arguments.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnDataEngineConnectionChanged(EventArgs e)
        {
            if (DataEngineConnectionChanged != null)
            {
                DataEngineConnectionChanged(this, e);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the limit for the pivot table rows when
        /// connected to a data engine.
        /// </summary>
        internal int RawViewLimit
        {
            get { return _fpEngine.DataEngineViewLimit; }
            set { _fpEngine.DataEngineViewLimit = value; }
        }
        internal void RegisterFlexPivotFieldPresenter(FrameworkElement item)
        {
            _dd.RegisterDragSource(item, DragDropEffect.Move, ModifierKeys.None, false);
            // Unsubscribing before subscribing keeps a presenter that is registered more than once
            // from getting duplicate handlers.
            item.MouseLeftButtonDown -= new MouseButtonEventHandler(item_MouseLeftButtonDown);
            item.MouseLeftButtonDown += new MouseButtonEventHandler(item_MouseLeftButtonDown);
            item.MouseRightButtonUp -= new MouseButtonEventHandler(item_MouseRightButtonUp);
            item.MouseRightButtonUp += new MouseButtonEventHandler(item_MouseRightButtonUp);
            // This handler is added without a prior removal, so repeated registration of the same
            // presenter attaches it again.
            item.MouseLeftButtonUp += new MouseButtonEventHandler(item_MouseLeftButtonUp);
        }

        void item_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {

            // just to make sure that context menu has loaded
            if ( _elementCtxMenu != null )
            {
                // show popup menu
                _elementCtxMenu.PlacementTarget = sender as FrameworkElement;
                _elementCtxMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                // Closing and then reopening forces the popup to reposition at the current mouse
                // point when it is already open over a different field.
                _elementCtxMenu.IsOpen = false;
                _elementCtxMenu.IsOpen = true;
                _elementCtxMenu.Visibility = Visibility.Visible;
                // Marking the event handled stops the panel-level right-button handler from
                // collapsing the menu again.
                e.Handled = true;

                // configure supported options
                C1FlexPivotField f = (sender as FrameworkElement).DataContext as C1FlexPivotField;
                C1FlexPivotFieldList l = f.ParentList;
                // This is -1 for a field that belongs to no list, and the nice_list checks then
                // hide every reorder command.
                int index = l != null ? l.IndexOf(f) : -1;
                // Reordering commands are offered only for a list other than the master field list
                // that holds at least two fields. Reordering a single field would have no effect.
                bool nice_list = l != _fpEngine.Fields && l != null && l.Count > 1;
                _elementCmdMoveUp.Visibility = (nice_list && index > 0) ?
                    Visibility.Visible : Visibility.Collapsed;
                // When nice_list is false, the short-circuit keeps l.Count from being read, so a
                // null l is harmless here.
                _elementCmdMoveDown.Visibility = (nice_list && index < l.Count - 1) ?
                    Visibility.Visible : Visibility.Collapsed;
                _elementCmdMoveToBeg.Visibility = (nice_list && index > 0) ?
                    Visibility.Visible : Visibility.Collapsed;
                _elementCmdMoveToEnd.Visibility = (nice_list && index < l.Count - 1) ?
                    Visibility.Visible : Visibility.Collapsed;
                _elementCmdTopSeparator.Visibility = nice_list
                    ? Visibility.Visible : Visibility.Collapsed;
                // Each "move to" command is hidden for the list the field is already in, and shown
                // for fields that are in no list.
                _elementCmdMoveToRows.Visibility = l == null || l != _fpEngine.RowFields
                    ? Visibility.Visible : Visibility.Collapsed;
                _elementCmdMoveToCols.Visibility = l == null || l != _fpEngine.ColumnFields
                    ? Visibility.Visible : Visibility.Collapsed;
                _elementCmdMoveToVals.Visibility = l == null || l != _fpEngine.ValueFields
                    ? Visibility.Visible : Visibility.Collapsed;
                _elementCmdMoveToFilter.Visibility = l == null || l != _fpEngine.FilterFields
                    ? Visibility.Visible : Visibility.Collapsed;
                // Only a field that is in a list can be removed from one.
                _elementCmdRemoveField.Visibility = l != null ?
                    Visibility.Visible : Visibility.Collapsed;

                // Enable or disable menu items
                _elementCmdMoveToRows.IsEnabled = IsFieldValid(f, _elementRows);
                _elementCmdMoveToCols.IsEnabled = IsFieldValid(f, _elementColumns);
                _elementCmdMoveToVals.IsEnabled = IsFieldValid(f, _elementValues);
                _elementCmdMoveToFilter.IsEnabled = IsFieldValid(f, _elementFilter);

                foreach ( object o in _elementCtxMenu.Items )
                {
                    if ( o is C1MenuItem )
                    {
                        (o as C1MenuItem).FontSize = FontSize;
                    }
                }

                // Click handlers read the target field from the menu's DataContext rather than
                // from the sender.
                _elementCtxMenu.DataContext = f;
            }
        }


        void item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContentPresenter src = VisualTreeHelper.GetParent(sender as FrameworkElement) as ContentPresenter;
            C1FlexPivotField f = src.Content as C1FlexPivotField;

            // Every ListBox ancestor of the clicked presenter receives focus and selects the
            // field, not just the nearest one.
            foreach ( FrameworkElement parent in src.GetParents(false).ToList() )
            {
                if ( parent is ListBox )
                {
                    parent.Focus();
                    (parent as ListBox).SelectedItem = f;
                }
            }
        }

        void item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click opens the field settings dialog.
            if ( e.ClickCount == 2 )
            {
                C1FlexPivotField f = (sender as FrameworkElement).DataContext as C1FlexPivotField;
                ShowFieldEditor(f);
            }
            // The mouse-down is always marked handled. Selection and focus are applied on mouse-up
            // instead.
            e.Handled = true;
        }

        void _chkDeferUpdates_Click(object sender, EventArgs e)
        {
            CheckBox chb = sender as CheckBox;

            if ( chb != null && _fpEngine != null )
            {
                // Each check calls BeginUpdate and each uncheck calls EndUpdate, so the checkbox
                // state and the engine's deferral stay paired only if no other code toggles
                // updates meanwhile.
                if ( chb.IsChecked.Value )
                    _fpEngine.BeginUpdate();
                else
                    _fpEngine.EndUpdate();
            }
        }

        void _ctxMenu_ItemClick(object sender, RoutedEventArgs e)
        {
            C1FlexPivotField f = _elementCtxMenu.DataContext as C1FlexPivotField;

            // A click can arrive after the context was cleared, so there is no field to act on.
            if ( f == null ) return;

            try
            {
                // Every menu action runs inside one update so at most one recalculation happens.
                // The finally block restores the update count and clears the menu context.
                _fpEngine.BeginUpdate();

                // determine init state
                C1FlexPivotFieldList l = f.ParentList;
                MenuItem i = e.Source as MenuItem;
                int index = l != null ? l.IndexOf(f) : -1;

                // Move up
                if ( i == _elementCmdMoveUp && l != null )
                {
                    // The index is captured before removal. The menu shows Move Up only when index
                    // > 0, so index - 1 is never negative.
                    l.Remove(f);
                    l.Insert(index - 1, f);
                }
                // Move down
                if ( i == _elementCmdMoveDown && l != null )
                {
                    l.Remove(f);
                    // Move Down is shown only when index < Count - 1. After removal, index + 1 is
                    // at most the new Count, so the insert stays in range.
                    l.Insert(index + 1, f);
                }
                // Move to beginning
                if ( i == _elementCmdMoveToBeg && l != null )
                {
                    l.Remove(f);
                    l.Insert(0, f);
                }
                // Move to end
                if ( i == _elementCmdMoveToEnd && l != null )
                {
                    l.Remove(f);
                    // After Remove, Count already equals the last position plus one, so inserting
                    // at Count appends.
                    l.Insert(l.Count, f);
                }
                // Move to rows
                if ( i == _elementCmdMoveToRows )
                {
                    _fpEngine.RowFields.Add(f);
                }
                // Move to columns
                if ( i == _elementCmdMoveToCols )
                {
                    _fpEngine.ColumnFields.Add(f);
                }
                // Move to values
                if ( i == _elementCmdMoveToVals )
                {
                    _fpEngine.ValueFields.Add(f);
                }
                // Move to filter
                if ( i == _elementCmdMoveToFilter )
                {
                    _fpEngine.FilterFields.Add(f);
                }
                // Remove
                if ( i == _elementCmdRemoveField && l != null )
                    l.Remove(f);
                // Field settings
                if ( i == _elementCmdFieldSettings )
                {
                    ShowFieldEditor(f);
                }
            }
            finally
            {
                // Clearing the context makes any later click without a freshly opened menu return
                // early at the null check.
                _elementCtxMenu.DataContext = null;
                _fpEngine.EndUpdate();
            }
        }

        private void ShowFieldEditor(C1FlexPivotField f)
        {
            PivotFieldEditor ps = new PivotFieldEditor(f);
            Window wnd = new Window()
            {
                Title = String.Format(C1.WPF.Pivot.Resources.Resources.FieldSettingsParam, f.Caption),
                FontFamily = this.FontFamily,
                FontSize = this.FontSize
            };
            wnd.Content = ps;
            // The dialog has a fixed size, and ShowDialog blocks until it closes. Inside the menu
            // handler that keeps the engine update open for that whole time.
            wnd.Width = 600;
            wnd.Height = 350;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.ShowDialog();
        }

        void FlexPivotEngine_Updating(object sender, EventArgs e)
        {
            OnUpdating(e);
        }

        void FlexPivotEngine_Updated(object sender, EventArgs e)
        {
            OnUpdated(e);
        }

        void FlexPivotEngine_LoadedFields(object sender, EventArgs e)
        {
            OnLoadedFields(e);
        }

        void _dd_DragDrop(object source, DragDropEventArgs e)
        {
            ContentPresenter src = VisualTreeHelper.GetParent(e.DragSource) as ContentPresenter;
            C1FlexPivotField f = src.Content as C1FlexPivotField;
            ItemsControl tgt = e.DropTarget as ItemsControl;
            C1FlexPivotFieldList l = tgt.ItemsSource as C1FlexPivotFieldList;
            if ( !IsFieldValid(f, tgt) ) return;
            C1FlexPivotField tf = GetItemAtPoint(e.GetPosition(null)) as C1FlexPivotField;
            // With no field under the pointer, or with a field under it that belongs to a
            // different list, the drop appends to the end of the target list.
            int target = tf != null && l.Contains(tf) ? l.IndexOf(tf) : l.Count;

            // Dropping onto the master field list never reorders it. A field dragged in from one
            // of the other lists is deactivated. A field dragged within the master list itself is
            // left unchanged.
            if ( l == _fpEngine.Fields )
            {
                if ( !ContainsElement(_elementFields, e.DragSource) )
                    f.IsActive = false;
                return;
            }

            // This is -1 when the field comes from another list. Nothing is removed in that case
            // and the field is inserted at the target.
            int init = l.IndexOf(f);
             
            // Dropping a field onto its own position does nothing and skips a begin/end update
            // cycle.
            if ( init != target )
            {
                try
                {
                    // Removal and insertion run inside one update so the engine recalculates once.
                    // The finally block keeps BeginUpdate and EndUpdate paired even if the insert
                    // throws.
                    _fpEngine.BeginUpdate();

                    if ( init > -1 )
                    {
                        l.RemoveAt(init);
                         
                        // Removing the field first shifts every later item down by one, so the
                        // target index has to shift too. For example, with five items, init 1 and
                        // target 4, the field is removed, the target becomes 3, and the field
                        // lands just before the item that was at index 4.
                        if ( target > init ) --target;
                    }

                    l.Insert(target, f);
                }
                finally
                {
                    _fpEngine.EndUpdate();
                }
            }
        }

        void _dd_DragLeave(object source, DragDropEventArgs e)
        {
            _dd.Canvas.Cursor = null;
            _dd.Canvas.MouseMove -= new MouseEventHandler(OnMouseMove);
        }

        void _dd_DragEnter(object source, DragDropEventArgs e)
        {
            ContentPresenter src = VisualTreeHelper.GetParent(e.DragSource) as ContentPresenter;
            C1FlexPivotField f = src.Content as C1FlexPivotField;
            ItemsControl tgt = e.DropTarget as ItemsControl;
            C1FlexPivotFieldList l = tgt.ItemsSource as C1FlexPivotFieldList;
            // For a target that rejects the field, the cursor shows "No" by reacting to mouse
            // moves. DragLeave removes this handler and resets the cursor.
            if ( !IsFieldValid(f, tgt) )
                _dd.Canvas.MouseMove += new MouseEventHandler(OnMouseMove);
        }

        void OnMouseMove(object source, MouseEventArgs e)
        {
            _dd.Canvas.Cursor = Cursors.No;
        }

        bool IsFieldValid(C1FlexPivotField field, ItemsControl listbox)
        {
            return true;
        }

        object GetItemAtPoint(Point point)
        {
            // The walk stops at the first ContentPresenter above the hit element and returns its
            // content, which is the field for list items.
            Visual v = InputHitTest(point) as Visual;

            while ( v != null )
            {
                if ( v is ContentPresenter )
                    return (v as ContentPresenter).Content;

                v = VisualTreeHelper.GetParent(v) as Visual;
            }

            return null;
        }

        bool ContainsElement(UIElement parent, UIElement child)
        {
            DependencyObject c = child;

            // The child itself counts, so an element is treated as contained in itself.
            while ( c != null )
            {
                if ( c.Equals(parent) ) return true;
                c = VisualTreeHelper.GetParent(c);
            }

            return false;
        }

        private void OnDataSourceChanged(object oldValue)
        {
              // A DataTable is passed as its default view. Any other value that is not IEnumerable reaches the engine as null.
              _fpEngine.DataSource = DataSource is DataTable ? ((DataTable)DataSource).DefaultView : (DataSource as IEnumerable);
              OnDataSourceChanged(EventArgs.Empty);
        }
        
        private void OnShowTotalsRowsChanged(ShowTotals oldValue)
        {
              _fpEngine.ShowTotalsRows = ShowTotalsRows;
        }
        
        private void OnShowTotalsColumnsChanged(ShowTotals oldValue)
        {
              _fpEngine.ShowTotalsColumns = ShowTotalsColumns;
        }
        
        private void OnViewDefinitionChanged(string oldValue)
        {
              _fpEngine.ViewDefinition = ViewDefinition;
        }

        private void OnShowZerosChanged(bool oldValue)
        {
              _fpEngine.ShowZeros = ShowZeros;
        }
        
        /// <summary>
        /// Gets or sets the data source used to create a Pivot table. 
        /// </summary>
        /// <value>A data source used to create a pivot table.</value>
        /// <remarks>This should be assigned IEnumerable, <see cref="System.Collections.IList">IList</see> or 
        /// <see cref="DataTable"/>.</remarks>
        public object DataSource
        {
            get { return GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
        
        private static void OnDataSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotPanel c = (d as FlexPivotPanel);
            object oldValue = (object)e.OldValue;
            c.OnDataSourceChanged(oldValue);
        }
        
        /// <summary>
        /// Gets or sets the type of total displayed for each row.
        /// </summary>
        /// <value> One of the <see cref="ShowTotals"/> value.</value>
        /// <remarks>
        /// The ShowTotalsRows property determines the type of row totals displayed in the pivot table.
        /// See <see cref="ShowTotals"/> for a list of available options. The default value is 
        /// <see cref="ShowTotals.GrandTotals"/> (display grand totals only).
        /// </remarks>
        [DefaultValue(ShowTotals.GrandTotals)]
        public ShowTotals ShowTotalsRows
        {
            get { return (ShowTotals)GetValue(ShowTotalsRowsProperty); }
            set { SetValue(ShowTotalsRowsProperty, value); }
        }
        
        private static void OnShowTotalsRowsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotPanel c = (d as FlexPivotPanel);
            ShowTotals oldValue = (ShowTotals)e.OldValue;
            c.OnShowTotalsRowsChanged(oldValue);
        }
        
        /// <summary>
        /// Gets or sets the type of total displayed for each column.
        /// </summary>
        /// <value> One of the <see cref="ShowTotals"/> values.</value>
        /// <remarks>
        /// The ShowTotalsColumns property determines the type of column totals displayed in the pivot table.
        /// See <see cref="ShowTotals"/> for a list of available options. The default value is 
        /// <see cref="ShowTotals.GrandTotals"/> (display grand totals only).
        /// </remarks>
        [DefaultValue(ShowTotals.GrandTotals)]
        public ShowTotals ShowTotalsColumns
        {
            get { return (ShowTotals)GetValue(ShowTotalsColumnsProperty); }
            set { SetValue(ShowTotalsColumnsProperty, value); }
        }
        
        private static void OnShowTotalsColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotPanel c = (d as FlexPivotPanel);
            ShowTotals oldValue = (ShowTotals)e.OldValue;
            c.OnShowTotalsColumnsChanged(oldValue);
        }
        
        /// <summary>
        /// Gets or sets a value indicating when empty cells should show zeros.
        /// </summary>
        /// <value>True if the flag set.</value>
        /// <remarks>
        /// <para>It's not always possible to fill in all of the cells of the pivot table with data.
        /// For example, this often happens when the data are too sparse. 
        /// For the resulting table, you may choose to whether the empty cells should show zeros or not.</para>
        /// <para>
        /// The default value is true.
        /// </para>
        /// </remarks>
        [DefaultValue(true)]
        public bool ShowZeros
        {
            get { return (bool)GetValue(ShowZerosProperty); }
            set { SetValue(ShowZerosProperty, value); }
        }
        
        private static void OnShowZerosPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlexPivotPanel c = (d as FlexPivotPanel);
            bool oldValue = (bool)e.OldValue;
            c.OnShowZerosChanged(oldValue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexPivotPanel"/> class.
        /// </summary>
        public FlexPivotPanel()
        {
            SetCustomDefaultValues();
        }

        /// <summary>
        /// Builds the control's visual tree.
        /// </summary>
        public override void OnApplyTemplate()
        {
            string errorMessage = string.Empty;
            base.OnApplyTemplate();

// bind name to the instance
            _elementRoot = this.GetTemplateChild<Grid>(RootElementName, true, ref errorMessage);
            _elementFields = this.GetTemplateChild<ListBox>(FieldsElementName, true, ref errorMessage);
            _elementFilter = this.GetTemplateChild<ListBox>(FilterElementName, true, ref errorMessage);
            _elementRows = this.GetTemplateChild<ListBox>(RowsElementName, true, ref errorMessage);
            _elementColumns = this.GetTemplateChild<ListBox>(ColumnsElementName, true, ref errorMessage);
            _elementValues = this.GetTemplateChild<ListBox>(ValuesElementName, true, ref errorMessage);
            _elementCtxMenu = this.GetTemplateChild<ContextMenu>(CtxMenuElementName, true, ref errorMessage);
            _elementCmdMoveUp = this.GetTemplateChild<MenuItem>(CmdMoveUpElementName, false, ref errorMessage);
            _elementCmdMoveDown = this.GetTemplateChild<MenuItem>(CmdMoveDownElementName, false, ref errorMessage);
            _elementCmdMoveToBeg = this.GetTemplateChild<MenuItem>(CmdMoveToBegElementName, false, ref errorMessage);
            _elementCmdMoveToEnd = this.GetTemplateChild<MenuItem>(CmdMoveToEndElementName, false, ref errorMessage);
            _elementCmdMoveToRows = this.GetTemplateChild<MenuItem>(CmdMoveToRowsElementName, false, ref errorMessage);
            _elementCmdMoveToCols = this.GetTemplateChild<MenuItem>(CmdMoveToColsElementName, false, ref errorMessage);
            _elementCmdMoveToVals = this.GetTemplateChild<MenuItem>(CmdMoveToValsElementName, false, ref errorMessage);
            _elementCmdMoveToFilter = this.GetTemplateChild<MenuItem>(CmdMoveToFilterElementName, false, ref errorMessage);
            _elementCmdRemoveField = this.GetTemplateChild<MenuItem>(CmdRemoveFieldElementName, false, ref errorMessage);
            _elementCmdFieldSettings = this.GetTemplateChild<MenuItem>(CmdFieldSettingsElementName, false, ref errorMessage);
            _elementCmdTopSeparator = this.GetTemplateChild<Separator>(CmdTopSeparatorElementName, false, ref errorMessage);

            // Required parts add to errorMessage when missing. Optional menu parts do not stop the
            // template from being applied.
            if( !string.IsNullOrEmpty(errorMessage) )
            {
                // A partial template can report errors while no template is set, and that case is
                // ignored.
                if( this.Template == null )
                    return; //may happen due to partial template
                // In the designer the error is swallowed so the control still renders, but the
                // post-template wiring is skipped.
                if( !ViewEx.IsDesignTime(this) )
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to FlexPivotPanel.\nDetails: {0}", errorMessage));
            }
            else
            {
				// do after apply template
				this.OnAfterApplyTemplate();
            }
        }
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            var child = base.GetTemplateChild(childName);
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
            return child as T;
        }
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            var resource = root.Resources[resourceName];
			ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
    }
}

/*
 * Holds the state behind a tree view control: root nodes, columns, selection, styles, image lists,
 * the header check box and data binding, and relays changes as events. Structural edits reported
 * through OnTreeChanged are pushed to a two-way data connector unless BeginUpdate has suspended
 * notifications. After adds, inserts, removals, clears and resets, the cached selection list is
 * rebuilt from the tree and the header check box is recomputed before TreeChanged is raised.
 * Selection changes arrive through RaiseSelectionChanged and can be batched between
 * BeginMultiSelection and EndMultiSelection, so MultipleSelectionChanged fires once per batch.
 * PropertyChanged handlers on the styles, binding info and header check box reload images, merge
 * styles into columns or rebind the data source.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using C1.Win.TreeView.ExpressionEditor;

namespace C1.Win.TreeView
{
    internal class TreeModel : IDisposable
    {
        #region Private fields

        /// <summary>
        /// Starts as Single; changing it through SelectionMode may trim the current selection to
        /// fit the new mode.
        /// </summary>
        private C1TreeViewSelectionMode _selectionMode;

        private C1TreeNodeCollection _nodes;

        private C1TreeColumnCollection _columns;

        /// <summary>
        /// Cache of selected nodes. OnSelectionChanged keeps it in step, and a walk of the whole
        /// tree rebuilds it after a node add, insert, remove, clear or reset. SelectedNodes hands
        /// out copies of it.
        /// </summary>
        private List<C1TreeNode> _selectedNodes;

        /// <summary>
        /// While true, OnTreeChanged drops every notification, including binding pushes and
        /// selection rebuilds. It is a plain flag, not a counter, so the first EndUpdate ends all
        /// nested BeginUpdate calls.
        /// </summary>
        private bool _stopTreeChange;

        /// <summary>
        /// Chooses and holds the data connector for the current data source; its ConnectorChanged
        /// event triggers a full rebind in DataProvider_ConnectorChanged.
        /// </summary>
        private TreeDataConnetorProvider _dataProvider;

        private TreeViewStyles _styles;

        private TreeStyleProvider _styleProvider;

        private ImageList _imageList;

        private ImageList _checkImageList;

        private ImageList _buttonImageList;

        private bool _checkBoxes;

        /// <summary>
        /// Supplies the built-in check-box and expand-button images when the image lists hold no
        /// matching image.
        /// </summary>
        private ImageWorkerService _imageWorkerService;

        /// <summary>
        /// Passed to expand-button image loads; OnRightToLeftChanged sets it.
        /// </summary>
        private bool _rightToLeft;

        /// <summary>
        /// Theme object handed to column editors; UseTheme reports whether one has been set.
        /// </summary>
        private object _theme;
        /// <summary>
        /// True only while ResetThemedStyles applies defaults, so UpdateStyles resets the column
        /// styles instead of merging the tree styles into them.
        /// </summary>
        private bool _applyTheme;

        private AutoSearchService _autoSearchService;

        private AllSearchService _allSearchService;

        private Boolean _canSelectHeader;

        /// <summary>
        /// Nesting depth of BeginMultiSelection calls; while it is above zero,
        /// RaiseSelectionChanged only records that a change happened.
        /// </summary>
        private int _stopMultipleSelectionChanged;
        /// <summary>
        /// Set by each RaiseSelectionChanged; EndMultiSelection raises MultipleSelectionChanged
        /// only when it is true, then clears it.
        /// </summary>
        private bool _selectionWasChanged;

        #endregion

        #region Public Properties

        public bool RightClickSelect { get; set; } = true;

        #region MoveDownByEnter
        public bool MoveDownByEnter { get; set; } = true;
        #endregion MoveDownByEnter

        #region SelectionModifier

        /// <summary>
        ///  key used for Multi-selection. Ctrl the default value.
        /// </summary>
        public SelectionModifier SelectionModifier { get; set; } = SelectionModifier.Ctrl;

        #endregion SelectionModifier

        #region AllowUserToResizeColumns
        public bool AllowUserToResizeColumns { get; set; } = true;
        #endregion AllowUserToResizeColumns

        #region IsFocusSynchronizedWithSelection
        public bool IsFocusSynchronizedWithSelection { get; set; } = true;
        #endregion IsFocusSynchronizedWithSelection

        /// <summary>
        /// Order matters here. BindingInfo must exist before the data provider is built from it,
        /// and Styles must be assigned before ResetStyles and the image loads read it. The 13 by 13
        /// check-box list and the 9 by 9 expand-button list start empty, so the image getters fall
        /// back to the image worker's built-in images until images are added.
        /// </summary>
        public TreeModel()
        {
            _canSelectHeader = false;
            HeaderCheckBox = new CheckBoxInfo();
            HeaderCheckBox.PropertyChanged += HeaderCheckBox_PropertyChanged;
            BindingInfo = new BindingInfo();
            BindingInfo.PropertyChanged += BindingInfo_PropertyChanged;
            _imageWorkerService = new ImageWorkerService();
            _autoSearchService = new AutoSearchService(this);
            _allSearchService = new AllSearchService(this);
            _stopTreeChange = false;
            _selectionMode = C1TreeViewSelectionMode.Single;
            _nodes = new C1TreeNodeCollection(this, null);
            _columns = new C1TreeColumnCollection(this);
            _selectedNodes = new List<C1TreeNode>();
            _dataProvider = new TreeDataConnetorProvider(BindingInfo);
            _dataProvider.ConnectorChanged += DataProvider_ConnectorChanged;
            _styleProvider = new TreeStyleProvider();
            _checkImageList = new ImageList();
            _checkImageList.ImageSize = new Size(13, 13);
            _checkImageList.RecreateHandle += ImageList_RecreateHandle;
            _checkImageList.Disposed += CheckImageList_Disposed;
            _buttonImageList = new ImageList();
            _buttonImageList.ImageSize = new Size(9, 9);
            _buttonImageList.RecreateHandle += ImageList_RecreateHandle;
            _buttonImageList.Disposed += ButtonImageList_Disposed;
            Styles = new TreeViewStyles();
            ResetStyles();
            _imageWorkerService.LoadCheckBoxImages(Styles.CheckBoxStyle);
            _imageWorkerService.LoadExpandButtonImages(Styles.ExpandButtonStyle, _rightToLeft);
            // Starts the model with one column named Column1; EndInit later removes the first
            // column whose IsDefault is true.
            _columns.Add(new C1TreeColumn(true) { Name = "Column1", HeaderText = "Column1" });
            Expressions = new TreeViewExpressionsHelper(this);

        }

        /// <summary>
        /// Handlers come off before their objects are touched. The caller's ImageList is only
        /// detached through its setter, not disposed. The check and button lists created in the
        /// constructor are disposed here after their handlers are removed, so
        /// CheckImageList_Disposed and ButtonImageList_Disposed do not run.
        /// </summary>
        public void Dispose()
        {
            if (BindingInfo != null)
            {
                BindingInfo.PropertyChanged -= BindingInfo_PropertyChanged;
            }
            if (HeaderCheckBox != null)
            {
                HeaderCheckBox.PropertyChanged -= HeaderCheckBox_PropertyChanged;
            }
            if (_styles != null)
            {
                _styles.UnbindStyles();
                _styles.PropertyChanged -= Styles_PropertyChanged;
            }
            if (_dataProvider != null)
            {
                _dataProvider.ConnectorChanged -= DataProvider_ConnectorChanged;
                _dataProvider.Dispose();
            }
            if (ImageList != null)
            {
                ImageList = null;
            }
            if (CheckImageList != null)
            {
                _checkImageList.RecreateHandle -= ImageList_RecreateHandle;
                _checkImageList.Disposed -= CheckImageList_Disposed;
                _checkImageList.Dispose();
            }
            if (ButtonImageList != null)
            {
                _buttonImageList.RecreateHandle -= ImageList_RecreateHandle;
                _buttonImageList.Disposed -= ButtonImageList_Disposed;
                _buttonImageList.Dispose();
            }
            // BindingInfo's handler was removed above, so clearing the data source here does not
            // run SetDataSource.
            BindingInfo.DataSource = null;
            Expressions?.Dispose();
        }

        #region Expressions
        public TreeViewExpressionsHelper Expressions { get; private set; }
        #endregion Expressions

        #region CanSelectHeader

        /// <summary>
        /// Gets or sets a value indicating whether to allow the user to select the header.
        /// </summary>
        public Boolean CanSelectHeader
        {
            get
            {
                return _canSelectHeader;
            }
            set
            {
                // Raises CanSelectHeaderChanged only on a real change; assigning the same value is
                // silent.
                if (value != _canSelectHeader)
                {
                    _canSelectHeader = value;
                    OnCanSelectHeaderChanged(new EventArgs());
                }
            }
        }

        #endregion CanSelectHeader

        #region HeaderCheckBox

        public CheckBoxInfo HeaderCheckBox { get; set; }

        #endregion HeaderCheckBox

        #region BindingInfo

        public BindingInfo BindingInfo { get; set; }

        #endregion BindingInfo

        #region AutoCheckChildNodes

        public bool AutoCheckChildNodes { get; set; }

        #endregion AutoCheckChildNodes

        #region UseTheme

        /// <summary>
        /// True once SetTheme has stored a non-null theme; OnTreeChanged uses it to theme the
        /// editors of columns added later.
        /// </summary>
        public bool UseTheme
        {
            get
            {
                return _theme != null;
            }
        }

        #endregion UseTheme

        #region EnableDragDrop

        public bool EnableDragDrop { get; set; }

        #endregion EnableDragDrop

        #region EditMode

        public C1TreeViewEditMode EditMode { get; set; }

        #endregion EditMode

        #region AllowEditing

        public bool AllowEditing { get; set; }

        #endregion AllowEditing

        #region CheckBoxes

        public bool CheckBoxes
        {
            get
            {
                return _checkBoxes;
            }
            set
            {
                // UpdateCheckBoxes goes out only on a real change, and OnTreeChanged drops it
                // while BeginUpdate is in effect.
                if (_checkBoxes != value)
                {
                    _checkBoxes = value;
                    OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateCheckBoxes });
                }
            }
        }

        #endregion CheckBoxes

        #region ImageList

        public ImageList ImageList
        {
            get
            {
                return _imageList;
            }
            set
            {
                // The same instance is a no-op. Otherwise the handlers move from the old list to
                // the new one, so a disposed or re-created old list no longer reaches this model,
                // and UpdateImages is raised even when the new value is null.
                if (_imageList == value)
                {
                    return;
                }
                if (_imageList != null)
                {
                    _imageList.RecreateHandle -= ImageList_RecreateHandle;
                    _imageList.Disposed -= ImageList_Disposed;
                }
                _imageList = value;
                if (_imageList != null)
                {
                    _imageList.RecreateHandle += ImageList_RecreateHandle;
                    _imageList.Disposed += ImageList_Disposed;
                }
                OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateImages });
            }
        }
        /// <summary>
        /// Created in the constructor. It becomes null after the list is disposed from outside, and
        /// GetCurrentImageCheckBox then uses the built-in images.
        /// </summary>
        public ImageList CheckImageList
        {
            get
            {
                return _checkImageList;
            }
        }
        public ImageList ButtonImageList
        {
            get
            {
                return _buttonImageList;
            }
        }

        #endregion ImageList

        #region TreeStyleProvider

        public TreeStyleProvider TreeStyleProvider
        {
            get
            {
                return _styleProvider;
            }
        }

        #endregion TreeStyleProvider

        #region Nodes

        public C1TreeNodeCollection Nodes
        {
            get
            {
                return _nodes;
            }
        }

        #endregion Nodes

        #region Columns

        public C1TreeColumnCollection Columns
        {
            get
            {
                return _columns;
            }
        }

        #endregion Columns

        #region SelectionMode

        /// <summary>
        /// Gets or sets a value indicating whether multiple nodes can be selected in a TreeView.
        /// </summary>
        public C1TreeViewSelectionMode SelectionMode
        {
            get
            {
                return _selectionMode;
            }
            set
            {
                // Trims the selection to fit the new mode before storing it, so the trimming runs
                // while _selectionMode still holds the old mode. Switching to Multi keeps every
                // selected node.
                if (_selectionMode != value)
                {
                    switch (value)
                    {
                        case C1TreeViewSelectionMode.None:
                            ClearSelectedNodes();
                            break;
                        case C1TreeViewSelectionMode.Single:
                            // Keeps one node. From the shallowest selected nodes it takes those
                            // whose grandparent has the lowest index within its own parent (-1
                            // when there is no grandparent), and of those the node with the lowest
                            // index in its parent. With nothing selected, selectedNode is null and
                            // nothing is kept.
                            var nodesWithMinLevel = _selectedNodes.GroupBy(node => node.Level).OrderBy(x => x.Key).FirstOrDefault();
                            var nodesWithMinPrent = nodesWithMinLevel?.GroupBy(node => node.Parent.Parent == null ? -1 : node.Parent.Parent.Parent.IndexOf(node.Parent.Parent)).OrderBy(x => x.Key).FirstOrDefault();
                            var selectedNode = nodesWithMinPrent?.OrderBy(node => node.Parent.IndexOf(node)).FirstOrDefault();
                            ClearSelectedNodes(selectedNode);
                            break;
                        case C1TreeViewSelectionMode.MultiSibling:
                            // Only a switch from Multi can leave nodes under different parents. If
                            // the selected nodes span more than one level, all are cleared; nodes
                            // on one level under different parents are kept, because only Level is
                            // compared.
                            if (_selectionMode == C1TreeViewSelectionMode.Multi)
                            {
                                var countLevels = _selectedNodes.GroupBy(n => n.Level).Count();
                                if (countLevels > 1)
                                {
                                    ClearSelectedNodes();
                                }
                            }
                            break;
                    }
                    _selectionMode = value;
                }
            }
        }

        #endregion SelectionMode

        #region SelectedNodes

        public C1TreeNode[] SelectedNodes
        {
            get
            {
                // Returns a copy, so callers can deselect nodes while looping over it without
                // changing the array.
                return _selectedNodes.ToArray();
            }
        }

        #endregion SelectedNodes

        #region Styles

        public TreeViewStyles Styles
        {
            get
            {
                return _styles;
            }
            // A null value is ignored. The old styles are unhooked and unbound before the new ones
            // are bound, given the provider's defaults and watched, so one styles object at a time
            // feeds Styles_PropertyChanged.
            internal set
            {
                if (value != null)
                {
                    if (_styles != null)
                    {
                        _styles.PropertyChanged -= Styles_PropertyChanged;
                        _styles.UnbindStyles();
                    }
                    _styles = value;
                    _styles.BindStyles();
                    TreeViewStyles _defaultStyles = _styleProvider.GetDefaultTreeViewStyles();
                    _styles.SetDefaultStyles(_defaultStyles, false);
                    _styles.PropertyChanged += Styles_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Follows the ShouldSerialize pattern for the Styles property. It dereferences _styles,
        /// which the constructor sets.
        /// </summary>
        public bool ShouldSerializeStyles()
        {
            return _styles.ShouldSerialize();
        }
        /// <summary>
        /// Does nothing when the provider's defaults already equal the current styles; otherwise it
        /// makes them the defaults and resets Styles to them.
        /// </summary>
        public void ResetStyles()
        {
            TreeViewStyles _defaultStyles = _styleProvider.GetDefaultTreeViewStyles();
            if (!_defaultStyles.Equals(Styles))
            {
                Styles.SetDefaultStyles(_defaultStyles, false);
                Styles.ResetStyles();
            }
        }

        #endregion Styles

        #region IsBoundMode

        /// <summary>
        /// Bound means the provider currently holds a data connector. The two-way pushes in
        /// OnTreeChanged depend on it.
        /// </summary>
        public bool IsBoundMode
        {
            get
            {
                return _dataProvider?.DataConnector != null;
            }
        }

        #endregion IsBoundMode

        #endregion Public Properties

        #region Public events

        #region ColumnHeaderMouseClick

        /// <summary>
        /// Occurs when the user right-clicks or left-clicks the Column Header
        /// </summary>
        public event EventHandler<C1TreeViewColumnMouseEventArgs> ColumnHeaderMouseClick;

        /// <summary>
        /// Raises the ColumnHeaderMouseClick event.
        /// </summary>
        /// <param name="e">A C1TreeViewColumnMouseEventArgs that contains the event Args.</param>
        protected void OnColumnHeaderMouseClick(C1TreeViewColumnMouseEventArgs e)
        {
            ColumnHeaderMouseClick?.Invoke(this, e);
        }

        #endregion ColumnHeaderMouseClick

        #region MultipleSelectionChanged

        /// <summary>
        ///  Invoked only once at the end of many selection change
        /// </summary>
        public event EventHandler MultipleSelectionChanged;

        /// <summary>
        /// Raises the MultipleSelectionChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        public void OnMultipleSelectionChanged(EventArgs e)
        {
            MultipleSelectionChanged?.Invoke(this, e);
        }

        #endregion MultipleSelectionChanged

        #region CanSelectHeaderChanged

        public event EventHandler CanSelectHeaderChanged;

        public void OnCanSelectHeaderChanged(EventArgs e)
        {
            CanSelectHeaderChanged?.Invoke(this, e);
        }

        #endregion CanSelectHeaderChanged

        #region NodeEnabledChanged

        public event C1TreeViewEventHandler NodeEnabledChanged;
        public void OnNodeEnabledChanged(C1TreeViewEventArgs e)
        {
            NodeEnabledChanged?.Invoke(this, e);
        }

        #endregion NodeEnabledChanged

        #region CellBeginEdit

        public event C1TreeViewNodeCellCancelEventHandler CellBeginEdit;
        public void OnCellBeginEdit(C1TreeViewNodeCellCancelEventArgs e)
        {
            CellBeginEdit?.Invoke(this, e);
        }

        #endregion CellBeginEdit

        #region CellEndEdit

        public event C1TreeViewNodeCellEventHandler CellEndEdit;
        public void OnCellEndEdit(C1TreeViewNodeCellEventArgs e)
        {
            CellEndEdit?.Invoke(this, e);
        }

        #endregion CellEndEdit

        #region ApplyNodeCellToolTipText

        public event C1TreeViewToolTipTextEventHandler ApplyNodeCellToolTipText;
        public void OnApplyNodeCellToolTipText(C1TreeViewToolTipTextEventArgs e)
        {
            ApplyNodeCellToolTipText?.Invoke(this, e);
        }

        #endregion ApplyNodeCellToolTipText

        #region ItemDrag

        public event C1TreeViewItemDragEventHandler ItemDrag;
        public void OnItemDrag(C1TreeViewItemDragEventArgs e)
        {
            ItemDrag?.Invoke(this, e);
        }

        #endregion ItemDrag

        #region ApplyNodeCellStyles

        public event C1TreeViewNodeCellStylesEventHandler ApplyNodeCellStyles;
        public void OnApplyNodeCellStyles(C1TreeViewNodeCellStylesEventArgs e)
        {
            ApplyNodeCellStyles?.Invoke(this, e);
        }

        /// <summary>
        /// A node that already owns styles for the cell gives them to the handler directly, so
        /// edits land on the node. Otherwise the handler gets fresh styles merged from the tree
        /// Styles. These are stored on the node, with an UpdateStyleNode notice, only when
        /// ShouldSerialize reports them after the handler ran, so untouched cells stay without
        /// styles of their own.
        /// </summary>
        public void RaiseApplyNodeCellStyles(C1TreeNode node, int columnIndex)
        {
            var e = new C1TreeViewNodeCellStylesEventArgs();
            e.Node = node;
            e.ColumnIndex = columnIndex;
            var isStyles = node.HasInternalCellStyles(columnIndex);
            if (isStyles)
            {
                e.NodeCellStyles = node.GetNodeCellStyles(columnIndex);
            }
            else
            {
                e.NodeCellStyles = new TreeNodeCellStyles();
                e.NodeCellStyles.BindStyles();
                e.NodeCellStyles.Merge(Styles);
            }
            // Both paths get the tree Styles as defaults before the handler runs.
            e.NodeCellStyles.SetDefaultStyles(Styles, false);
            OnApplyNodeCellStyles(e);
            if (!isStyles && e.NodeCellStyles.ShouldSerialize())
            {
                node.SetCellStyles(e.NodeCellStyles, columnIndex);
                OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateStyleNode, Node = node });
            }
        }

        #endregion ApplyNodeCellStyles

        #region ApplyNodeStyles

        public event C1TreeViewNodeStylesEventHandler ApplyNodeStyles;

        public void OnApplyNodeStyles(C1TreeViewNodeStylesEventArgs e)
        {
            ApplyNodeStyles?.Invoke(this, e);
        }

        /// <summary>
        /// Same flow as RaiseApplyNodeCellStyles, applied to the node's own styles rather than to
        /// one column cell.
        /// </summary>
        public void RaiseApplyNodeStyles(C1TreeNode node)
        {
            var e = new C1TreeViewNodeStylesEventArgs();
            e.Node = node;
            var isStyles = node.HasInternalStyles;
            if (isStyles)
            {
                e.NodeStyles = node.GetNodeStyles();
            }
            else
            {
                e.NodeStyles = new TreeNodeCellStyles();
                e.NodeStyles.BindStyles();
                e.NodeStyles.Merge(Styles);
            }
            e.NodeStyles.SetDefaultStyles(Styles, false);
            OnApplyNodeStyles(e);
            if (!isStyles && e.NodeStyles.ShouldSerialize())
            {
                node.SetStyles(e.NodeStyles);
                OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateStyleNode, Node = node });
            }
        }

        #endregion ApplyNodeStyles

        #region Expanding

        public event C1TreeViewCancelEventHandler Expanding;
        public void OnExpanding(C1TreeViewCancelEventArgs e)
        {
            Expanding?.Invoke(this, e);
        }

        #endregion Expanding

        #region Expanded

        public event C1TreeViewEventHandler Expanded;
        public void OnExpanded(C1TreeViewEventArgs e)
        {
            Expanded?.Invoke(this, e);
        }

        #endregion Expanded

        #region Collapsing

        public event C1TreeViewCancelEventHandler Collapsing;
        public void OnCollapsing(C1TreeViewCancelEventArgs e)
        {
            Collapsing?.Invoke(this, e);
        }

        #endregion Collapsing

        #region Collapsed

        public event C1TreeViewEventHandler Collapsed;
        public void OnCollapsed(C1TreeViewEventArgs e)
        {
            Collapsed?.Invoke(this, e);
        }

        #endregion Collapsed

        #region CheckStateChanging

        public event C1TreeViewCancelEventHandler CheckStateChanging;
        public void OnCheckStateChanging(C1TreeViewCancelEventArgs e)
        {
            CheckStateChanging?.Invoke(this, e);
        }

        #endregion CheckStateChanging

        #region CheckStateChanged

        public event C1TreeViewEventHandler CheckStateChanged;
        public void OnCheckStateChanged(C1TreeViewEventArgs e)
        {
            CheckStateChanged?.Invoke(this, e);
        }

        #endregion CheckStateChanged

        #region SelectionChanging

        public event C1TreeViewCancelEventHandler SelectionChanging;
        public void OnSelectionChanging(C1TreeViewCancelEventArgs e)
        {
            SelectionChanging?.Invoke(this, e);
        }

        #endregion SelectionChanging

        #region SelectionChanged

        public event C1TreeViewEventHandler SelectionChanged;

        /// <summary>
        /// Brings _selectedNodes in line with the node's Selected value before subscribers run, so
        /// handlers that read SelectedNodes see the change. The Contains checks keep a node from
        /// being listed twice or removed when absent.
        /// </summary>
        protected void OnSelectionChanged(C1TreeViewEventArgs e)
        {
            if (e.Node.Selected && !_selectedNodes.Contains(e.Node))
            {
                _selectedNodes.Add(e.Node);
            }
            if (!e.Node.Selected && _selectedNodes.Contains(e.Node))
            {
                _selectedNodes.Remove(e.Node);
            }
            SelectionChanged?.Invoke(this, e);
        }

        #endregion SelectionChanged

        #region DataBindingComplete

        public event EventHandler DataBindingComplete;

        public void OnDataBindingComplete(EventArgs e)
        {
            DataBindingComplete?.Invoke(this, e);
        }

        #endregion DataBindingComplete

        #region TreeChanged

        public event C1TreeViewChangedEventHandler TreeChanged;

        public void OnTreeChanged(C1TreeViewChangedEventArgs e)
        {
            // While suspended, nothing below runs and TreeChanged is not raised; the Reset sent by
            // EndUpdate does the catch-up.
            if (_stopTreeChange)
            {
                return;
            }
            switch (e.Action)
            {
                // The default editor of a newly added or inserted column receives the current
                // theme, so columns added after SetTheme match the existing ones.
                case C1TreeViewChangedAction.AddedColunm:
                case C1TreeViewChangedAction.InsertColumn:
                    if (UseTheme)
                    {
                        if (e.Column.GetDefaultEditor() != null)
                        {
                            ((C1.Win.Themes.Shared.IC1ThemeControl)(e.Column.GetDefaultEditor())).ThemeChanged(_theme);
                        }
                    }
                    break;
                // Add, insert, remove and clear push the edit to the connector only in two-way
                // bound mode. Each then rebuilds the selection list from the tree, because nodes
                // may have entered or left it, and recomputes the header check box.
                case C1TreeViewChangedAction.AddedNode:
                    if (IsBoundMode && BindingInfo.BindingMode == BindingMode.TwoWay)
                    {
                        _dataProvider.DataConnector.AddNode(e.Node);
                    }
                    _selectedNodes.Clear();
                    ResetSelectedNodes();
                    CheckHeaderCheckbox();
                    break;
                case C1TreeViewChangedAction.InsertedNode:
                    if (IsBoundMode && BindingInfo.BindingMode == BindingMode.TwoWay)
                    {
                        _dataProvider.DataConnector.InsertNode(e.Node, e.NewIndex);
                    }
                    _selectedNodes.Clear();
                    ResetSelectedNodes();
                    CheckHeaderCheckbox();
                    break;
                case C1TreeViewChangedAction.RemovedNode:
                    if (IsBoundMode && (BindingInfo.BindingMode == BindingMode.TwoWay))
                    {
                        _dataProvider.DataConnector.RemoveNode(e.Node, e.ParentNode);
                    }
                    _selectedNodes.Clear();
                    ResetSelectedNodes();
                    CheckHeaderCheckbox();
                    break;
                // A move keeps the same nodes, so the selection list and header state are left as
                // they are.
                case C1TreeViewChangedAction.MovedNode:
                    if (IsBoundMode && (BindingInfo.BindingMode == BindingMode.TwoWay))
                    {
                        _dataProvider.DataConnector.MoveNode(e.Node, e.OldIndex, e.NewIndex);
                    }
                    break;
                case C1TreeViewChangedAction.ClearedNode:
                    if (IsBoundMode && (BindingInfo.BindingMode == BindingMode.TwoWay))
                    {
                        _dataProvider.DataConnector.ClearNodes(e.ParentNode, e.NodeChilds);
                    }
                    _selectedNodes.Clear();
                    ResetSelectedNodes();
                    CheckHeaderCheckbox();
                    break;
                case C1TreeViewChangedAction.Reset:
                    _selectedNodes.Clear();
                    ResetSelectedNodes();
                    CheckHeaderCheckbox();
                    break;
                // Refreshes the node's binding and the header state without touching the selection
                // list.
                case C1TreeViewChangedAction.NodeChanged:
                    e.Node.UpdateBinding();
                    CheckHeaderCheckbox();
                    break;
            }
            TreeChanged?.Invoke(this, e);
        }

        #endregion TreeChanged

        #region StylesChanged

        public event EventHandler StylesChanged;
        public void OnStylesChanged(EventArgs e)
        {
            StylesChanged?.Invoke(this, e);
        }

        #endregion StylesChanged

        #region NodeCheckBoxClick

        /// <summary>
        /// Occurs when the checkbox is clicked.
        /// </summary>
        public event EventHandler<C1TreeViewCheckBoxEventArgs> NodeCheckBoxClick;

        /// <summary>
        /// Raises the NodeCheckBoxClick event.
        /// </summary>
        /// <param name="e">A C1TreeViewCheckBoxEventArgs that contains the event data.</param>
        protected void OnNodeCheckBoxClick(C1TreeViewCheckBoxEventArgs e)
        {
            NodeCheckBoxClick?.Invoke(this, e);
        }

        public void RaiseNodeCheckBoxClick(C1TreeViewCheckBoxEventArgs e)
        {
            OnNodeCheckBoxClick(e);
        }

        #endregion NodeCheckBoxClick

        #endregion Public events

        #region Public methods

        /// <summary>
        /// Calls nest. For example: Begin, Begin, three selection changes, then End leaves the
        /// count at 1 and stays quiet. The second End brings it to 0 and raises
        /// MultipleSelectionChanged once.
        /// </summary>
        public void BeginMultiSelection()
        {
            _stopMultipleSelectionChanged++;
        }
        public void EndMultiSelection()
        {
            _stopMultipleSelectionChanged--;
            if (_stopMultipleSelectionChanged <= 0)
            {
                if (_selectionWasChanged)
                {
                    _stopMultipleSelectionChanged = 0;
                    _selectionWasChanged = false;
                    OnMultipleSelectionChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Outside a batch, the per-node SelectionChanged is followed at once by
        /// MultipleSelectionChanged. Inside a batch, only the flag is set, and EndMultiSelection
        /// raises the summary.
        /// </summary>
        public void RaiseSelectionChanged(C1TreeViewEventArgs args)
        {
            _selectionWasChanged = true;
            OnSelectionChanged(args);
            if (_stopMultipleSelectionChanged == 0)
            {
                OnMultipleSelectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs as one batch, so subscribers get a single MultipleSelectionChanged for the whole
        /// clear. The loop skips the excluded node, and the node is then set selected, which also
        /// selects it if it was not selected before.
        /// </summary>
        public void ClearSelectedNodes(C1TreeNode excludeNode = null)
        {
            BeginMultiSelection();
            foreach (C1TreeNode node in SelectedNodes)
            {
                if (excludeNode != null)
                {
                    if (excludeNode.Equals(node))
                    {
                        continue;
                    }
                }
                node.Selected = false;
            }
            if (excludeNode != null)
            {
                excludeNode.Selected = true;
            }
            EndMultiSelection();
        }

        #region SetDefaultStyles

        public void SetDefaultStyles(TreeViewStyles styles)
        {
            _styleProvider.SetDefaultStyles(styles);
        }

        #endregion SetDefaultStyles

        #region Search

        /// <summary>
        /// The service keeps DFS and ComparisonType between calls, so each call sets both before
        /// searching.
        /// </summary>
        public bool Search(string value, int columnIndex = 0,
            ComparisonType comparisonType = ComparisonType.Equal, bool dfs = true)
        {
            _autoSearchService.DFS = dfs;
            _autoSearchService.ComparisonType = comparisonType;
            return _autoSearchService.Search(value, columnIndex);
        }

        /// <summary>
        /// Only ComparisonType is passed on; this service takes no traversal order setting from
        /// here.
        /// </summary>
        public bool SearchAll(string value, int columnIndex = 0,
            ComparisonType comparisonType = ComparisonType.Equal)
        {
            _allSearchService.ComparisonType = comparisonType;
            return _allSearchService.Search(value, columnIndex);
        }

        #endregion Search

        /// <summary>
        /// Only root nodes are visited here. The true argument goes to each root, and the node
        /// decides how far below it the change reaches; the next three methods work the same way.
        /// </summary>
        public void CheckAll()
        {
            foreach (var node in Nodes)
            {
                node.Check(true);
            }
        }

        public void UncheckAll()
        {
            foreach (var node in Nodes)
            {
                node.Uncheck(true);
            }
        }

        public void ExpandAll()
        {
            foreach (var node in Nodes)
            {
                node.Expand(true);
            }
        }

        public void CollapseAll()
        {
            foreach (var node in Nodes)
            {
                node.Collapse(true);
            }
        }

        /// <summary>
        /// The flag is stored for later expand-button image loads, which take it as an argument.
        /// Rotate180FlipY is called on the image worker at once.
        /// </summary>
        public void OnRightToLeftChanged(bool rightToLeft)
        {
            _rightToLeft = rightToLeft;
            _imageWorkerService.Rotate180FlipY();
        }

        public void ResetNodeStyles(C1TreeNode node)
        {
            node.ResetStyles();
        }
        public void ResetNodeCellStyles(C1TreeNode node, int columnIndex)
        {
            node.ResetCellStyles(columnIndex);
        }

        /// <summary>
        /// Suspends OnTreeChanged. Pair it with EndUpdate, which always raises a Reset, so the
        /// selection list and header state are rebuilt once for all the suppressed edits.
        /// </summary>
        public void BeginUpdate()
        {
            _stopTreeChange = true;
        }
        public void EndUpdate()
        {
            _stopTreeChange = false;
            OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.Reset });
        }

        #endregion Public methods

        #region Internal methods

        #region Events raise

        internal void RaiseColumnHeaderMouseClick(C1TreeViewColumnMouseEventArgs e)
        {
            OnColumnHeaderMouseClick(e);
        }
        #endregion Events raise

        /// <summary>
        /// Applies the provider defaults with the second argument set to true. _applyTheme is set
        /// around the call, so any UpdateStyles it triggers resets the columns rather than merging
        /// the tree styles into them.
        /// </summary>
        internal void ResetThemedStyles()
        {
            _applyTheme = true;
            TreeViewStyles _defaultStyles = _styleProvider.GetDefaultTreeViewStyles();
            if (!_defaultStyles.Equals(Styles))
            {
                Styles.SetDefaultStyles(_defaultStyles, true);
            }
            _applyTheme = false;
        }
        internal void ApplyThemeToEditor(IC1TreeEditor defaultEditor)
        {
            if (defaultEditor != null)
            {
                ((C1.Win.Themes.Shared.IC1ThemeControl)(defaultEditor)).ThemeChanged(_theme);
            }
        }

        internal bool IsDesignMode { get; set; }
        /// <summary>
        /// Only records design mode, which EndInit reads.
        /// </summary>
        internal void BeginInit(bool designMode)
        {
            IsDesignMode = designMode;
        }
        /// <summary>
        /// Drops the first column whose IsDefault is true, if any, and outside design mode hides
        /// every column's editor control. For example, columns Column1 (IsDefault) and Name leave
        /// only Name.
        /// </summary>
        internal void EndInit()
        {
            if (Columns.Where(x => x.IsDefault).Count() > 0)
            {
                Columns.Remove(Columns.Where(x => x.IsDefault).First());
            }
            if (IsDesignMode == false)
            {
                foreach (Control control in Columns.Select(x => x.Editor).Where(x => x != null))
                {
                    control.Visible = false;
                }
            }
        }

        /// <summary>
        /// Lookup order: an image keyed by the exact state name, such as CheckedHot; then the
        /// Normal image of the state's group; then, only when no image has a non-empty key, the
        /// image at the group index; otherwise the built-in image from the image worker.
        /// </summary>
        internal Image GetCurrentImageCheckBox(CheckBoxState state)
        {
            if (CheckImageList != null)
            {
                if (CheckImageList.Images.ContainsKey(state.ToString()))
                {
                    return CheckImageList.Images[state.ToString()];
                }
                // Groups of four states: UncheckedNormal (1) to UncheckedDisabled (4) give 0,
                // CheckedNormal (5) to CheckedDisabled (8) give 1, and the Mixed states give 2.
                // For example, CheckedPressed is 7, and (7 - 1) / 4 = 1, so CheckedNormal stands
                // in when CheckedPressed is missing.
                int index = ((int)state - 1) / 4;
                if (CheckImageList.Images.Keys.Contains("UncheckedNormal"))
                {
                    if (index == 0)
                    {
                        return CheckImageList.Images["UncheckedNormal"];
                    }
                }
                if (CheckImageList.Images.Keys.Contains("CheckedNormal"))
                {
                    if (index == 1)
                    {
                        return CheckImageList.Images["CheckedNormal"];
                    }
                }
                if (CheckImageList.Images.Keys.Contains("MixedNormal"))
                {
                    if (index == 2)
                    {
                        return CheckImageList.Images["MixedNormal"];
                    }
                }
                // Positional images are used only for a list whose keys are all null or empty; a
                // list with any named image relies on names alone. The index must also be within
                // the list, so a two-image list has no Mixed image.
                int count = CheckImageList.Images.Keys.Cast<string>().ToList().Where(x => !string.IsNullOrEmpty(x)).Count();
                if (index < CheckImageList.Images.Count && count == 0)
                {
                    return CheckImageList.Images[index];
                }
            }
            return _imageWorkerService.GetCheckBoxStateImage(state);
        }

        /// <summary>
        /// Same lookup as GetCurrentImageCheckBox, reading Unchecked as Collapsed and Checked as
        /// Expanded, with only two named groups.
        /// </summary>
        internal Image GetCurrentImageExpandButton(CheckBoxState state)
        {
            if (ButtonImageList != null)
            {
                // Unchecked is replaced first; replacing Checked first would turn UncheckedHot
                // into UnExpandedHot. For example, UncheckedPressed becomes CollapsedPressed and
                // CheckedHot becomes ExpandedHot.
                string ssState = state.ToString().Replace("Unchecked", "Collapsed").Replace("Checked", "Expanded");
                if (ButtonImageList.Images.ContainsKey(ssState))
                {
                    return ButtonImageList.Images[ssState];
                }
                int index = ((int)state - 1) / 4;
                if (ButtonImageList.Images.Keys.Contains("CollapsedNormal"))
                {
                    if (index == 0)
                    {
                        return ButtonImageList.Images["CollapsedNormal"];
                    }
                }
                if (ButtonImageList.Images.Keys.Contains("ExpandedNormal"))
                {
                    if (index == 1)
                    {
                        return ButtonImageList.Images["ExpandedNormal"];
                    }
                }
                int count = ButtonImageList.Images.Keys.Cast<string>().ToList().Where(x => !string.IsNullOrEmpty(x)).Count();
                if (index < ButtonImageList.Images.Count && count == 0)
                {
                    return ButtonImageList.Images[index];
                }
            }
            return _imageWorkerService.GetExpandButtonStateImage(state);
        }

        /// <summary>
        /// Decides whether a node may join the selection and clears what it must first. Multi adds
        /// freely, and Single clears everything. MultiSibling clears when the node's parent differs
        /// from that of the first selected node, so a node under another parent starts a new
        /// sibling group. Any other mode, such as None, returns false.
        /// </summary>
        internal bool CheckSelectedMode(C1TreeNode node)
        {
            switch (SelectionMode)
            {
                case C1TreeViewSelectionMode.Multi:
                    return true;
                case C1TreeViewSelectionMode.Single:
                    ClearSelectedNodes();
                    break;
                case C1TreeViewSelectionMode.MultiSibling:
                    if (_selectedNodes.Count > 0)
                    {
                        if (!node.Parent.Equals(_selectedNodes[0].Parent))
                        {
                            ClearSelectedNodes();
                        }
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checked and disabled field names fall back to the last listed name for deeper levels, so
        /// one name serves every level.
        /// </summary>
        internal string GetCheckedFieldByLevel(int level)
        {
            return GetValueByLevelOrPrev(BindingInfo.CheckedFieldName, level);
        }
        internal string GetDisabledFieldByLevel(int level)
        {
            return GetValueByLevelOrPrev(BindingInfo.DisabledFieldName, level);
        }
        /// <summary>
        /// Key fields and data members do not fall back. For example, KeyField "Id\ChildId" gives
        /// "ChildId" at level 1 and an empty string at level 2.
        /// </summary>
        internal string GetKeyFieldByLevel(int level)
        {
            return GetValueByLevel(BindingInfo.KeyField, level);
        }
        internal string GetDataMemberByLevel(int level)
        {
            return GetValueByLevel(BindingInfo.DataMember, level);
        }

        /// <summary>
        /// Searches the whole tree from the roots and returns null when nothing matches.
        /// </summary>
        internal C1TreeNode GetNodeByValue(object value)
        {
            return GetNodeByValue(value, Nodes);
        }

        /// <summary>
        /// Stores the theme, so UseTheme turns true and columns added later get it. It themes each
        /// existing column's default editor now and hands the proxy to the style provider. Each
        /// editor is cast to IC1ThemeControl, so a default editor has to implement it.
        /// </summary>
        internal void SetTheme(C1.Win.Themes.Shared.C1ThemeProxy themeProxy, object theme)
        {
            _theme = theme;
            foreach (var column in Columns)
            {
                var editor = column.GetDefaultEditor();
                if (editor != null)
                {
                    ((C1.Win.Themes.Shared.IC1ThemeControl)(editor)).ThemeChanged(_theme);
                }
            }
            _styleProvider.SetThemeProxy(themeProxy);
        }

        /// <summary>
        /// Toggles the connector's EventsLook; with no connector, both this method and
        /// EndUpdateData do nothing.
        /// </summary>
        internal void BeginUpdateData()
        {
            if (_dataProvider.DataConnector != null)
            {
                _dataProvider.DataConnector.EventsLook = true;
            }
        }
        internal void EndUpdateData()
        {
            if (_dataProvider.DataConnector != null)
            {
                _dataProvider.DataConnector.EventsLook = false;
            }
        }

        /// <summary>
        /// Runs inside BeginUpdate and EndUpdate, so node edits during binding raise no per-node
        /// notices, only the closing Reset. Nodes are cleared only when the provider produced a
        /// connector; otherwise the tree keeps its nodes and DataBindingComplete is not raised. The
        /// event follows EndUpdate, so the selection list and header are rebuilt before handlers
        /// run.
        /// </summary>
        internal void SetDataSource(object dataSource)
        {
            BeginUpdate();
            bool bound = false;
            _dataProvider.SetDataConnetor(dataSource, BindingInfo.KeyField, BindingInfo.ParentKeyField);
            if (_dataProvider.DataConnector != null)
            {
                // A self-referencing connector with AutoGenerateColumns rebuilds the columns, so
                // the current ones are removed first.
                if (_dataProvider.DataConnector is BaseSelfReferencingDataConnector && BindingInfo.AutoGenerateColumns)
                {
                    Columns.Clear();
                }
                Nodes.Clear();
                _dataProvider.DataConnector.BindDataSource(dataSource, this);
                bound = true;
            }
            EndUpdate();
            if (bound)
            {
                OnDataBindingComplete(EventArgs.Empty);
            }
        }
        #endregion Internal methods

        #region Private methods
        /// <summary>
        /// A checked node marks its parent Indeterminate and sets its subtree to Checked; an
        /// unchecked node passes the rule on to its children. For example, with an unchecked root
        /// and a checked child B, the root becomes Indeterminate and B's subtree becomes Checked.
        /// </summary>
        private void ApplyAutoCheckChildNodes(C1TreeNode node)
        {
            if (node.Checked)
            {
                if (node.ParentCollection.Parent != null)
                {
                    node.ParentCollection.Parent.CheckState = CheckState.Indeterminate;
                }
                node.SetHierarchicalCheckState(CheckState.Checked);
            }
            else
            {
                foreach (C1TreeNode child in node.Nodes)
                {
                    ApplyAutoCheckChildNodes(child);
                }
            }
        }
        /// <summary>
        /// Searches depth-first with an explicit stack of child collections, so deep trees do not
        /// recurse, and returns the first match. Nodes whose GetValue is null never match.
        /// 
        /// </summary>
        private C1TreeNode GetNodeByValue(object value, C1TreeNodeCollection nodes)
        {
            var allNodes = new Stack<C1TreeNodeCollection>();
            C1TreeNodeCollection nd = nodes;
            // Each collection's items are all tested before any child collection is opened.
            // Children are pushed in sibling order, so the last sibling's children are searched
            // first: for roots A and B that both have children, B's children are popped before
            // A's.
            do
            {
                foreach (var item in nd)
                {
                    if (item.GetValue()?.Equals(value) == true)
                    {
                        return item;
                    }
                    if (item.HasChildren)
                    {
                        allNodes.Push(item.Nodes);
                    }
                }
                if (allNodes.Count > 0)
                {
                    nd = allNodes.Pop();
                }
                else
                {
                    nd = null;
                }
            } while (nd != null);
            return null;
        }
        /// <summary>
        ///Examples value= "a\b\c\d". If level = 3 return d; a bracketed last part such as "[val]" is returned for every level.
        /// </summary>
        private string GetValueByLevel(string values, int level)
        {
            if (string.IsNullOrEmpty(values))
            {
                return string.Empty;
            }
            var valueParams = values.Split('\\');
            var lastVal = valueParams.LastOrDefault();
            // A length above 2 needs at least one character between the brackets, so "[]" is
            // treated as an ordinary name. For example, "Id\[Code]" gives "Code" for level 0, 5 or
            // any other.
            if (lastVal != null && lastVal.Length > 2)
            {
                if (lastVal[0] == '[' && lastVal[lastVal.Length - 1] == ']')
                {
                    return lastVal.Substring(1, lastVal.Length - 2);
                }
            }
            // Levels past the list give an empty string: "a\b" at level 2 gives "".
            if (valueParams.Length <= level)
            {
                return string.Empty;
            }
            return valueParams[level];
        }
        /// <summary>
        /// Walks every node in pre-order, including children of collapsed nodes. This only adds to
        /// the list, so callers clear _selectedNodes first.
        /// </summary>
        private void ResetSelectedNodes()
        {
            foreach (C1TreeNode node in Nodes)
            {
                if (node.Selected)
                {
                    _selectedNodes.Add(node);
                }
                ResetSelectedNodes(node);
            }
        }
        private void ResetSelectedNodes(C1TreeNode parentNode)
        {
            foreach (C1TreeNode node in parentNode.Nodes)
            {
                if (node.Selected)
                {
                    _selectedNodes.Add(node);
                }
                ResetSelectedNodes(node);
            }
        }
        /// <summary>
        /// Counts only root nodes, and only when AutoCheckChildNodes is on; otherwise the header is
        /// left alone. No roots or all roots Unchecked gives Unchecked, all roots Checked gives
        /// Checked, and any other mix gives Indeterminate. For example, with three roots, two
        /// Checked and one Unchecked: 1 is not 3 and 2 is not 3, so the result is Indeterminate.
        /// </summary>
        private void CheckHeaderCheckbox()
        {
            if (AutoCheckChildNodes)
            {
                if (Nodes.Count == 0)
                {
                    HeaderCheckBox.CheckState = CheckState.Unchecked;
                }
                else
                {
                    var countUncheked = Nodes.Where(x => x.CheckState == CheckState.Unchecked).Count();
                    if (countUncheked != Nodes.Count)
                    {
                        var countcheked = Nodes.Where(x => x.CheckState == CheckState.Checked).Count();
                        if (countcheked == Nodes.Count)
                        {
                            HeaderCheckBox.CheckState = CheckState.Checked;
                        }
                        else
                        {
                            HeaderCheckBox.CheckState = CheckState.Indeterminate;
                        }
                    }
                    else
                    {
                        HeaderCheckBox.CheckState = CheckState.Unchecked;
                    }
                }
            }
        }
        /// <summary>
        /// When the tree styles differ from their defaults and no theme is being applied, they are
        /// merged into each column's styles; otherwise each column is reset. Check-box and
        /// expand-button images are reloaded only when their style no longer matches what the image
        /// worker has loaded.
        /// </summary>
        private void UpdateStyles()
        {
            if (Styles.ShouldSerialize() && !_applyTheme)
            {
                foreach (C1TreeColumn column in Columns)
                {
                    column.Styles.Merge(Styles);
                }
            }
            else
            {
                foreach (C1TreeColumn column in Columns)
                {
                    column.ResetStyles();
                }
            }
            if (Styles.CheckBoxStyle != _imageWorkerService.CurrentCheckBoxStyle)
            {
                _imageWorkerService.LoadCheckBoxImages(Styles.CheckBoxStyle);
            }
            if (Styles.ExpandButtonStyle != _imageWorkerService.CurrentExpandButtonStyle)
            {
                _imageWorkerService.LoadExpandButtonImages(Styles.ExpandButtonStyle, _rightToLeft);
            }
        }
        #endregion Private methods

        #region Handles

        /// <summary>
        /// Image styles reload only their images, border and line properties skip the column update
        /// entirely, and every other property runs UpdateStyles. StylesChanged is raised in every
        /// case.
        /// </summary>
        private void Styles_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CheckBoxStyle":
                    if (Styles.CheckBoxStyle != _imageWorkerService.CurrentCheckBoxStyle)
                    {
                        _imageWorkerService.LoadCheckBoxImages(Styles.CheckBoxStyle);
                    }
                    break;
                case "ExpandButtonStyle":
                    if (Styles.ExpandButtonStyle != _imageWorkerService.CurrentExpandButtonStyle)
                    {
                        _imageWorkerService.LoadExpandButtonImages(Styles.ExpandButtonStyle, _rightToLeft);
                    }
                    break;
                case "BorderStyle":
                    break;
                case "Border":
                    break;
                case "BorderColor":
                    break;
                case "LinesWidth":
                    break;
                case "LinesStyle":
                    break;
                case "ShowLines":
                    break;
                case "LinesColor":
                    break;
                default:
                    UpdateStyles();
                    break;
            }
            OnStylesChanged(e);
        }

        /// <summary>
        /// The list was disposed elsewhere. Its handlers are removed and the field set to null, so
        /// CheckImageList returns null and image lookups use the image worker.
        /// </summary>
        private void CheckImageList_Disposed(object sender, EventArgs e)
        {
            _checkImageList.RecreateHandle -= ImageList_RecreateHandle;
            _checkImageList.Disposed -= CheckImageList_Disposed;
            _checkImageList = null;
        }

        /// <summary>
        /// Same as CheckImageList_Disposed, for the expand-button list.
        /// </summary>
        private void ButtonImageList_Disposed(object sender, EventArgs e)
        {
            _buttonImageList.RecreateHandle -= ImageList_RecreateHandle;
            _buttonImageList.Disposed -= ButtonImageList_Disposed;
            _buttonImageList = null;
        }

        /// <summary>
        /// The caller's list was disposed, so the reference is dropped and UpdateImages is raised
        /// to refresh the images.
        /// </summary>
        private void ImageList_Disposed(object sender, EventArgs e)
        {
            if (_imageList != null)
            {
                _imageList.Disposed -= ImageList_Disposed;
            }
            _imageList = null;
            OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateImages });
        }

        /// <summary>
        /// Shared by all three image lists. After a handle is re-created, it refreshes images,
        /// check boxes and the header of the first visible column.
        /// </summary>
        private void ImageList_RecreateHandle(object sender, EventArgs e)
        {
            OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateImages });
            OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateCheckBoxes });
            var colomn = Columns.Where(x => x.Visible).FirstOrDefault();
            if (colomn != null)
            {
                OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateColumnHeader, Column = colomn });
            }
        }

        /// <summary>
        /// Source and member changes rebind and then let Expressions adjust to the new member; key
        /// changes rebind and let Expressions adjust to the data source. In both cases the
        /// expressions are recomputed only when that update returns true. Checked and disabled
        /// field changes only raise a repaint notice.
        /// </summary>
        private void BindingInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(BindingInfo.DataSource):
                case nameof(BindingInfo.DataMember):
                    SetDataSource(BindingInfo.DataSource);
                    if (Expressions.UpdateDataMember())
                    {
                        Expressions.UpdateExpressions();
                    }
                    break;
                case nameof(BindingInfo.ParentKeyField):
                case nameof(BindingInfo.KeyField):
                    SetDataSource(BindingInfo.DataSource);
                    if (Expressions.UpdateDataSource())
                    {
                        Expressions.UpdateExpressions();
                    }
                    break;
                case nameof(BindingInfo.CheckedFieldName):
                    OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateCheckBoxes });
                    break;
                case nameof(BindingInfo.DisabledFieldName):
                    OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.Invalidate });
                    break;
            }
        }

        private void HeaderCheckBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(HeaderCheckBox.Visible):
                    // Only the header of the first visible column is refreshed; with no visible
                    // column, nothing is raised.
                    C1TreeColumn column = Columns.FirstOrDefault(x => x.Visible);
                    if (column != null)
                    {
                        OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateColumnHeader, Column = column });
                    }
                    break;
                case nameof(HeaderCheckBox.CheckState):
                    if (AutoCheckChildNodes)
                    {
                        // Setting the header to Indeterminate does not change any nodes, because
                        // there is no single state to push down. The state is read once: each
                        // node's change sets the header again while the loop runs.
                        var headerState = HeaderCheckBox.CheckState;
                        if (headerState != CheckState.Indeterminate)
                        {
                            foreach (var node in Nodes)
                            {
                                node.CheckState = headerState;
                                node.SetHierarchicalCheckState(headerState);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlike SetDataSource, this clears the nodes even when the connector is gone and raises
        /// DataBindingComplete in either case. The event comes before EndUpdate sends its Reset, so
        /// handlers run while tree notices are still suspended.
        /// </summary>
        private void DataProvider_ConnectorChanged(object sender, EventArgs e)
        {
            BeginUpdate();
            Nodes.Clear();
            if (_dataProvider.DataConnector != null)
            {
                if (_dataProvider.DataConnector is BaseSelfReferencingDataConnector && BindingInfo.AutoGenerateColumns)
                {
                    Columns.Clear();
                }
                _dataProvider.DataConnector.BindDataSource(BindingInfo.DataSource, this);
            }
            OnDataBindingComplete(EventArgs.Empty);
            EndUpdate();
        }

        /// <summary>
        /// Like GetValueByLevel without the bracket rule, except that a level past the list gives
        /// the last name. For example, "Checked\Done" gives "Checked" at level 0 and "Done" at
        /// level 1, 2 or higher. Being static, it reads only its arguments.
        /// </summary>
        internal static string GetValueByLevelOrPrev(string values, int level)
        {
            if (string.IsNullOrEmpty(values))
            {
                return string.Empty;
            }
            var valueParams = values.Split('\\');
            if (valueParams.Length <= level)
            {
                if(valueParams.Length == 0)
                {
                    return string.Empty;
                }
                return valueParams[valueParams.Length-1];
            }
            return valueParams[level];
        }
        #endregion
    }
}

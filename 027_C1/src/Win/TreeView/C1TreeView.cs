using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.Themes.Shared;
using C1.Win.TreeView.Localization;

namespace C1.Win.TreeView
{
	/// <summary>
	/// A tree of nodes with columns: nodes and child nodes that expand and collapse, selection,
	/// check boxes, data binding through key and parent key fields, editing and search.
	/// </summary>
	[ToolboxItem(true)]
	public class C1TreeView : XView, ISupportInitialize, IC1ThemeControl
	{
		private TreeModel _model;
		private TreePresenter _presenter;
		private Control _editor;
		private C1TreeNode _editNode;
		private int _editColumn;

		/// <summary>
		/// Creates a new tree view; it needs a valid licence.
		/// </summary>
		public C1TreeView()
		{
			ProviderInfo.Validate(typeof(C1TreeView), this);
			InitTree();
		}

		/// <summary>
		/// Creates the model and shows it.
		/// </summary>
		private void InitTree()
		{
			_model = new TreeModel();
			_presenter = new TreePresenter(_model);
			Element = _presenter;
			BackColor = SystemColors.Window;
		}

		internal TreeModel Model
		{
			get { return _model; }
		}

		#region Properties

		/// <summary>
		/// Gets the top-level nodes.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1TreeNodeCollection Nodes
		{
			get { return _model.Nodes; }
		}

		/// <summary>
		/// Gets the columns.
		/// </summary>
		[C1Category("Appearance"), C1Description("C1TreeView.Columns", "Gets the columns."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public C1TreeColumnCollection Columns
		{
			get { return _model.Columns; }
		}

		/// <summary>
		/// Gets the data binding settings.
		/// </summary>
		[C1Category("Data"), C1Description("C1TreeView.BindingInfo", "Gets the data binding settings."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BindingInfo BindingInfo
		{
			get { return _model.BindingInfo; }
		}

		/// <summary>
		/// Gets the styles of the tree.
		/// </summary>
		[C1Category("Appearance"), C1Description("C1TreeView.Styles", "Gets the styles of the tree."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeViewStyles Styles
		{
			get { return _model.Styles; }
		}

		/// <summary>
		/// Gets the check box in the header of the first column.
		/// </summary>
		[C1Category("Appearance"), C1Description("C1TreeView.HeaderCheckBox", "Gets the check box in the header of the first column."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CheckBoxInfo HeaderCheckBox
		{
			get { return _model.HeaderCheckBox; }
		}

		/// <summary>
		/// Gets or sets how nodes can be selected.
		/// </summary>
		[C1Category("Behavior"), C1Description("C1TreeView.SelectionMode", "Gets or sets how nodes can be selected."),
		DefaultValue(C1TreeViewSelectionMode.Single)]
		public C1TreeViewSelectionMode SelectionMode
		{
			get { return _model.SelectionMode; }
			set { _model.SelectionMode = value; }
		}

		/// <summary>
		/// Gets the selected nodes.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1TreeNode[] SelectedNodes
		{
			get { return _model.SelectedNodes; }
		}

		/// <summary>
		/// Gets or sets whether the nodes show check boxes.
		/// </summary>
		[C1Category("Behavior"), C1Description("C1TreeView.CheckBoxes", "Gets or sets whether the nodes show check boxes."),
		DefaultValue(false)]
		public bool CheckBoxes
		{
			get { return _model.CheckBoxes; }
			set { _model.CheckBoxes = value; }
		}

		/// <summary>
		/// Gets or sets whether checking a node checks its child nodes.
		/// </summary>
		[C1Category("Behavior"), C1Description("C1TreeView.AutoCheckChildNodes", "Gets or sets whether checking a node checks its child nodes."),
		DefaultValue(false)]
		public bool AutoCheckChildNodes
		{
			get { return _model.AutoCheckChildNodes; }
			set { _model.AutoCheckChildNodes = value; }
		}

		/// <summary>
		/// Gets or sets whether the user can edit node cells.
		/// </summary>
		[C1Category("Behavior"), C1Description("C1TreeView.AllowEditing", "Gets or sets whether the user can edit node cells."),
		DefaultValue(false)]
		public bool AllowEditing
		{
			get { return _model.AllowEditing; }
			set { _model.AllowEditing = value; }
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when a node was selected or unselected.
		/// </summary>
		[C1Description("C1TreeView.SelectionChanged", "Occurs when a node was selected or unselected.")]
		public event C1TreeViewEventHandler SelectionChanged
		{
			add { _model.SelectionChanged += value; }
			remove { _model.SelectionChanged -= value; }
		}

		/// <summary>
		/// Occurs when the check state of a node changed.
		/// </summary>
		[C1Description("C1TreeView.CheckStateChanged", "Occurs when the check state of a node changed.")]
		public event C1TreeViewEventHandler CheckStateChanged
		{
			add { _model.CheckStateChanged += value; }
			remove { _model.CheckStateChanged -= value; }
		}

		/// <summary>
		/// Occurs before a node expands; it can be canceled.
		/// </summary>
		[C1Description("C1TreeView.Expanding", "Occurs before a node expands.")]
		public event C1TreeViewCancelEventHandler Expanding
		{
			add { _model.Expanding += value; }
			remove { _model.Expanding -= value; }
		}

		/// <summary>
		/// Occurs before a node collapses; it can be canceled.
		/// </summary>
		[C1Description("C1TreeView.Collapsing", "Occurs before a node collapses.")]
		public event C1TreeViewCancelEventHandler Collapsing
		{
			add { _model.Collapsing += value; }
			remove { _model.Collapsing -= value; }
		}

		/// <summary>
		/// Occurs when editing of a node cell starts; it can be canceled.
		/// </summary>
		[C1Description("C1TreeView.CellBeginEdit", "Occurs when editing of a node cell starts.")]
		public event C1TreeViewNodeCellCancelEventHandler CellBeginEdit
		{
			add { _model.CellBeginEdit += value; }
			remove { _model.CellBeginEdit -= value; }
		}

		/// <summary>
		/// Occurs when editing of a node cell ended.
		/// </summary>
		[C1Description("C1TreeView.CellEndEdit", "Occurs when editing of a node cell ended.")]
		public event C1TreeViewNodeCellEventHandler CellEndEdit
		{
			add { _model.CellEndEdit += value; }
			remove { _model.CellEndEdit -= value; }
		}

		/// <summary>
		/// Occurs when the styles of a node are applied; a handler can change them.
		/// </summary>
		[C1Description("C1TreeView.ApplyNodeStyles", "Occurs when the styles of a node are applied.")]
		public event C1TreeViewNodeStylesEventHandler ApplyNodeStyles
		{
			add { _model.ApplyNodeStyles += value; }
			remove { _model.ApplyNodeStyles -= value; }
		}

		/// <summary>
		/// Occurs when the data source was bound.
		/// </summary>
		[C1Description("C1TreeView.DataBindingComplete", "Occurs when the data source was bound.")]
		public event EventHandler DataBindingComplete
		{
			add { _model.DataBindingComplete += value; }
			remove { _model.DataBindingComplete -= value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Expands all nodes.
		/// </summary>
		public void ExpandAll()
		{
			_model.ExpandAll();
		}

		/// <summary>
		/// Collapses all nodes.
		/// </summary>
		public void CollapseAll()
		{
			_model.CollapseAll();
		}

		/// <summary>
		/// Checks all nodes.
		/// </summary>
		public void CheckAll()
		{
			_model.CheckAll();
		}

		/// <summary>
		/// Unchecks all nodes.
		/// </summary>
		public void UncheckAll()
		{
			_model.UncheckAll();
		}

		/// <summary>
		/// Selects the next node whose cell in the column matches the value.
		/// </summary>
		/// <returns>true when a node was found.</returns>
		public bool Search(string value, int columnIndex = 0, ComparisonType comparisonType = ComparisonType.Equal, bool dfs = true)
		{
			return _model.Search(value, columnIndex, comparisonType, dfs);
		}

		/// <summary>
		/// Selects all nodes whose cell in the column matches the value.
		/// </summary>
		/// <returns>true when a node was found.</returns>
		public bool SearchAll(string value, int columnIndex = 0, ComparisonType comparisonType = ComparisonType.Equal)
		{
			return _model.SearchAll(value, columnIndex, comparisonType);
		}

		/// <summary>
		/// Stops repainting and change handling until <see cref="EndUpdate"/>.
		/// </summary>
		public void BeginUpdate()
		{
			_model.BeginUpdate();
		}

		/// <summary>
		/// Repaints the whole tree after <see cref="BeginUpdate"/>.
		/// </summary>
		public void EndUpdate()
		{
			_model.EndUpdate();
		}

		/// <summary>
		/// Starts editing a node cell in the column's editor.
		/// </summary>
		/// <returns>true when editing started.</returns>
		public bool BeginEdit(C1TreeNode node, int columnIndex)
		{
			EndEdit(false);
			if (!AllowEditing || !node.Enabled || columnIndex < 0 || columnIndex >= Columns.Count)
				return false;
			var args = new C1TreeViewNodeCellCancelEventArgs() { Node = node, ColumnIndex = columnIndex };
			_model.OnCellBeginEdit(args);
			if (args.Cancel)
				return false;
			C1TreeColumn column = Columns[columnIndex];
			Control editor = column.Editor ?? column.GetDefaultEditor() as Control;
			if (editor == null)
				return false;
			_editor = editor;
			_editNode = node;
			_editColumn = columnIndex;
			object value = node.GetValue(columnIndex);
			if (editor is IC1TreeEditor)
				((IC1TreeEditor)editor).SetValue(value, column.EditFormat);
			else
				editor.Text = Convert.ToString(value);
			Element cell = _presenter.Rows.Cast<TreeRow>().Where(r => r.Node == node).Select(r => r.Children[columnIndex]).FirstOrDefault();
			if (cell != null)
				editor.Bounds = GetBounds(cell);
			editor.KeyDown += Editor_KeyDown;
			editor.Leave += Editor_Leave;
			Controls.Add(editor);
			editor.Visible = true;
			editor.Focus();
			return true;
		}

		/// <summary>
		/// Ends editing; unless canceled, the edited value is written to the node.
		/// </summary>
		public void EndEdit(bool cancel)
		{
			Control editor = _editor;
			if (editor == null)
				return;
			_editor = null;
			editor.KeyDown -= Editor_KeyDown;
			editor.Leave -= Editor_Leave;
			if (!cancel)
			{
				object value = editor is IC1TreeEditor ? ((IC1TreeEditor)editor).GetValue() : editor.Text;
				_editNode.SetValue(value, _editColumn);
			}
			editor.Visible = false;
			Controls.Remove(editor);
			_model.OnCellEndEdit(new C1TreeViewNodeCellEventArgs() { Node = _editNode, ColumnIndex = _editColumn });
			Focus();
		}

		private void Editor_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
			{
				EndEdit(e.KeyCode == Keys.Escape);
				e.Handled = true;
			}
		}

		private void Editor_Leave(object sender, EventArgs e)
		{
			EndEdit(false);
		}

		#endregion

		#region ISupportInitialize, IC1ThemeControl

		/// <summary>
		/// Signals the start of initialization.
		/// </summary>
		public void BeginInit()
		{
			_model.BeginInit(DesignMode);
		}

		/// <summary>
		/// Signals the end of initialization: the default column gives way to the designer's columns.
		/// </summary>
		public void EndInit()
		{
			_model.EndInit();
		}

		void IC1ThemeControl.ThemeChanged(object theme)
		{
			_model.SetTheme(theme == null ? null : new C1ThemeProxy(theme), theme);
			_model.ResetThemedStyles();
		}

		#endregion

		/// <summary>
		/// Releases the model.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _model != null)
			{
				_model.Dispose();
				_model = null;
			}
			base.Dispose(disposing);
		}
	}
}

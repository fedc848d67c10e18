using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Represents a node of <see cref="C1TreeView"/>: a value for each column, child nodes, and the
	/// expanded, selected, checked and enabled states. A bound node reads and writes its values in
	/// the data item it was created for.
	/// </summary>
	public class C1TreeNode
	{
		private object _data;
		private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
		private readonly C1TreeNodeCollection _nodes;
		private C1TreeNodeCollection _parentCollection;
		private bool _expanded;
		private bool _selected;
		private bool _enabled = true;
		private CheckState _checkState;
		private TreeNodeCellStyles _styles;
		private Dictionary<int, TreeNodeCellStyles> _cellStyles;

		/// <summary>
		/// Creates a new node with no value.
		/// </summary>
		public C1TreeNode() : this(null)
		{
		}

		/// <summary>
		/// Creates a new node for a value: the text of the first column, or the data item of a
		/// bound tree.
		/// </summary>
		public C1TreeNode(object value)
		{
			_data = value;
			_nodes = new C1TreeNodeCollection(null, this);
		}

		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		public C1TreeNodeCollection Nodes
		{
			get { return _nodes; }
		}

		/// <summary>
		/// Gets whether the node has child nodes.
		/// </summary>
		public bool HasChildren
		{
			get { return _nodes.Count > 0; }
		}

		/// <summary>
		/// Gets the collection that holds this node.
		/// </summary>
		public C1TreeNodeCollection ParentCollection
		{
			get { return _parentCollection; }
			internal set { _parentCollection = value; }
		}

		/// <summary>
		/// Gets the collection that holds this node; the same as <see cref="ParentCollection"/>.
		/// </summary>
		internal C1TreeNodeCollection Parent
		{
			get { return _parentCollection; }
		}

		/// <summary>
		/// Gets the parent node, or null for a top-level node.
		/// </summary>
		public C1TreeNode ParentNode
		{
			get { return _parentCollection?.Parent; }
		}

		/// <summary>
		/// Gets the depth of the node: 0 for a top-level node.
		/// </summary>
		public int Level
		{
			get { return ParentNode == null ? 0 : ParentNode.Level + 1; }
		}

		internal TreeModel TreeModel
		{
			get { return _parentCollection?.TreeModel; }
		}

		internal bool IsInTreeModel
		{
			get { return TreeModel != null; }
		}

		#region Values

		/// <summary>
		/// Gets the value of the node: the data item of a bound node, else the first column's value.
		/// </summary>
		public object GetValue()
		{
			return _data;
		}

		/// <summary>
		/// Gets the value of the node in a column.
		/// </summary>
		public object GetValue(int columnIndex)
		{
			string field = GetBoundField(columnIndex);
			if (field != null)
				return ReadField(field);
			object value;
			if (_values.TryGetValue(columnIndex, out value))
				return value;
			return columnIndex == 0 && !IsBound ? _data : null;
		}

		/// <summary>
		/// Sets the value of the node in a column; a bound node writes it to its data item.
		/// </summary>
		public void SetValue(object value, int columnIndex = 0)
		{
			string field = GetBoundField(columnIndex);
			if (field != null && TreeModel.BindingInfo.BindingMode == BindingMode.TwoWay)
			{
				WriteField(field, value);
			}
			else
			{
				_values[columnIndex] = value;
				if (columnIndex == 0 && !IsBound)
					_data = value;
			}
			OnNodeChanged();
		}

		private bool IsBound
		{
			get { return TreeModel != null && TreeModel.IsBoundMode; }
		}

		/// <summary>
		/// The field a column shows at this node's level, or null for an unbound node.
		/// </summary>
		private string GetBoundField(int columnIndex)
		{
			if (!IsBound || columnIndex < 0 || columnIndex >= TreeModel.Columns.Count)
				return null;
			string field = TreeModel.Columns[columnIndex].GetDisplayFieldByLevel(Level);
			return string.IsNullOrEmpty(field) ? null : field;
		}

		private object ReadField(string field)
		{
			DataRow row = _data as DataRow;
			if (row != null)
			{
				if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached || !row.Table.Columns.Contains(field))
					return null;
				object value = row[field];
				return value == DBNull.Value ? null : value;
			}
			PropertyDescriptor property = _data == null ? null : TypeDescriptor.GetProperties(_data)[field];
			return property?.GetValue(_data);
		}

		private void WriteField(string field, object value)
		{
			TreeModel model = TreeModel;
			model.BeginUpdateData();
			try
			{
				DataRow row = _data as DataRow;
				if (row != null)
				{
					if (row.Table.Columns.Contains(field))
						row[field] = value ?? DBNull.Value;
				}
				else if (_data != null)
				{
					TypeDescriptor.GetProperties(_data)[field]?.SetValue(_data, value);
				}
			}
			finally
			{
				model.EndUpdateData();
			}
		}

		/// <summary>
		/// Reads the check state and the enabled state from the data item's fields.
		/// </summary>
		internal void UpdateBinding()
		{
			if (!IsBound)
				return;
			string checkedField = TreeModel.GetCheckedFieldByLevel(Level);
			if (!string.IsNullOrEmpty(checkedField))
			{
				object value = ReadField(checkedField);
				if (value is CheckState)
					_checkState = (CheckState)value;
				else if (value is bool)
					_checkState = (bool)value ? CheckState.Checked : CheckState.Unchecked;
			}
			string disabledField = TreeModel.GetDisabledFieldByLevel(Level);
			if (!string.IsNullOrEmpty(disabledField))
			{
				object value = ReadField(disabledField);
				if (value is bool)
					_enabled = !(bool)value;
			}
		}

		private void OnNodeChanged()
		{
			TreeModel?.OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.NodeChanged, Node = this });
		}

		#endregion

		#region States

		/// <summary>
		/// Gets or sets whether the child nodes are shown.
		/// </summary>
		public bool Expanded
		{
			get { return _expanded; }
			set
			{
				if (_expanded == value)
					return;
				TreeModel model = TreeModel;
				if (model != null)
				{
					var args = new C1TreeViewCancelEventArgs() { Node = this };
					if (value)
						model.OnExpanding(args);
					else
						model.OnCollapsing(args);
					if (args.Cancel)
						return;
				}
				_expanded = value;
				if (model != null)
				{
					if (value)
						model.OnExpanded(new C1TreeViewEventArgs() { Node = this });
					else
						model.OnCollapsed(new C1TreeViewEventArgs() { Node = this });
					OnNodeChanged();
				}
			}
		}

		/// <summary>
		/// Expands the node, and with all its descendants too.
		/// </summary>
		public void Expand(bool all = false)
		{
			Expanded = true;
			if (all)
			{
				foreach (C1TreeNode node in Nodes)
					node.Expand(true);
			}
		}

		/// <summary>
		/// Collapses the node, and with all its descendants too.
		/// </summary>
		public void Collapse(bool all = false)
		{
			Expanded = false;
			if (all)
			{
				foreach (C1TreeNode node in Nodes)
					node.Collapse(true);
			}
		}

		/// <summary>
		/// Gets or sets whether the node is selected; the tree's selection mode decides which
		/// other nodes stay selected.
		/// </summary>
		public bool Selected
		{
			get { return _selected; }
			set
			{
				if (_selected == value)
					return;
				TreeModel model = TreeModel;
				if (model != null)
				{
					if (value && !model.CheckSelectedMode(this))
						return;
					var args = new C1TreeViewCancelEventArgs() { Node = this };
					model.OnSelectionChanging(args);
					if (args.Cancel)
						return;
				}
				_selected = value;
				model?.RaiseSelectionChanged(new C1TreeViewEventArgs() { Node = this });
			}
		}

		/// <summary>
		/// Gets or sets whether the node can be selected, checked and edited.
		/// </summary>
		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					TreeModel?.OnNodeEnabledChanged(new C1TreeViewEventArgs() { Node = this });
					OnNodeChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the node is checked.
		/// </summary>
		public bool Checked
		{
			get { return _checkState == CheckState.Checked; }
			set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
		}

		/// <summary>
		/// Gets or sets the check state; with AutoCheckChildNodes the children take the state and
		/// the parents show whether all, some or none of their children are checked.
		/// </summary>
		public CheckState CheckState
		{
			get { return _checkState; }
			set
			{
				if (_checkState == value)
					return;
				TreeModel model = TreeModel;
				if (!SetCheckState(value))
					return;
				if (model != null && model.AutoCheckChildNodes)
				{
					if (value != CheckState.Indeterminate)
						SetHierarchicalCheckState(value);
					ParentNode?.UpdateCheckStateFromChildren();
				}
				OnNodeChanged();
			}
		}

		/// <summary>
		/// Sets the state with the changing and changed events; false when a handler canceled it.
		/// </summary>
		private bool SetCheckState(CheckState value)
		{
			if (_checkState == value)
				return true;
			TreeModel model = TreeModel;
			if (model != null)
			{
				var args = new C1TreeViewCancelEventArgs() { Node = this };
				model.OnCheckStateChanging(args);
				if (args.Cancel)
					return false;
			}
			_checkState = value;
			string checkedField = IsBound ? model.GetCheckedFieldByLevel(Level) : null;
			if (!string.IsNullOrEmpty(checkedField) && model.BindingInfo.BindingMode == BindingMode.TwoWay)
			{
				object old = ReadField(checkedField);
				WriteField(checkedField, old is CheckState ? (object)value : value == CheckState.Checked);
			}
			model?.OnCheckStateChanged(new C1TreeViewEventArgs() { Node = this });
			return true;
		}

		/// <summary>
		/// Gives all descendants the state.
		/// </summary>
		internal void SetHierarchicalCheckState(CheckState state)
		{
			foreach (C1TreeNode node in Nodes)
			{
				node.SetCheckState(state);
				node.SetHierarchicalCheckState(state);
			}
		}

		private void UpdateCheckStateFromChildren()
		{
			int checkedCount = 0, uncheckedCount = 0;
			foreach (C1TreeNode node in Nodes)
			{
				if (node.CheckState == CheckState.Checked)
					checkedCount++;
				else if (node.CheckState == CheckState.Unchecked)
					uncheckedCount++;
			}
			CheckState state = checkedCount == Nodes.Count ? CheckState.Checked
				: uncheckedCount == Nodes.Count ? CheckState.Unchecked : CheckState.Indeterminate;
			if (SetCheckState(state))
				ParentNode?.UpdateCheckStateFromChildren();
		}

		/// <summary>
		/// Checks the node, and with recursive all its descendants too.
		/// </summary>
		public void Check(bool recursive = false)
		{
			Checked = true;
			if (recursive)
			{
				foreach (C1TreeNode node in Nodes)
					node.Check(true);
			}
		}

		/// <summary>
		/// Unchecks the node, and with recursive all its descendants too.
		/// </summary>
		public void Uncheck(bool recursive = false)
		{
			Checked = false;
			if (recursive)
			{
				foreach (C1TreeNode node in Nodes)
					node.Uncheck(true);
			}
		}

		#endregion

		#region Styles

		internal bool HasInternalStyles
		{
			get { return _styles != null; }
		}

		internal TreeNodeCellStyles GetNodeStyles()
		{
			return _styles;
		}

		internal void SetStyles(TreeNodeCellStyles styles)
		{
			_styles = styles;
		}

		internal void ResetStyles()
		{
			_styles = null;
			OnNodeChanged();
		}

		internal bool HasInternalCellStyles(int columnIndex)
		{
			return _cellStyles != null && _cellStyles.ContainsKey(columnIndex);
		}

		internal TreeNodeCellStyles GetNodeCellStyles(int columnIndex)
		{
			TreeNodeCellStyles styles = null;
			_cellStyles?.TryGetValue(columnIndex, out styles);
			return styles;
		}

		internal void SetCellStyles(TreeNodeCellStyles styles, int columnIndex)
		{
			if (_cellStyles == null)
				_cellStyles = new Dictionary<int, TreeNodeCellStyles>();
			_cellStyles[columnIndex] = styles;
		}

		internal void ResetCellStyles(int columnIndex)
		{
			if (_cellStyles != null && _cellStyles.Remove(columnIndex))
				OnNodeChanged();
		}

		#endregion
	}
}

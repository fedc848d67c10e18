using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.Win.TreeView
{
	/// <summary>
	/// The columns of a <see cref="C1TreeView"/>.
	/// </summary>
	public class C1TreeColumnCollection : IEnumerable<C1TreeColumn>
	{
		private readonly List<C1TreeColumn> _list = new List<C1TreeColumn>();
		private readonly TreeModel _model;

		internal C1TreeColumnCollection(TreeModel model)
		{
			_model = model;
		}

		internal TreeModel TreeModel
		{
			get { return _model; }
		}

		/// <summary>
		/// Gets the number of columns.
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Gets the column at an index.
		/// </summary>
		public C1TreeColumn this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>
		/// Adds a column.
		/// </summary>
		public void Add(C1TreeColumn column)
		{
			Insert(_list.Count, column, C1TreeViewChangedAction.AddedColunm);
		}

		/// <summary>
		/// Inserts a column at an index.
		/// </summary>
		public void Insert(int index, C1TreeColumn column)
		{
			Insert(index, column, C1TreeViewChangedAction.InsertColumn);
		}

		private void Insert(int index, C1TreeColumn column, C1TreeViewChangedAction action)
		{
			_list.Insert(index, column);
			column.Parent = this;
			column.SetParentStyleProvider(_model.TreeStyleProvider);
			column.Styles.SetDefaultStyles(_model.TreeStyleProvider.GetDefaultTreeColumnStyles(), true);
			column.HeaderTextChanged += Column_Changed;
			column.WidthChanged += Column_Changed;
			column.AutoWidthChanged += Column_Changed;
			column.VisibleChanged += Column_Changed;
			column.DisplayFieldNameChanged += Column_Changed;
			column.DisplayFormatChanged += Column_Changed;
			column.StylesChanged += Column_Changed;
			_model.OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = action, Column = column, NewIndex = index });
		}

		/// <summary>
		/// Removes a column.
		/// </summary>
		public void Remove(C1TreeColumn column)
		{
			if (_list.Remove(column))
			{
				Detach(column);
				_model.OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.Reset });
			}
		}

		/// <summary>
		/// Removes all columns.
		/// </summary>
		public void Clear()
		{
			foreach (C1TreeColumn column in _list)
				Detach(column);
			_list.Clear();
			_model.OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.Reset });
		}

		/// <summary>
		/// Gets the index of a column, or -1.
		/// </summary>
		public int IndexOf(C1TreeColumn column)
		{
			return _list.IndexOf(column);
		}

		private void Detach(C1TreeColumn column)
		{
			column.HeaderTextChanged -= Column_Changed;
			column.WidthChanged -= Column_Changed;
			column.AutoWidthChanged -= Column_Changed;
			column.VisibleChanged -= Column_Changed;
			column.DisplayFieldNameChanged -= Column_Changed;
			column.DisplayFormatChanged -= Column_Changed;
			column.StylesChanged -= Column_Changed;
			column.Parent = null;
		}

		private void Column_Changed(object sender, EventArgs e)
		{
			_model.OnTreeChanged(new C1TreeViewChangedEventArgs() { Action = C1TreeViewChangedAction.UpdateColumnHeader, Column = (C1TreeColumn)sender });
		}

		/// <summary>
		/// Returns an enumerator over the columns.
		/// </summary>
		public IEnumerator<C1TreeColumn> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

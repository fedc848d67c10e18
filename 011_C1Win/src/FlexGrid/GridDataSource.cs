using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Binds the grid's model to a data source through a <see cref="CurrencyManager"/>: it makes the
	/// columns of the source's properties, one row per item, reads and writes the items' values, keeps
	/// the current item in step with the cursor row, and follows the source's changes.
	/// </summary>
	internal class GridDataSource : IDisposable
	{
		private object _dataSource;
		private string _dataMember = string.Empty;
		private C1FlexGridBase _view;
		private BindingContext _ownContext;
		internal CurrencyManager _currencyManager;
		internal IBindingList _bindingList;
		internal PropertyDescriptorCollection _props;
		internal IC1DataSource _c1DataSource;
		private bool _refreshing;

		internal object GetDataSource()
		{
			return _dataSource;
		}

		internal BindingMemberInfo GetDataMember()
		{
			return new BindingMemberInfo(_dataMember);
		}

		internal void SetDataSource(C1FlexGridBase view, object dataSource)
		{
			SetDataBinding(view, dataSource, _dataMember);
		}

		internal void SetDataMember(C1FlexGridBase view, string dataMember)
		{
			SetDataBinding(view, _dataSource, dataMember);
		}

		internal void SetDataBinding(C1FlexGridBase view, object dataSource, string dataMember)
		{
			_view = view;
			_dataSource = dataSource;
			_dataMember = dataMember ?? string.Empty;
			_c1DataSource = dataSource as IC1DataSource;
			Bind(true);
		}

		internal void RefreshData(C1FlexGridBase view, bool force)
		{
			_view = view;
			if (force || _currencyManager == null)
				Bind(true);
			else
				Rebuild(false);
		}

		/// <summary>
		/// Gets the currency manager of the source, unhooks the old one and rebuilds the grid.
		/// </summary>
		private void Bind(bool resetColumns)
		{
			Unhook();
			if (_dataSource == null || _view == null)
			{
				_props = null;
				if (_view != null)
				{
					GridModel model = _view.GridModel;
					model._rows.SetCount(model._rows.Fixed);
					model.NotifyViews(GridChangedTypeEnum.GridChanged);
				}
				return;
			}
			BindingContext bc = _view.BindingContext;
			if (bc == null)
			{
				if (_ownContext == null)
					_ownContext = new BindingContext();
				bc = _ownContext;
			}
			_currencyManager = (CurrencyManager)bc[_dataSource, _dataMember];
			_bindingList = _currencyManager.List as IBindingList;
			_props = _currencyManager.GetItemProperties();
			_currencyManager.ListChanged += OnListChanged;
			_currencyManager.PositionChanged += OnPositionChanged;
			Rebuild(resetColumns);
		}

		private void Unhook()
		{
			if (_currencyManager != null)
			{
				_currencyManager.ListChanged -= OnListChanged;
				_currencyManager.PositionChanged -= OnPositionChanged;
			}
			_currencyManager = null;
			_bindingList = null;
		}

		/// <summary>
		/// Makes the columns (when asked and the grid generates them) and one row per item.
		/// </summary>
		private void Rebuild(bool resetColumns)
		{
			GridModel model = _view.GridModel;
			_refreshing = true;
			try
			{
				if (resetColumns && _view.AutoGenerateColumns)
				{
					ColumnCollection cols = model._cols;
					int fixedCols = cols.Fixed;
					cols.SetCount(fixedCols + _props.Count);
					for (int i = 0; i < _props.Count; i++)
					{
						PropertyDescriptor pd = _props[i];
						Column col = cols[fixedCols + i];
						col.Name = pd.Name;
						Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
						col.DataType = t;
						col.AllowEditing = !pd.IsReadOnly;
						col.Caption = pd.DisplayName;
					}
				}
				model._rows.SetCount(model._rows.Fixed + _currencyManager.Count);
				model._rows.SetDirty();
				model._rows.Update();
			}
			finally
			{
				_refreshing = false;
			}
			model.NotifyViews(GridChangedTypeEnum.GridChanged);
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (_refreshing || _view == null)
				return;
			GridModel model = _view.GridModel;
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemChanged:
					int row = GetGridRow(e.NewIndex);
					if (row > -1)
						model.NotifyViews(GridChangedTypeEnum.RepaintRange, row, 0, row, model._cols.Count - 1);
					break;
				case ListChangedType.PropertyDescriptorAdded:
				case ListChangedType.PropertyDescriptorDeleted:
				case ListChangedType.PropertyDescriptorChanged:
					_props = _currencyManager.GetItemProperties();
					Rebuild(true);
					break;
				default:
					Rebuild(false);
					break;
			}
			_view.OnDataRefresh(e);
		}

		private void OnPositionChanged(object sender, EventArgs e)
		{
			if (_refreshing || _view == null || _currencyManager == null)
				return;
			int row = GetGridRow(_currencyManager.Position);
			if (row > -1 && row != _view.Row)
				_view.Select(row, Math.Max(_view.Col, _view.Cols.Fixed), false);
		}

		/// <summary>
		/// Gets the grid row of an item, or -1.
		/// </summary>
		private int GetGridRow(int dataIndex)
		{
			RowCollection rows = _view.GridModel._rows;
			for (int r = rows.Fixed; r < rows.Count; r++)
				if (rows[r].DataIndex == dataIndex && !(rows[r] is DetailRow))
					return r;
			return -1;
		}

		/// <summary>
		/// Gets the item at an index of the source.
		/// </summary>
		internal object GetDataObject(int dataIndex)
		{
			if (_currencyManager == null || dataIndex < 0 || dataIndex >= _currencyManager.Count)
				return null;
			return _currencyManager.List[dataIndex];
		}

		/// <summary>
		/// Gets the value of a cell: the item's property of the column's name, or the unbound value the
		/// grid's handlers give.
		/// </summary>
		internal object GetData(int row, int col)
		{
			GridModel model = _view.GridModel;
			object item = GetDataObject(model._rows[row].DataIndex);
			Column column = model._cols[col];
			PropertyDescriptor pd = column.Name != null ? _props[column.Name] : null;
			if (pd == null)
			{
				var e = new UnboundValueEventArgs(row, col, null);
				_view.OnGetUnboundValue(e);
				return e.Value;
			}
			return item != null ? pd.GetValue(item) : null;
		}

		/// <summary>
		/// Writes the value of a cell to the item; returns false when the source refuses it (the grid
		/// raises GridError).
		/// </summary>
		internal bool SetData(int row, int col, object value)
		{
			GridModel model = _view.GridModel;
			object item = GetDataObject(model._rows[row].DataIndex);
			Column column = model._cols[col];
			PropertyDescriptor pd = column.Name != null ? _props[column.Name] : null;
			if (pd == null)
			{
				_view.OnSetUnboundValue(new UnboundValueEventArgs(row, col, value));
				return true;
			}
			if (item == null || pd.IsReadOnly)
				return false;
			try
			{
				Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
				if (value == null || value is DBNull || (value is string && ((string)value).Length == 0 && t != typeof(string)))
					value = item is DataRowView ? (object)DBNull.Value : null;
				else
					value = Util.Types.Coerce(value, t, false);
				pd.SetValue(item, value);
				return true;
			}
			catch (Exception x)
			{
				_view.OnGridError(row, col, x, false);
				return false;
			}
		}

		/// <summary>
		/// Moves the current item of the source to the cursor row's item.
		/// </summary>
		internal void UpdateCursor()
		{
			if (_currencyManager == null || _view == null)
				return;
			int row = _view.Row;
			if (row < 0 || row >= _view.GridModel._rows.Count)
				return;
			int di = _view.GridModel._rows[row].DataIndex;
			if (di > -1 && di < _currencyManager.Count && di != _currencyManager.Position)
			{
				_refreshing = true;
				try
				{
					_currencyManager.Position = di;
				}
				finally
				{
					_refreshing = false;
				}
			}
		}

		/// <summary>
		/// Adds a new item at the end of the source (bound grids add rows there only).
		/// </summary>
		internal void InsertAt(int dataIndex)
		{
			if (_bindingList == null || !_bindingList.AllowNew)
				ThrowInvalidAction();
			_currencyManager.AddNew();
			_currencyManager.EndCurrentEdit();
		}

		internal void RemoveAt(int dataIndex)
		{
			if (_bindingList != null && !_bindingList.AllowRemove)
				ThrowInvalidAction();
			_currencyManager.RemoveAt(dataIndex);
		}

		internal void Move(int dataIndexOld, int dataIndexNew)
		{
			// items of a bound source keep their order; the source sorts them
			ThrowInvalidAction();
		}

		/// <summary>
		/// Sorts the source by the columns from <paramref name="col1"/> to <paramref name="col2"/>.
		/// </summary>
		internal void Sort(SortFlags order, int col1, int col2)
		{
			if (_bindingList == null || !_bindingList.SupportsSorting)
				return;
			GridModel model = _view.GridModel;
			var sorts = new System.Collections.Generic.List<ListSortDescription>();
			for (int c = Math.Min(col1, col2); c <= Math.Max(col1, col2); c++)
			{
				Column column = model._cols[c];
				SortFlags flags = (order & SortFlags.UseColSort) != 0 ? column.Sort : order;
				PropertyDescriptor pd = column.Name != null ? _props[column.Name] : null;
				if (pd == null || (flags & (SortFlags.Ascending | SortFlags.Descending)) == 0)
					continue;
				sorts.Add(new ListSortDescription(pd, (flags & SortFlags.Descending) != 0 ? ListSortDirection.Descending : ListSortDirection.Ascending));
			}
			if (sorts.Count == 0)
				return;
			OnLostFocus();
			var advanced = _bindingList as IBindingListView;
			if (sorts.Count > 1 && advanced != null && advanced.SupportsAdvancedSorting)
				advanced.ApplySort(new ListSortDescriptionCollection(sorts.ToArray()));
			else
				_bindingList.ApplySort(sorts[0].PropertyDescriptor, sorts[0].SortDirection);
			UpdateSortGlyph();
		}

		/// <summary>
		/// Shows the source's sort in the columns' sort glyphs.
		/// </summary>
		internal void UpdateSortGlyph()
		{
			if (_bindingList == null || !_bindingList.SupportsSorting || _view == null)
				return;
			PropertyDescriptor sorted = _bindingList.IsSorted ? _bindingList.SortProperty : null;
			foreach (Column col in _view.GridModel._cols)
			{
				if (col.Name == null)
					continue;
				col.Sort = sorted != null && sorted.Name == col.Name
					? (_bindingList.SortDirection == ListSortDirection.Descending ? SortFlags.Descending : SortFlags.Ascending)
					: SortFlags.None;
			}
		}

		/// <summary>
		/// Commits the edit of the current item.
		/// </summary>
		internal void OnLostFocus()
		{
			if (_currencyManager == null)
				return;
			try
			{
				_currencyManager.EndCurrentEdit();
			}
			catch (Exception x)
			{
				if (_view != null)
					_view.OnGridError(-1, -1, x, false);
			}
		}

		internal void ThrowInvalidAction()
		{
			throw new InvalidOperationException(RuntimeStrings.Errors.PropIsReadOnly);
		}

		public void Dispose()
		{
			Unhook();
			_dataSource = null;
			_view = null;
		}
	}
}

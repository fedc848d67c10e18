using System;
using System.Collections;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The base of <see cref="RowCollection"/> and <see cref="ColumnCollection"/>: the list of items,
	/// the fixed and frozen counts, the default size and the positions of the items.
	/// </summary>
	public abstract class RowColCollection : IEnumerable
	{
		internal GridModel _grid;
		internal int _fixed;
		internal int _frozen;
		internal bool _dirty;
		private int _defaultSize = -1;
		private int _defaultSizeDisplay = 20;
		private int _minSize;
		private int _maxSize;
		internal bool _parsing;
		internal bool _selChanged;

		/// <summary>
		/// The items of the collection, in display order.
		/// </summary>
		internal ArrayList List { get; set; }

		internal C1FlexGridBase Grid
		{
			get { return _grid != null ? _grid.View : null; }
		}

		/// <summary>
		/// Gets a row or column by its position.
		/// </summary>
		public RowCol this[int index]
		{
			get { return (RowCol)List[index]; }
		}

		/// <summary>
		/// Gets or sets the number of items in the collection.
		/// </summary>
		public abstract int Count { get; set; }

		/// <summary>
		/// Gets or sets the number of fixed (non-scrolling) items.
		/// </summary>
		[DefaultValue(1)]
		public virtual int Fixed
		{
			get { return _fixed; }
			set
			{
				if (value < 0) throw new ArgumentOutOfRangeException("value");
				_fixed = value;
				if (Count < _fixed) Count = _fixed;
				SetDirty();
				NotifyViews(GridChangedTypeEnum.LayoutChanged);
			}
		}

		/// <summary>
		/// Gets or sets the number of frozen items (scrollable items that stay in view).
		/// </summary>
		[DefaultValue(0)]
		public virtual int Frozen
		{
			get { return _frozen; }
			set
			{
				if (value < 0) throw new ArgumentOutOfRangeException("value");
				_frozen = value;
				NotifyViews(GridChangedTypeEnum.LayoutChanged);
			}
		}

		/// <summary>
		/// Gets or sets the size of items whose size is not set (-1 uses the grid's default).
		/// </summary>
		public int DefaultSize
		{
			get { return _defaultSize; }
			set
			{
				if (_defaultSize != value)
				{
					_defaultSize = value;
					SetDirty();
					NotifyViews(GridChangedTypeEnum.LayoutChanged);
				}
			}
		}

		/// <summary>
		/// Gets the size of items whose size is not set: <see cref="DefaultSize"/>, or the size the grid
		/// computes from its font when that is -1.
		/// </summary>
		[Browsable(false)]
		public int DefaultSizeDisplay
		{
			get { return _defaultSize >= 0 ? _defaultSize : _defaultSizeDisplay; }
			internal set
			{
				_defaultSizeDisplay = value;
				SetDirty();
			}
		}

		/// <summary>
		/// Gets or sets the smallest size the user can give an item (0 for none).
		/// </summary>
		[DefaultValue(0)]
		public int MinSize
		{
			get { return _minSize; }
			set { _minSize = Math.Max(0, value); }
		}

		/// <summary>
		/// Gets or sets the largest size the user can give an item (0 for none).
		/// </summary>
		[DefaultValue(0)]
		public int MaxSize
		{
			get { return _maxSize; }
			set { _maxSize = Math.Max(0, value); }
		}

		/// <summary>
		/// Gets the next visible scrollable item after an index, or the index itself when there is none.
		/// </summary>
		internal int GetNext(int index)
		{
			for (int i = Math.Max(_fixed, index + 1); i < List.Count; i++)
				if (((RowCol)List[i]).Visible) return i;
			return index;
		}

		/// <summary>
		/// Gets the previous visible scrollable item before an index, or the index itself when there is none.
		/// </summary>
		internal int GetPrevious(int index)
		{
			for (int i = Math.Min(List.Count, index) - 1; i >= _fixed; i--)
				if (((RowCol)List[i]).Visible) return i;
			return index;
		}

		/// <summary>Gets the first visible scrollable item, or -1.</summary>
		internal int GetFirst()
		{
			int i = GetNext(_fixed - 1);
			return i < _fixed ? -1 : i;
		}

		/// <summary>Gets the last visible scrollable item, or -1.</summary>
		internal int GetLast()
		{
			int i = GetPrevious(List.Count);
			return i >= List.Count ? -1 : i;
		}

		/// <summary>
		/// Moves an item to a different position.
		/// </summary>
		public virtual void Move(int indexOld, int indexNew)
		{
			MoveRange(indexOld, 1, indexNew);
		}

		/// <summary>
		/// Moves a series of items to a different position.
		/// </summary>
		public virtual void MoveRange(int index, int count, int indexNew)
		{
			if (count <= 0 || index == indexNew) return;
			if (index < 0 || index + count > List.Count) throw new ArgumentOutOfRangeException("index");
			if (indexNew < 0 || indexNew + count > List.Count) throw new ArgumentOutOfRangeException("indexNew");
			ArrayList items = List.GetRange(index, count);
			List.RemoveRange(index, count);
			List.InsertRange(indexNew, items);
			SetDirty();
		}

		/// <summary>
		/// Gets the index of the item at a position (in pixels from the first item), or -1.
		/// </summary>
		public int GetItemAt(int position)
		{
			Update();
			int lo = 0, hi = List.Count - 1;
			if (hi < 0 || position < 0) return -1;
			// binary search over the item offsets (hidden items take no room)
			while (lo < hi)
			{
				int mid = (lo + hi + 1) / 2;
				if (((RowCol)List[mid])._offset <= position) lo = mid;
				else hi = mid - 1;
			}
			RowCol item = (RowCol)List[lo];
			return position < item._offset + item.SizeDisplay ? lo : -1;
		}

		/// <summary>
		/// Gets the index of an item in the collection, or -1.
		/// </summary>
		public int IndexOf(RowCol item)
		{
			return item == null ? -1 : List.IndexOf(item);
		}

		/// <summary>
		/// Gets whether an index belongs to a fixed item.
		/// </summary>
		public bool IsFixed(int index)
		{
			return index >= 0 && index < _fixed;
		}

		/// <summary>
		/// Gets whether an index belongs to a frozen item.
		/// </summary>
		public bool IsFrozen(int index)
		{
			return index >= _fixed && index < _fixed + _frozen;
		}

		/// <summary>
		/// Returns an enumerator over the items.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return List.GetEnumerator();
		}

		internal void SetDirty()
		{
			_dirty = true;
		}

		/// <summary>
		/// Recomputes the index and offset of every item when the collection is dirty.
		/// </summary>
		protected internal virtual void Update()
		{
			if (!_dirty) return;
			int offset = 0;
			for (int i = 0; i < List.Count; i++)
			{
				RowCol item = (RowCol)List[i];
				item._index = i;
				item._offset = offset;
				offset += item.SizeDisplay;
			}
			_dirty = false;
		}

		internal virtual void NotifyViews(GridChangedTypeEnum action)
		{
			NotifyViews(action, -1, -1, -1, -1);
		}

		internal virtual void NotifyViews(GridChangedTypeEnum action, int row, int col)
		{
			NotifyViews(action, row, col, -1, -1);
		}

		/// <summary>
		/// Tells the views of a change; adding or removing items first keeps the selection inside the grid.
		/// </summary>
		internal virtual void NotifyViews(GridChangedTypeEnum action, int r1, int c1, int r2, int c2)
		{
			if (_grid == null)
				return;
			switch (action)
			{
				case GridChangedTypeEnum.RowAdded:
				case GridChangedTypeEnum.RowRemoved:
				case GridChangedTypeEnum.ColAdded:
				case GridChangedTypeEnum.ColRemoved:
					if (_grid._selHandler != null && _grid._rows != null && _grid._cols != null)
						_grid._selHandler.Validate(action);
					break;
			}
			_grid.NotifyViews(action, r1, c1, r2, c2);
		}
	}
}

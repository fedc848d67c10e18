using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.FlexGrid;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Collection of <see cref="Row"/> objects.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class RowCollection : RowColCollection
	{
        /// <summary>
        /// Highest and lowest outline level seen among node and footer rows; a full Update resets
        /// them to -1 and Int32.MaxValue before scanning.
        /// </summary>
        internal int _maxNodeLevel;
        internal int _minNodeLevel;
        private int _glyphRow = -1;
		private bool _glyphVisible = true;

        /// <summary>
        /// When a row detail provider is set, each row the handler does not cancel becomes two list
        /// entries, the data row followed by its detail row, so the list can end up longer than
        /// nItems.
        /// </summary>
        internal RowCollection(GridModel grid, int nItems, int nFixed, int defaultSize)
        {
            _grid = grid;
            _fixed = nFixed;
            _frozen = 0;

            this.List = new ArrayList(nItems);

            C1FlexGridBase grid1 = this.Grid;
            // optimization to avoid creation of RowDetailsApplyingEventArgs during Grid Load
            if (grid1 != null && grid1.RowDetailProvider != null)
            {
                IList dataSourceList = GetDataSourceList();
                int dataIndex = 0;
                // Loop counts data items, not list entries: dataIndex advances once per item
                // whether one or two rows were added.
                for (int index = 0; index < nItems; index++)
                {
                    object item = null;
                    if (dataSourceList != null && dataIndex < dataSourceList.Count)
                    {
                        item = dataSourceList[dataIndex];
                    }

                    RowDetailsApplyingEventArgs rowDetailsApplyingEventArgs = new RowDetailsApplyingEventArgs(item);
                    grid1.OnRowDetailsApplying(rowDetailsApplyingEventArgs);

                    if (!rowDetailsApplyingEventArgs.Cancel)
                    {
                        DetailRow detailRow = new DetailRow(this);
                        RowWithDetails row = new RowWithDetails(this) { DetailRow = detailRow };
                        // pair the rows. RowWithDetails and its child - DetailRow
                        if (this._grid.IsDataBound()) {
                            row._dataIndex = dataIndex;
                            detailRow._dataIndex = dataIndex;
                        }

                        this.List.Add(row);

                        this.List.Add(detailRow);
                    }
                    else
                    {
                        this.List.Add(new Row(this));
                    }

                    dataIndex++;
                }
            }
            else
            {
                for (int index = 0; index < nItems; index++)
                {
                    this.List.Add(new Row(this));
                }
            }

            this.DefaultSize = defaultSize;
            SetDirty();
        }

		/// <summary>
		/// Gets a <see cref="Row"/> object by its index in the collection.
		/// </summary>
		public Row this[int index]
		{
			// Index is a list position, so with detail rows present it counts detail rows too.
			get { return (Row)List[index]; }
		}

		/// <summary>
		/// Gets or sets the number of rows in the grid.
		/// </summary>
		[C1Description("RCR.Count", "Gets or sets the number of rows in the grid.")]
		[C1Category("Layout")]		
		[DefaultValue(50)]
		public override int Count
		{
			get { return this.List.Count; }
			set
			{
				if (this.List.Count == value)
				{
					return;
				}
                // Changing the count of a bound grid throws; rows then follow the data source.
                _grid.AssertNotBound();
                SetCount(value);
			}
		}

		/// <summary>
		/// Gets or sets the index of the row used to display the
		/// sorting and filtering glyphs.
		/// </summary>
		[C1Description("RCR.GlyphRow", "Gets or sets the index of the row used to display the sorting and filtering glyphs.")]
		[C1Category("Layout")]
		[DefaultValue(-1)]
		public int GlyphRow
		{
			get { return _glyphRow; }
			set
			{
				_glyphRow = value;
				NotifyViews(GridChangedTypeEnum.RepaintGrid);
			}
		}

        /// <summary>
        /// Falls back to the last fixed row; with no fixed rows this returns -1.
        /// </summary>
        internal int GetGlyphRow()
        {
            if (_glyphRow >= 0)
            {
                return _glyphRow;
            }
            return this.Fixed - 1;
        }

		/// <summary>
		/// Gets or sets a value indicating whether sort, filter, and expression editor 
        /// glyphs are displayed.
		/// </summary>
		[C1Description("RCR.GlyphVisible", "Gets or sets a value indicating whether sort, filter, and expression editor glyphs are displayed.")]
		[C1Category("Layout")]
		[DefaultValue(true)]
		public bool GlyphVisible
		{
			get { return _glyphVisible; }
			set
			{
				_glyphVisible = value;
				NotifyViews(GridChangedTypeEnum.RepaintGrid);
			}
		}

		/// <summary>
		/// Gets or sets the number of fixed (non-scrolling) rows in the grid.
		/// </summary>
		public override int Fixed
		{
			get { return _fixed; }
			set
			{
				if (this._grid.IsDataBound())
				{
					// Bound grids grow or shrink fixed rows one at a time without touching the
					// data source, so data rows keep their items.
					while (value > _fixed)
					{
						_fixed++;
						InsertInternal(_fixed - 1, false);
					}
					while (value < _fixed)
					{
						_fixed--;
						RemoveInternal(_fixed, false);
					}
				}
				else
				{
					base.Fixed = value;
				}
			}
		}

		/// <summary>
		/// Gets a <see cref="RowCollection"/> object with all the selected rows.
		/// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public RowCollection Selected
		{
			get
			{
				ArrayList al = new ArrayList();
				foreach (Row r in List)
				{
					if (r.Selected)
					{
						al.Add(r);
					}
				}
				// The returned collection shares the row objects rather than copying them.
				return new RowCollection(_grid, 0, 0, this.DefaultSize) { List = al };
			}
		}
		#region overrides and new implementations
		/// <summary>
		/// Adds a new row to the end of the collection.
		/// </summary>
		/// <returns>A new <see cref="Row"/> object.</returns>
		public Row Add()
		{
			return InsertInternal(List.Count, true);
		}

		/// <summary>
		/// Adds a number of new rows to the end of the collection.
		/// </summary>
		/// <param name="count">Number of new rows.</param>
		public void Add(int count)
		{
			InsertRange(List.Count, count);
		}

		/// <summary>
		/// Inserts a new row at a specified index inside the data source.
		/// </summary>
		/// <param name="index">Index of the new row in the collection.</param>
		/// <returns>A new <see cref="Row"/> object.</returns>
		public Row Insert(int index)
		{
			return InsertInternal(index, true);
		}

		/// <summary>
		/// Inserts a row that can be expanded/collapsed (a node).
		/// </summary>
		/// <param name="index">Index of the new node in the collection.</param>
		/// <param name="level">Level of this node with regards to the other nodes.</param>
		/// <returns>A new <see cref="Node"/> object.</returns>
		public Node InsertNode(int index, int level)
		{
			// Node rows never get a detail row, because the Node flag skips the detail branch in
			// InsertInternal.
			return InsertInternal(index, false, RowColFlags.Node, level).Node;
		}

        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Node InsertNode(int index, bool collapsed, bool parentCollapsed, int level)
        {
            Row result;

            RowColFlags flags = RowColFlags.Node;
            if (collapsed)
            {
                flags |= RowColFlags.Collapsed;
            }
            if (parentCollapsed)
            {
                flags |= RowColFlags.IsCollapsed;
            }

            // Both branches make the same call, so the level has no effect on how the row is
            // inserted.
            if (level <= 0)
            {
                result = InsertInternal(index, false, flags, level);
            }
            else
            {
                result = InsertInternal(index, false, flags, level);
            }

            return result.Node;
        }

        /// <summary>
        /// Adds a node to the end of the RowCollection
        /// </summary>
        /// <param name="level">Level of this node with regards to the the other nodes.</param>
        /// <returns>A new <see cref="Node"/> object.</returns>
        public Node AddNode(int level)
        {
            return this.InsertNode(this.Count, level);
        }

		/// <summary>
		/// Inserts a number of rows at a specified index in the sequence.
		/// </summary>
		/// <param name="index">Index of the first inserted row in the collection.</param>
		/// <param name="count">Number of inserted rows.</param>
		public void InsertRange(int index, int count)
		{
            _grid.AssertNotBound();

			int added = 0;

			C1FlexGridBase grid = this.Grid;
			// optimization to avoid creation of RowDetailsApplyingEventArgs during Grid Load
			if (grid != null && grid.RowDetailProvider != null)
			{
				IList dataSourceList = GetDataSourceList();
				int dataIndex = 0;

				if (this._grid.IsDataBound()) {
					// check previous records in order to have proper data index
					for (int i = index; 0 <= i && dataIndex == 0; i--) {
						if (i < this.Count) {
							Row row = this[i];
							if (row != null && row.DataIndex >= 0) {
								dataIndex = row.DataIndex + 1;
							}
						}
					}
				}

				int insertIndex = index;
				for (int i = 0; i < count; i++)
				{
					object item = null;
					if (dataSourceList != null && dataIndex < dataSourceList.Count)
					{
						item = dataSourceList[dataIndex];
					}

					RowDetailsApplyingEventArgs rowDetailsApplyingEventArgs = new RowDetailsApplyingEventArgs(item);
					grid.OnRowDetailsApplying(rowDetailsApplyingEventArgs);

					if (!rowDetailsApplyingEventArgs.Cancel)
					{
						DetailRow detailRow = new DetailRow(this);
						RowWithDetails row = new RowWithDetails(this) { DetailRow = detailRow };
						// pair the rows. RowWithDetails and its child - DetailRow
						if (this._grid.IsDataBound()) {
							row._dataIndex = dataIndex;
							detailRow._dataIndex = dataIndex;
						}

						// insertIndex moves past each added row, so a pair stays adjacent and
						// later rows go after it in order.
						this.List.Insert(insertIndex, row);	 
						insertIndex++;
						// add RowDetails after row
						this.List.Insert(insertIndex, detailRow);
						insertIndex++;
						added += 2;
					}
					else
					{
						this.List.Insert(insertIndex, new Row(this));
						insertIndex++;
						added++;
					}

					dataIndex++;
				}
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					// Inserting at the same index each time is fine here because all the new rows
					// are identical.
					this.List.Insert(index, new Row(this));
					added++;
				}
            }

            SetDirty();
			// The range passed to the views covers every inserted list entry, detail rows
			// included.
			NotifyViews(GridChangedTypeEnum.RowAdded, index, -1, index + added - 1, -1);
		}

		/// <summary>
		/// Removes the row at the specified index.
		/// </summary>
		public Row Remove(int index)
		{
			return RemoveInternal(index, true);
		}

		/// <summary>
		/// Removes the specified row from the collection.
		/// </summary>
		public Row Remove(Row row)
		{
			return Remove(row.Index);
		}

		/// <summary>
		/// Removes a range of rows starting at the specified index.
		/// </summary>
		public void RemoveRange(int index, int count)
		{
			// Checked before the bound assertion, so a bad range throws IndexOutOfRangeException
			// even on a bound grid.
			if (index < 0 || count < 0 || index + count > Count)
			{
				throw new IndexOutOfRangeException();
			}

            _grid.AssertNotBound();
			for (int i = 0; i < count; i++)
			{
                // Any hosted detail control is removed before its row leaves the list.
                RemoveDetailControl(index);

                // Clearing _coll detaches the row, so later use of it no longer sees this
                // collection.
                this[index]._coll = null;
				List.RemoveAt(index);
			}

            SetDirty();
			NotifyViews(GridChangedTypeEnum.RowRemoved, index, -1);
		}

		/// <summary>
		/// Moves a row to a different position in the collection.
		/// </summary>
		public override void Move(int indexOld, int indexNew)
		{
			this.MoveInternal(indexOld, indexNew, true);
		}

		public override void MoveRange(int index, int count, int indexNew)
        {
            _grid.AssertNotBound();
            base.MoveRange(index, count, indexNew);
            NotifyViews(GridChangedTypeEnum.RowMoved, index, -1, indexNew, -1);
		}

		/// <summary>
		/// Sets the number of rows in the grid.
		/// </summary>
		internal void SetCount(int value)
		{
            SetCount(value, true);
		}

        internal void SetCount(int value, bool notify)
        {
            int oldCount = List.Count;
            int newCount = value;

            // With the add-new row in use, one slot of the requested count is kept for it;
            // UpdateAddRow at the end supplies that row.
            if (this.HandleAllowAddNew() && newCount > 0)
            {
                newCount--;
            }

            // add rows
            if (value > oldCount)
            {
                if (List.Capacity < value)
                {
                    this.List.Capacity = value;
                }
                // update flags in row corresponding to last row in new rows
                if (oldCount > 0)
                {
                    // The old last row stops being the new-row placeholder once real rows follow
                    // it.
                    Row row = this.GetLastRow();
                    if (row != null && row.IsNew)
                    {
                        row.Style = null;
                        row.SetFlags(RowColFlags.New, false);
                    }
                }

                C1FlexGridBase grid = this.Grid;
                // optimization to avoid creation of RowDetailsApplyingEventArgs during Grid Load
                if (grid != null && grid.RowDetailProvider != null)
                {
                    IList dataSourceList = GetDataSourceList();
                    int dataIndex = 0;

                    if (_grid.IsDataBound()) {
						// check previous records in order to have proper data index
						for (int i = oldCount - 1; 0 <= i && dataIndex == 0; i--) {
							if (i < this.Count) {
								Row row = this[i];
								if (row != null && row.DataIndex >= 0) {
									dataIndex = row.DataIndex + 1;
								}
							}
						}
					}

                    for (int i = oldCount; i < newCount; i++)
                    {
                        object item = null;
                        if (dataSourceList != null && dataIndex < dataSourceList.Count)
                        {
                            item = dataSourceList[dataIndex];
                        }

                        RowDetailsApplyingEventArgs rowDetailsApplyingEventArgs = new RowDetailsApplyingEventArgs(item);
                        grid.OnRowDetailsApplying(rowDetailsApplyingEventArgs);

                        if (!rowDetailsApplyingEventArgs.Cancel)
                        {
                            DetailRow detailRow = new DetailRow(this);
                            RowWithDetails row = new RowWithDetails(this) { DetailRow = detailRow };
							// pair the rows. RowWithDetails and its child - DetailRow
							if (this._grid.IsDataBound()) {
								row._dataIndex = dataIndex;
								detailRow._dataIndex = dataIndex;
							}

                            this.List.Add(row);
                            this.List.Add(detailRow);
                        }
                        else
                        {
                            this.List.Add(new Row(this));
                        }

                        dataIndex++;
                    }
                }
                else
                {
                    for (int i = oldCount; i < newCount; i++)
                    {
                        this.List.Add(new Row(this));
                    }
                }

                SetDirty();

                if (notify)
                {
                    NotifyViews(GridChangedTypeEnum.RowAdded);
                }
            }
			// remove rows
			else if (value < oldCount)
			{
                for (int i = newCount; i < oldCount; i++)
                {
                    RemoveDetailControl(i);
                }

                // The removed range starts at newCount, so with the add-new row in use one extra
                // row goes and UpdateAddRow restores it.
                List.RemoveRange(newCount, oldCount - newCount);
                SetDirty();

				if (notify)
				{
					NotifyViews(GridChangedTypeEnum.RowRemoved);
				}
            }

            // add new row at the end if needed
            if (this.HandleAllowAddNew())
            {
                this._grid.View.AddNewHandler.UpdateAddRow();
            }
        }

        private void RemoveDetailRow(DetailRow detailRow)
        {
            if (detailRow != null)
            {
                int index = detailRow.Index;
                // Fixed rows and out-of-range positions are never removed as detail rows.
                if (this.Fixed <= index && index < this.Count)
                {
                    RemoveDetailControl(index);
                    List.RemoveAt(index);
                    detailRow._coll = null;
                }
            }
        }

        private void RemoveDetailControl(int rowIndex)
        {
            DetailRow detailRow = this.List[rowIndex] as DetailRow;
            if (detailRow == null)
            {
                return;
            }

            detailRow.RemoveControlIfExist();
        }

        /// <summary>
        /// Returns null when the collection is empty or holds only footer rows.
        /// </summary>
        internal Row GetLastRow()
		{
			int pos = Count - 1;

			for (; pos >= 0 && this[pos].IsFooter; pos--)
			{ }

			if (pos < 0)
			{
				return null;
			}
			return this[pos];
        }

        // Same as this.Count, but ignores footer rows.
        internal int GetCount()
        {
            // For example, 10 rows whose last 2 are footers give 8.
            int pos = Count - 1;
            for (; pos >= 0 && this[pos].IsFooter; pos--)
            { }
            return pos + 1;
		}

		/// <summary>
		/// Add-new handling applies only at run time, after initialization, on an unbound grid with
		/// AllowAddNew set.
		/// </summary>
		private bool HandleAllowAddNew()
        {
            return this._grid.View.AllowAddNew && !this._grid.View.GetDesignMode() && !this._grid.View.Initializing && !this._grid.IsDataBound();
        }


        internal Row InsertInternal(int index, bool useDataSource)
		{
			return InsertInternal(index, useDataSource, RowColFlags.None, 0);
		}

		internal Row InsertInternal(int index, bool useDataSource, RowColFlags flags, int level)
		{
			if (useDataSource && this._grid.IsDataBound())
			{
				// On a bound grid the row comes from the data source; index - _fixed turns a grid
				// row into a data position.
				this._grid._dataSource.InsertAt(index - this._fixed);

				if (index >= this.List.Count)
				{
					// new row
					return null;
				}
				return this[index];
			}

			int count = this.List.Count;
			// An append that is not itself a footer goes before any trailing footer rows.
			if (index == this.List.Count && (flags & RowColFlags.Footer) != RowColFlags.Footer)
			{
				while (index > 0 && ((Row)this.List[index - 1]).IsFooter)
				{
					index--;
					count--;
				}
			}
			// Likewise it goes before a trailing new-row placeholder so that row stays last.
			if (index == count && index > 0 && ((Row)this.List[index - 1]).IsNew
				&& (flags & RowColFlags.Footer) != RowColFlags.Footer)
			{
				index--;
			}

			bool wasDirty = this._dirty;
			Row row = null;
			C1FlexGridBase grid = this.Grid;

			// Footer, node and new rows are kept plain, with no detail row.
			if (grid != null && grid.RowDetailProvider != null 
				&& ((flags & RowColFlags.Footer) != RowColFlags.Footer) 
				&& ((flags & RowColFlags.Node) != RowColFlags.Node)
				&& ((flags & RowColFlags.New) != RowColFlags.New))
			{
				IList dataSourceList = GetDataSourceList();

				int dataIndex = 0;
                if (_grid.IsDataBound()) {
					// check previous records in order to have proper data index
					for (int i = index; 0 <= i && dataIndex == 0; i--) {
						if (i < this.Count) {
							Row tempRow = this[i];
							if (tempRow != null && tempRow.DataIndex >= 0) {
								dataIndex = tempRow.DataIndex + 1;
							}
						}
					}
				}
				
				object item = null;
				if (dataSourceList != null && dataIndex < dataSourceList.Count)
				{
					item = dataSourceList[dataIndex];
				}

				RowDetailsApplyingEventArgs rowDetailsApplyingEventArgs = new RowDetailsApplyingEventArgs(item);
				grid.OnRowDetailsApplying(rowDetailsApplyingEventArgs);

				if (!rowDetailsApplyingEventArgs.Cancel)
				{
					DetailRow detailRow = new DetailRow(this);
					row = new RowWithDetails(this) { DetailRow = detailRow };
					// pair the rows. RowWithDetails and its child - DetailRow
					if (this._grid.IsDataBound()) {
						row._dataIndex = dataIndex;
						detailRow._dataIndex = dataIndex;
					}

					this.List.Insert(index, row);

					// add RowDetails after row
					this.List.Insert(index + 1, detailRow);
				}
				else
				{
					row = new Row(this);

					this.List.Insert(index, row);
				}

				dataIndex++;
			}
			else
			{
				row = new Row(this);

				this.List.Insert(index, row);
			}

            SetDirty();

			// Appending to an otherwise clean collection only needs indices refreshed from this
			// row down, not a full update.
			if (index > 0 && index == this.List.Count - 1 && this.List[index] == row && !wasDirty)
			{
                if ((flags & RowColFlags.Node) != RowColFlags.Node || this._grid.UpdateCount == 0)
				{
					Update(index);
				}
			}

			bool isCollapsed = false;

            if (flags != RowColFlags.None)
            {
                row._nodeLevel = (short)level;
                row._flags |= flags;
                isCollapsed = true;
            }

            // if any parent is collapsed, collapse this row, too
            if (this._grid.UpdateCount <= 0)
            {
                // Runs only outside a batch update; with UpdateCount above zero the collapsed
                // state is not inherited here.
                for (Node node = row.Node; node != null; node = node.GetNode(NodeTypeEnum.Parent))
                {
                    if (node.Row.IsCollapsed || node.Collapsed)
                    {
                        row._flags |= RowColFlags.IsCollapsed;
                        isCollapsed = true;
                        break;
                    }
                }
            }

            if (isCollapsed)
            {
                SetDirty();
            }

			NotifyViews(GridChangedTypeEnum.RowAdded, index, -1);
			return row;
		}

		internal Row RemoveInternal(Row row, bool useDataSource)
		{
			int index = List.IndexOf(row);

			if (index == -1)
			{
				return null;
			}

			return RemoveInternal(index, useDataSource);
		}

		internal Row RemoveInternal(int index, bool useDataSource)
		{
			Row row = this[index];

			if (row.IsNode)
			{
				// Expanding a node first brings its hidden children back before the node row goes
				// away.
				row.Node.Collapsed = false;
			}

			if (useDataSource && this._grid.IsDataBound())
			{
				// A bound data row is removed through the data source only; the grid row list
				// follows that change, so the row is not taken out here.
				if (row.DataIndex > -1)
				{
					this._grid._dataSource.RemoveAt(row.DataIndex);
                    row._coll = null;
					return row;
				}
				else
				{
					// A bound non-data row, such as a fixed row, is removed from the grid and the
					// fixed and frozen counts shrink to match.
					if (index < this._frozen)
					{
						this._frozen--;
					}
					if (index < this._fixed)
					{
						this._fixed--;
					}
				}
			}

			// remove detail row
			RowWithDetails owner = row as RowWithDetails;
			if (owner != null)
			{
				RemoveDetailRow(owner.DetailRow);
			}
			else
			{
				DetailRow detailRow = row as DetailRow;
				if (detailRow != null)
				{
					// When the detail row is the target, its owner's index is used, so removing
					// either row of a pair removes both.
					owner = detailRow.Parent;
					if (owner != null)
					{
						index = owner.Index;
					}
					RemoveDetailRow(detailRow);
				}
			}

			List.RemoveAt(index);
            row._coll = null;
			SetDirty();
			NotifyViews(GridChangedTypeEnum.RowRemoved, index, -1);

			return row;
		}

		internal void MoveInternal(int indexOld, int indexNew, bool useDataSource)
		{
			if (useDataSource && this._grid.IsDataBound())
			{
				int dataIndexOld = this[indexOld].DataIndex;
				int dataIndexNew = this[indexNew].DataIndex;

				// Two data rows move through the data source; a data row and a non-data row cannot
				// be swapped and throw.
				if (dataIndexOld > -1 && dataIndexNew > -1)
				{
					this._grid._dataSource.Move(dataIndexOld, dataIndexNew);
					NotifyViews(GridChangedTypeEnum.RowMoved, indexOld, -1, indexNew, -1);
					return;
				}
				else if (dataIndexOld > -1 || dataIndexNew > -1)
				{
					throw new ArgumentException(RuntimeStrings.Errors.InvalidDataRowPos);
				}
			}
			
			base.Move(indexOld, indexNew);

			NotifyViews(GridChangedTypeEnum.RowMoved, indexOld, -1, indexNew, -1);
		}

        private IList GetDataSourceList()
        {
            CurrencyManager cm = _grid?._dataSource?._currencyManager;
            return cm == null ? null : cm.List;
        }

        #endregion
        #region update


        /// <exclude/>
        internal void Update(int startRow)
        {
            if (!_dirty)	// allow partial update
            {
                return;
            }

            int offset = 0;
            int di = -1; // Data item index
            if (startRow < 1)
            {
                startRow = 0;
                _maxNodeLevel = -1;
                _minNodeLevel = Int32.MaxValue;
            }
            else
            {
				// A partial update continues from the previous row's offset and data index; if
				// that row has no data index, a full rescan is done.
				Row prev = (Row)this.List[startRow - 1];
				offset = prev._offset + prev.SizeDisplay;
				di = prev._dataIndex;
				if (di < 0) {
					startRow = 0;
					offset = 0;
					di = -1;
					_maxNodeLevel = -1;
					_minNodeLevel = Int32.MaxValue;
				}
			}

            for (int i = startRow; i < this.List.Count; i++)
            {
                Row row = (Row)this.List[i];
                row._index = i;
                row._offset = offset;
                offset += row.SizeDisplay;

                // Node and footer rows have no data item but add to the outline level range.
                if (row.IsNode || row.IsFooter) // node row or footer
                {
                    row._dataIndex = -1;
                    if (_maxNodeLevel < row._nodeLevel)
                    {
                        _maxNodeLevel = row._nodeLevel;
                    }
                    if (_minNodeLevel > row._nodeLevel)
                    {
                        _minNodeLevel = row._nodeLevel;
                    }
                    continue;
                }

                if (row.IsNew)
                {
                    // Only the last real row may stay a new-row placeholder; an empty one
                    // elsewhere is dropped and everything is rebuilt.
                    if(ReferenceEquals(row, this.GetLastRow()))
                    {
                        row._dataIndex = -1;
                        continue;
                    }
                    else if (row._cellData == null)
                    {
                        // when we have an empty padding row, delete it and update the entire collection
                        List.Remove(row);
                        SetDirty();
                        this.Update();
                        return;
                    }
                    row.SetFlags(RowColFlags.New, false);
                }

                // fixed rows have no data index
                if (i < this._fixed)
                {
                    row._dataIndex = -1;
                    continue;
                }

                // update data row index
				if (!(row is DetailRow)) {
					++di;
				}
				row._dataIndex = di;
            }
            _dirty = false;

            _grid._addNewHandler.UpdateAddRow();
        }

        /// <exclude/>
        protected internal override void Update()
        {
            this.Update(-1);
        }

        /// <summary>
        /// Gets the maximum number of levels in the node tree.
        /// </summary>
        internal int MaxNodeLevel
        {
            get
            {
                if (_dirty)
                {
                    this.Update();
                }
                return _maxNodeLevel;
            }
		}
		#endregion
	}
}

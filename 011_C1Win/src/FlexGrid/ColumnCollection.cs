using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Globalization;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Represents a collection of <see cref="Column"/> objects.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Editor("C1.Win.C1FlexGrid.Design.GridColumnCollectionEditor, C1.Win.C1FlexGrid.5.Design", typeof(UITypeEditor))]
	public class ColumnCollection : RowColCollection
	{
		internal bool _hasStarWidths;
        private RightToLeft _rightToLeft;

        internal ColumnCollection(GridModel grid, int nItems, int nFixed, int defaultSize)
        {
            _grid = grid;
            _fixed = nFixed;
            _frozen = 0;

            this.List = new ArrayList(nItems);

            for (int i = 0; i < nItems; i++)
            {
                this.List.Add(new Column(this, i));
            }

            DefaultSize = defaultSize;
            SetDirty();
        }

		/// <summary>
		/// Gets a <see cref="Column"/> object by its position in the collection.
		/// </summary>
		public Column this[int index]
		{
			get { return (Column)List[index]; }
		}

		/// <summary>
		/// Gets a <see cref="Column"/> object by its name.
		/// </summary>
		public Column this[string columnName]
		{
			get
			{
				int index = IndexOf(columnName);
                // Returns null instead of throwing when no column has this name.
                if (index <= -1)
                {
                    return null;
                }
                return this[index];
			}
		}

		/// <summary>
		/// Determines whether the collection contains the specified column.
		/// </summary>
		/// <param name="columnName">The column to search.</param>
		/// <returns>value indicating whether the specified column is present in the collection.</returns>
		public bool Contains(string columnName)
        {
            return IndexOf(columnName) > -1;
		}

        /// <summary>
        /// Returns the index of the first occurrence of a column that matches the specified name.
        /// </summary>
        /// <param name="columnName">The column name to locate in the collection.</param>
        /// <returns>Returns the index of the first occurrence of a column.</returns>
		/// <overloads>This method has four overloads.</overloads>
		public int IndexOf(string columnName)
        {
            return GetIndexOfColumn(columnName, false, 0, false);
		}

        /// <summary>
        /// Returns the index of the first occurrence of a column that matches the specified name.
        /// </summary>
        /// <param name="columnName">A column name to locate in the collection.</param>
        /// <param name="startIndex">The column index at which to start the search.</param>
        /// <returns>Returns the index of the first occurrence of a column.</returns>
        public int IndexOf(string columnName, int startIndex)
        {
            return GetIndexOfColumn(columnName, false, startIndex, false);
		}

		/// <summary>
        /// Returns the index of the first occurrence of a column that matches the specified name.
        /// </summary>
        /// <param name="columnName">A column name to locate in the collection.</param>
        /// <param name="throwIfNotFound">Boolean flag indicating that an ArgumentOutOfRangeException 
        ///   should be thrown if the column doesn't exist.</param>
        /// <returns>Returns the index of the first occurrence of a column.</returns>
		public int IndexOf(string columnName, bool throwIfNotFound)
		{
            return GetIndexOfColumn(columnName, throwIfNotFound, 0, false);

		}

        /// <summary>
        /// Returns the index of the first occurrence of a column that matches the specified name.
        /// </summary>
        /// <param name="columnName">A column name to locate in the collection.</param>
        /// <param name="throwIfNotFound">Boolean flag indicating that an ArgumentOutOfRangeException 
        ///   should be thrown if the column doesn't exist.</param>
        /// <param name="startIndex">The column index at which to start the search.</param>
        /// <returns>Returns the index of the first occurrence of a column.</returns>
		public int IndexOf(string columnName, bool throwIfNotFound, int startIndex)
        {
            return GetIndexOfColumn(columnName, throwIfNotFound, startIndex, false);
		}

		/// <summary>
		/// Gets or sets the number of columns in the grid.
		/// </summary>
		[C1Description("RCC.Count", "Gets or sets the number of columns in the grid.")]
		[C1Category("Layout")]
		[DefaultValue(10)]
		public override int Count
		{
			get { return List.Count; }
			set { SetCount(value); }
		}

		/// <summary>
		/// Gets or sets the number of fixed (non-scrolling) columns in the grid.
		/// </summary>
		public override int Fixed
		{
			get	{ return _fixed; }
			set
			{
				if (this._grid.IsDataBound())
				{
					// Bound grids add or drop fixed columns one at a time, leaving the bound
					// columns alone.
					while (value > _fixed)
					{
						_fixed++;
						Insert(_fixed - 1);
					}
					while (value < _fixed)
					{
						_fixed--;
						Remove(_fixed);
					}
				}
				else
				{
					base.Fixed = value;
				}
			}
		}

		#region overrides and new implementations
		/// <summary>
		/// Adds a new column to the end of the collection.
		/// </summary>
		/// <returns>A new <see cref="Column"/> object.</returns>
		public Column Add()
		{
			return Insert(List.Count);
		}

		/// <summary>
		/// Adds a number of new columns to the end of the collection.
		/// </summary>
		/// <param name="count">Number of new columns.</param>
		public void Add(int count)
		{
			InsertRange(List.Count, count);
		}

		/// <summary>
		/// Inserts a new column at a specified position.
		/// </summary>
		/// <param name="index">The position of the new column in the collection.</param>
		/// <returns>A new <see cref="Column"/> object.</returns>
		public Column Insert(int index)
		{
			// The new column is built with the current count as its second argument, not with the
			// insert position.
			Column column = new Column(this, this.Count);
			return Insert(index, column);
		}

        internal Column Insert(int index, Column column)
		{
			List.Insert(index, column);
			column.RightToLeft = this.RightToLeft;
			ApplyThemeToColumn(column);

			SetDirty();
			NotifyViews(GridChangedTypeEnum.ColAdded, -1, index);
			return column;
		}

		/// <summary>
		/// Inserts a number of columns at a specified index in the sequence.
		/// </summary>
		/// <param name="index">Index of the first inserted column in the collection.</param>
		/// <param name="count">Number of inserted columns.</param>
		public void InsertRange(int index, int count)
		{
			for (int i = 0; i < count; i++)
			{
				Column column = new Column(this, this.Count);
				List.Insert(index, column);

				column.RightToLeft = this.RightToLeft;
				ApplyThemeToColumn(column);
            }

            SetDirty();
			NotifyViews(GridChangedTypeEnum.ColAdded, -1, index, -1, index + count - 1);
		}

		/// <summary>
		/// Removes a column from the collection.
		/// </summary>
		public Column Remove(int index)
		{
			Column c = this[index];

			// Removing a fixed column of a bound grid goes through Fixed, which drops the last
			// fixed column rather than the one at index.
			if (this._grid.IsDataBound() && index < this._fixed && this._fixed > 0)
			{
				int f = this.Fixed;
				this.Fixed = f - 1;
			}
			else
			{
				RemoveAt(index);
                SetDirty();
				NotifyViews(GridChangedTypeEnum.ColRemoved, -1, index);
			}

			return c;
		}

		/// <summary>
		/// Removes the specified column from the collection.
		/// </summary>
		public Column Remove(Column column)
		{
			return Remove(column.Index);
		}

		/// <summary>
		/// Removes a column by its name from the specified collection.
		/// </summary>
		/// <param name="columnName">The name of the column being removed from the collection.</param>
		public Column Remove(string columnName)
		{
			return Remove(IndexOf(columnName));
		}

		/// <summary>
		/// Removes a range of columns starting at the specified index of the collection.
		/// </summary>
		/// <param name="index">The index of the first set of the elements to remove.</param>
		/// <param name="count">The number of Columns to remove starting at the specified index.</param>
		public void RemoveRange(int index, int count)
		{
            if (index < 0 || count < 0 || index + count > Count)
            {
                throw new IndexOutOfRangeException();
            }

            for (int i = 0; i < count; i++)
            {
                RemoveAt(index);
            }

            SetDirty();
			NotifyViews(GridChangedTypeEnum.ColRemoved, index, -1);
		}

		/// <summary>
		/// Moves a column to a different position in the collection.
		/// </summary>
		/// <param name="indexOld">The old position of the column.</param>
		/// <param name="indexNew">The new position of the column.</param>
		public override void Move(int indexOld, int indexNew)
		{
			base.Move(indexOld, indexNew);

			NotifyViews(GridChangedTypeEnum.ColMoved, -1, indexOld, -1, indexNew);
		}

		/// <summary>
		/// Moves a series of columns to a different position in the collection.
		/// </summary>
		/// <param name="index">The old index of the first column moved.</param>
		/// <param name="count">The number of columns moved.</param>
		/// <param name="indexNew">The new position where the columns are moved.</param>
		public override void MoveRange(int index, int count, int indexNew)
		{
			base.MoveRange(index, count, indexNew);

			NotifyViews(GridChangedTypeEnum.ColMoved, -1, index, -1, indexNew);
		}

		/// <summary>
		/// Gets a <see cref="ColumnCollection"/> object with all the selected columns.
		/// </summary>
		[Browsable(false)]
		public ColumnCollection Selected
		{
			get
			{
				ArrayList al = new ArrayList();
				foreach (Column c in List)
				{
					if (c.Selected)
					{
						al.Add(c);
					}
				}
				return new ColumnCollection(_grid, 0, 0, this.DefaultSize) { List = al };
			}
        }
        #endregion
        #region update
        /// <exclude/>
        protected internal override void Update()
        {
            if (_dirty)
            {
                // Star widths share the client width left over after fixed-width visible columns.
                // For example, width 500 left, "*" and "3*": 125 and 375 pixels.
                Dictionary<Column, double> dict = new Dictionary<Column, double>();
                // handle proportional columns ("5*" syntax)
                double prop = 0;
                int width = 0;
                foreach (Column col in this)
                {
                    if (col.Visible)
                    {
                        string s = col.StarWidth;
                        if (s != null)
                        {
                            double d = 1.0d;
                            if (s != "*")
                            {
                                // On parse failure TryParse sets d to 0, so that column gets no
                                // share of the space.
                                Double.TryParse(s.TrimEnd('*'), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                            }
                            prop += d;
                            dict[col] = d;
                        }
                        else
                        {
                            width += col.WidthDisplay;
                        }
                    }
                }

				_hasStarWidths = prop > 0;
                if (_hasStarWidths)
                {
					int rest = this._grid.View.ClientSize.Width - width;
					// Never negative: if fixed columns already exceed the client width, star
					// columns get 0 before the MinWidth clamp.
					double wi = Math.Max(0, (double)rest / prop);
                    foreach (Column col in dict.Keys)
                    {
						col._size = (int)Math.Floor(dict[col] * wi);
                        if (col.MinWidth > -1 && col._size < col.MinWidth)
                        {
							col._size = col.MinWidth;
						}
						if (col.MaxWidth > -1 && col._size > col.MaxWidth) {
							col._size = col.MaxWidth;
						}

                        rest -= col._size;
                    }

                    // Pixels lost to flooring go one at a time to star columns with no MaxWidth;
                    // the loop ends when none are left or no column can take one.
                    if (rest > 0)
                    {
                        bool modified = false;
                        while (rest > 0 && !modified)
                        {
                            modified = true;
                            foreach (Column col in dict.Keys)
                            {
                                if (col.MaxWidth < 0 && rest > 0)
                                {
                                    modified = false;
                                    col._size++;
                                    rest--;
                                }
                            }
                        }
                    }
                }
                base.Update();
            }
        }
        #endregion

        #region implementation
        internal void RemoveAt(int index)
		{
			Column c = this[index];

			int dataIndex = c._dataIndex;

			if (c.IsExpressionColumn)
			{
				this._grid.ExpressionHelper.Remove(c.Name);
			}

			// Cell data of each row is stored by data index, so that slot is cut from every row
			// and higher data indices shift down by one.
			if (dataIndex > -1)
			{
				if (this._grid != null)
				{
					foreach (Row row in this._grid._rows)
					{
						ArrayList cellData = row._cellData;
						if (cellData != null && cellData.Count > dataIndex)
						{
							cellData.RemoveAt(dataIndex);
						}

                        cellData = row._cellInfo;
                        if (cellData != null && cellData.Count > dataIndex)
                        {
                            cellData.RemoveAt(dataIndex);
                        }
					}
				}

				if (index < this.Count - 1 || dataIndex != index)
				{
					// update all indices starting from one greater than current dataIndex
					foreach (Column c2 in this.List)
					{
						if (c2._dataIndex > dataIndex)
						{
							c2._dataIndex--;
						}
					}
				}
			}
			this.List.RemoveAt(index);
            c._coll = null;
        }

		/// <summary>
        /// Sets the number of columns in the grid.
        /// </summary>
        /// <param name="value">The new size of the collection.</param>
		internal void SetCount(int value)
		{
            SetCount(value, true);
		}

        internal void SetCount(int value, bool notify)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(RuntimeStrings.Errors.ColsCountMustBePositive);
            }

            int count = this.List.Count;

            if (value > count)
            {
                for (int i = count; i < value; i++)
                {
                    Column column = new Column(this, i);
                    this.List.Add(column);
                    column.RightToLeft = this.RightToLeft;
                    ApplyThemeToColumn(column);
                }

                SetDirty();
                if (notify)
                {
                    NotifyViews(GridChangedTypeEnum.ColAdded);
                }
            }

            if (value < count)
            {
                while (value < count)
                {
                    // Columns are removed from the end one by one so each removal also updates
                    // cell data.
                    this.RemoveAt(count - 1);
                    --count;
                }

                SetDirty();

                if (notify)
                {
                    NotifyViews(GridChangedTypeEnum.ColRemoved);
                }
            }
        }

		internal int GetIndexOfColumn(string columnName, bool throwIfNotFound, int startIndex, bool partial)
		{
			// A negative or too-large startIndex just finds nothing. Names match without case
			// sensitivity; partial mode matches by prefix.
			for (int i = startIndex; 0 <= i && i < this.Count; i++)
			{
				if (!partial)
				{
					if (string.Compare(columnName, this[i].Name, true, CultureInfo.InvariantCulture) == 0)
					{
						return i;
					}
				}
				else
				{
					if (this[i].Name.StartsWith(columnName, true, CultureInfo.InvariantCulture))
					{
						return i;
					}
				}
            }

            if (throwIfNotFound)
            {
                throw new ArgumentOutOfRangeException(String.Format(RuntimeStrings.Errors.CannotFindColFmt, columnName));
            }

            return -1;
        }
		#endregion
		#region CombCodes
		/// <exclude/>
		internal RightToLeft RightToLeft
        {
            get { return _rightToLeft; }
            set
            {
                if (_rightToLeft != value)
                {
                    _rightToLeft = value;
                    OnRightToLeftChanged();
                }
            }
        }

        /// <exclude/>
        internal virtual void OnRightToLeftChanged()
        {
            foreach (object c in this.List)
            {
                if (c is Column)
                {
                    ((Column)c).RightToLeft = RightToLeft;
                }
            }
        }

        #endregion

        #region Theme Support
        internal void ThemeChanged(object newTheme)
		{
			foreach (object c in this.List)
			{
				if (c is Column)
				{
					((Column)c).ThemeChanged(newTheme);
				}
			}
		}
		#endregion

		#region NotifyViews
		internal override void NotifyViews(GridChangedTypeEnum action, int row, int col)
		{
			base.NotifyViews(action, row, col);
            _grid.RowConverter.UpdateColumns(this);
		}
		#endregion

		#region Serialization
		private void ApplyThemeToColumn(Column column)
		{
			C1FlexGrid gridControl = _grid.View as C1FlexGrid;
            if (gridControl != null)
			{
				// Pass the attached theme's styles.
				column.ThemeChanged(gridControl.Theme);
			}
		}

		/// <summary>
		/// Returns this collection as a string.
		/// Format: count,fixed,frozen,minSize,maxSize,defaultSize,Columns:colsInfo
		/// colsInfo: {index{columnInfo}}+
		/// </summary>
		/// <param name="includeDefault"></param>
		/// <returns></returns>
		public string BuildString(bool includeDefault)
		{
			bool showHidden = this._grid._showHiddenColumns;
			// Hidden-column display is turned off while the string is built and restored
			// afterwards, so saved widths do not depend on it.
			this._grid._showHiddenColumns = false;
            string s = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},Columns:{6}",
				this.Count,
                this.Fixed, 
                this.Frozen,
				this.MinSize,
				this.MaxSize,
				this.DefaultSize,
				this.BuildColumnInfoString(includeDefault));
			this._grid._showHiddenColumns = showHidden;
            return s;
        }

		private string BuildColumnInfoString(bool includeDefault)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < this.Count; i++)
			{
				string str = this[i].BuildString(includeDefault);
				if (str != null && str.Length != 0)
				{
					// Each entry reads index{info} followed by a tab; columns with nothing to save
					// are left out.
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{{{1}}}\t", i, str);
				}
			}
			return sb.ToString();
		}
		/// <summary>
		/// Sets the collection properties. NOTE: Does not set all "structure" properties - i.e. column names.
		/// </summary>
		/// <param name="grid"></param>
		/// <param name="str"></param>
		/// <returns></returns>
		public bool ParseString(C1FlexGridBase grid, string str)
		{
			// Any parse error yields false; properties set before the error keep their new values.
			try
			{
				return this.ParseStringInternal(grid, str);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private bool ParseStringInternal(C1FlexGridBase view, string str)
		{
			_parsing = true;
			string[] components = str.Split(',');
            // Count is applied before Fixed and Frozen, which need rows or columns to exist.
            this.Count = int.Parse(components[0], CultureInfo.InvariantCulture);
            this.Fixed = int.Parse(components[1], CultureInfo.InvariantCulture);
            this.Frozen = int.Parse(components[2], CultureInfo.InvariantCulture);
            this.MinSize = int.Parse(components[3], CultureInfo.InvariantCulture);
            this.MaxSize = int.Parse(components[4], CultureInfo.InvariantCulture);
            this.DefaultSize = int.Parse(components[5], CultureInfo.InvariantCulture);

            str = str.Substring(str.IndexOf(':') + 1);
            while (true)
            {
                int startBracket = C1.Win.FlexGrid.Util.Types.IndexOfUnquoted(str, "{");
                int endBracket = C1.Win.FlexGrid.Util.Types.IndexOfUnquoted(str, "}");
                if (startBracket < 0 || endBracket < 0)
                {
                    break;
                }

                int index = int.Parse(str.Substring(0, startBracket).Trim(), CultureInfo.InvariantCulture);
                // Entries for indices outside the new count are skipped rather than rejected.
                if (index >= 0 && index < this.Count)
                {
                    string info = str.Substring(startBracket + 1, endBracket - startBracket - 1).Trim();
                    this[index].ParseString(view, info);
                }

                str = str.Substring(endBracket + 1);
            }

            _parsing = false;
            SetDirty();
            return true;
        }

        #endregion
    }
}

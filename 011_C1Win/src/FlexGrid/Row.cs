using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A row of the grid: its height and position, its data (kept here when the grid is unbound),
	/// its per-cell styles and check boxes, and its place in the outline tree.
	/// </summary>
	public class Row : RowCol
	{
		internal ArrayList _cellData;
		internal ArrayList _cellInfo;
		internal short _nodeLevel;

		internal Row(RowCollection rows) : base(rows)
		{
		}

		/// <summary>
		/// Gets or sets the height of the row (-1 uses the default height).
		/// </summary>
		[DefaultValue(-1)]
		public int Height
		{
			get { return _size; }
			set { SetSize(value); }
		}

		/// <summary>
		/// Gets or sets the height shown on the screen.
		/// </summary>
		[Browsable(false)]
		public int HeightDisplay
		{
			get { return SizeDisplay; }
			set { SetSize(value); }
		}

		/// <summary>
		/// Gets the top of the row, in pixels from the top of the first row.
		/// </summary>
		[Browsable(false)]
		public int Top
		{
			get
			{
				if (_coll != null) _coll.Update();
				return _offset;
			}
		}

		/// <summary>
		/// Gets the bottom of the row.
		/// </summary>
		[Browsable(false)]
		public int Bottom
		{
			get { return Top + HeightDisplay; }
		}

		internal override int SizeDisplay
		{
			get { return IsCollapsed ? 0 : base.SizeDisplay; }
		}

		/// <summary>
		/// Gets whether the row heads a group of the outline tree.
		/// </summary>
		[Browsable(false)]
		public bool IsNode
		{
			get { return (_flags & RowColFlags.Node) != 0; }
			set
			{
				SetFlags(RowColFlags.Node, value);
				if (_coll != null)
				{
					_coll.SetDirty();
					_coll.NotifyViews(GridChangedTypeEnum.LayoutChanged);
				}
			}
		}

		/// <summary>
		/// Gets whether the row is a footer row.
		/// </summary>
		[Browsable(false)]
		public bool IsFooter
		{
			get { return (_flags & RowColFlags.Footer) != 0; }
		}

		/// <summary>
		/// Gets whether the row is the new-row template.
		/// </summary>
		[Browsable(false)]
		public bool IsNew
		{
			get { return (_flags & RowColFlags.New) != 0; }
		}

		/// <summary>
		/// Gets whether a collapsed node above the row hides it.
		/// </summary>
		[Browsable(false)]
		public bool IsCollapsed
		{
			get { return (_flags & RowColFlags.IsCollapsed) != 0; }
		}

		internal bool InvisibleByFilter { get; set; }
		internal bool InvisibleBySearch { get; set; }

		/// <summary>
		/// Gets the node of the row: the row itself when it is a node, otherwise a leaf whose parent is
		/// the node above it.
		/// </summary>
		[Browsable(false)]
		public Node Node
		{
			get { return new Node(this); }
		}

		/// <summary>
		/// Gets the index of the row's item in the data source (-1 for rows without one).
		/// </summary>
		[Browsable(false)]
		public int DataIndex
		{
			get
			{
				if (_coll != null) _coll.Update();
				return _dataIndex;
			}
		}

		/// <summary>
		/// Gets the data item of a bound row, or null.
		/// </summary>
		[Browsable(false)]
		public object DataSource
		{
			get
			{
				GridModel grid = Grid;
				int di = DataIndex;
				return grid != null && di > -1 && grid.IsDataBound() ? grid._dataSource.GetDataObject(di) : null;
			}
		}

		/// <summary>
		/// Gets or sets the value of a cell of the row.
		/// </summary>
		public object this[int col]
		{
			get { return Grid.GetData(Index, col); }
			set { Grid.SetData(Index, col, value, true); }
		}

		/// <summary>
		/// Gets or sets the value of a cell of the row by column name.
		/// </summary>
		public object this[string colName]
		{
			get { return this[Grid._cols.IndexOf(colName, true)]; }
			set { this[Grid._cols.IndexOf(colName, true)] = value; }
		}

		/// <summary>
		/// Clears the row's data, styles and user data, as the flags say.
		/// </summary>
		public override void Clear(ClearFlags flags)
		{
			base.Clear(flags);
			if ((flags & ClearFlags.Content) != 0)
				_cellData = null;
			if ((flags & ClearFlags.Style) != 0)
				_cellInfo = null;
		}
	}
}

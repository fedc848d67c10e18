using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using C1.Win.FlexGrid.Util.Styles;
using Style = C1.Win.FlexGrid.Util.Styles.Style;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The base of <see cref="Row"/> and <see cref="Column"/>: size, visibility, flags, selection and the
	/// style (with the data type, format and editor settings) of one row or column.
	/// </summary>
	public abstract class RowCol
	{
		internal RowColCollection _coll;
		internal int _index = -1;
		internal int _offset;
		internal int _size = -1;
		internal RowColFlags _flags;
		internal int _dataIndex = -1;
		internal Style _style;
		internal Style _styleFixed;
		internal bool _selected;
		private object _userData;
		private bool _allowEditing = true;
		private bool _allowMerging;

		internal RowCol(RowColCollection coll)
		{
			_coll = coll;
		}

		internal GridModel Grid
		{
			get { return _coll != null ? _coll._grid : null; }
		}

		/// <summary>
		/// Gets the index of the row or column in its collection (-1 when it was removed).
		/// </summary>
		[Browsable(false)]
		public int Index
		{
			get
			{
				if (_coll == null) return -1;
				_coll.Update();
				if (_index < 0 || _index >= _coll.List.Count || _coll.List[_index] != this)
					_index = _coll.List.IndexOf(this);
				return _index;
			}
		}

		/// <summary>
		/// Gets the index without refreshing the collection first.
		/// </summary>
		internal int SafeIndex
		{
			get { return _coll != null ? _coll.List.IndexOf(this) : -1; }
		}

		/// <summary>
		/// Gets or sets whether the row or column is shown.
		/// </summary>
		[DefaultValue(true)]
		public virtual bool Visible
		{
			get { return (_flags & RowColFlags.Invisible) == 0; }
			set
			{
				if (Visible != value)
				{
					SetFlags(RowColFlags.Invisible, !value);
					if (_coll != null)
					{
						_coll.SetDirty();
						_coll.NotifyViews(GridChangedTypeEnum.LayoutChanged);
					}
				}
			}
		}

		/// <summary>
		/// Gets whether the row or column is visible and takes room.
		/// </summary>
		[Browsable(false)]
		public bool IsVisible
		{
			get { return SizeDisplay > 0; }
		}

		/// <summary>
		/// Gets the size shown on the screen: 0 when hidden, the collection's default when not set.
		/// </summary>
		internal virtual int SizeDisplay
		{
			get
			{
				if (!Visible) return 0;
				return _size >= 0 ? _size : (_coll != null ? _coll.DefaultSizeDisplay : 0);
			}
		}

		/// <summary>
		/// Gets the offset of the row or column from the first one.
		/// </summary>
		internal int Beg
		{
			get
			{
				if (_coll != null) _coll.Update();
				return _offset;
			}
		}

		/// <summary>
		/// Gets the offset of the end of the row or column.
		/// </summary>
		internal int End
		{
			get { return Beg + SizeDisplay; }
		}

		internal void SetSize(int value)
		{
			if (_size != value)
			{
				_size = value;
				if (_coll != null)
				{
					_coll.SetDirty();
					_coll.NotifyViews(GridChangedTypeEnum.LayoutChanged);
				}
			}
		}

		internal void SetFlags(RowColFlags flags, bool set)
		{
			if (set) _flags |= flags;
			else _flags &= ~flags;
		}

		/// <summary>
		/// Gets or sets whether the row or column is selected.
		/// </summary>
		[Browsable(false)]
		public bool Selected
		{
			get { return _selected; }
			set
			{
				if (_selected != value)
				{
					_selected = value;
					if (_coll != null)
					{
						_coll._selChanged = true;
						_coll.NotifyViews(GridChangedTypeEnum.RepaintGrid);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the user may edit the cells.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowEditing
		{
			get { return _allowEditing; }
			set { _allowEditing = value; }
		}

		/// <summary>
		/// Gets or sets whether cells with equal contents merge (see the grid's AllowMerging).
		/// </summary>
		[DefaultValue(false)]
		public bool AllowMerging
		{
			get { return _allowMerging; }
			set
			{
				_allowMerging = value;
				if (_coll != null) _coll.NotifyViews(GridChangedTypeEnum.RepaintGrid);
			}
		}

		/// <summary>
		/// Gets or sets data the application keeps with the row or column.
		/// </summary>
		[Browsable(false)]
		public object UserData
		{
			get { return _userData; }
			set { _userData = value; }
		}

		/// <summary>
		/// Gets or sets the custom style of the scrollable cells; null uses the grid's styles.
		/// </summary>
		[Browsable(false)]
		public CellStyle Style
		{
			get { return _style != null ? new CellStyle(_style) : null; }
			set
			{
				_style = value != null ? value._style : null;
				if (_coll != null) _coll.NotifyViews(GridChangedTypeEnum.StyleApplied);
			}
		}

		/// <summary>
		/// Gets the custom style of the cells, creating it when needed.
		/// </summary>
		[Browsable(false)]
		public CellStyle StyleNew
		{
			get { return new CellStyle(GetStyle(false)); }
		}

		/// <summary>
		/// Gets the custom style of the fixed cells, creating it when needed.
		/// </summary>
		[Browsable(false)]
		public CellStyle StyleFixedNew
		{
			get { return new CellStyle(GetStyle(true)); }
		}

		/// <summary>
		/// Gets the own style (of the scrollable or the fixed cells), creating it unnamed when needed.
		/// </summary>
		internal Style GetStyle(bool fixedCells)
		{
			Style s = fixedCells ? _styleFixed : _style;
			if (s == null)
			{
				StyleContext ctx = Grid._styles._styleCtx;
				s = ctx.AddStyle(null, ctx.GetStyle(fixedCells ? "Fixed" : "Normal"));
				if (fixedCells) _styleFixed = s;
				else _style = s;
			}
			return s;
		}

		internal object GetAttribute(string name)
		{
			return _style != null && _style.HasAttribute(name) ? _style.GetAttribute(name) : null;
		}

		internal void SetAttribute(string name, object value)
		{
			GetStyle(false).SetAttribute(name, value);
		}

		/// <summary>
		/// Gets or sets the data type of the cells.
		/// </summary>
		[DefaultValue(null)]
		public virtual Type DataType
		{
			get { return GetAttribute("DataType") as Type; }
			set
			{
				SetAttribute("DataType", value);
				if (_coll != null) _coll.NotifyViews(GridChangedTypeEnum.GridChanged);
			}
		}

		/// <summary>
		/// Gets or sets the format of the cells' values (as in <see cref="string.Format(string, object)"/>).
		/// </summary>
		[DefaultValue(null)]
		public string Format
		{
			get { return GetAttribute("Format") as string; }
			set { SetAttribute("Format", value); }
		}

		/// <summary>
		/// Gets or sets the choices of the cells' drop-down editor, separated by '|'.
		/// </summary>
		[DefaultValue(null)]
		public string ComboList
		{
			get { return GetAttribute("ComboList") as string; }
			set { SetAttribute("ComboList", value); }
		}

		/// <summary>
		/// Gets or sets the edit mask of the cells' editor.
		/// </summary>
		[DefaultValue(null)]
		public string EditMask
		{
			get { return GetAttribute("EditMask") as string; }
			set { SetAttribute("EditMask", value); }
		}

		/// <summary>
		/// Gets or sets the map from cell values to the values shown.
		/// </summary>
		[Browsable(false)]
		public IDictionary DataMap
		{
			get { return GetAttribute("DataMap") as IDictionary; }
			set { SetAttribute("DataMap", value); }
		}

		/// <summary>
		/// Gets or sets the map from cell values to the images shown.
		/// </summary>
		[Browsable(false)]
		public IDictionary ImageMap
		{
			get { return GetAttribute("ImageMap") as IDictionary; }
			set { SetAttribute("ImageMap", value); }
		}

		/// <summary>
		/// Gets or sets the alignment of the cells' text.
		/// </summary>
		public TextAlignEnum TextAlign
		{
			get { return new CellStyle(_style ?? Grid._styles._styleCtx.GetStyle("Normal")).TextAlign; }
			set { StyleNew.TextAlign = value; }
		}

		/// <summary>
		/// Clears the data, style and user data of the row or column, as the flags say.
		/// </summary>
		public virtual void Clear(ClearFlags flags)
		{
			if ((flags & ClearFlags.Style) != 0)
			{
				_style = null;
				_styleFixed = null;
			}
			if ((flags & ClearFlags.UserData) != 0)
				_userData = null;
		}
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A column of the grid: its width and position, its name (the field it shows when bound), caption,
	/// sorting, filter, aggregate, expression and validation settings.
	/// </summary>
	public class Column : RowCol
	{
		private string _name;
		private SortFlags _sort;
		private AggregateEnum _aggregate;
		private AllowFiltering _allowFiltering;
		private IC1ColumnFilter _filter;
		private bool _allowSorting = true;
		private bool _allowNull = true;
		private bool _allowExpressionEditing = true;
		private string _expression;
		private string _groupExpression;
		private string _starWidth;
		private int _minWidth = -1;
		private int _maxWidth = -1;
		private RightToLeft _rightToLeft;
		private ShowButtonsEnum _showButtons = ShowButtonsEnum.Inherit;
		private Sparkline _sparkline;
		private ValidationRuleCollection _editorValidation;

		/// <summary>Initializes a column that belongs to no collection yet.</summary>
		public Column() : this(null, -1)
		{
		}

		internal Column(ColumnCollection cols, int dataIndex) : base(cols)
		{
			_dataIndex = dataIndex;
		}

		private ColumnCollection Cols
		{
			get { return (ColumnCollection)_coll; }
		}

		/// <summary>
		/// Gets or sets the width of the column (-1 uses the default width).
		/// </summary>
		[DefaultValue(-1)]
		public int Width
		{
			get { return _size; }
			set
			{
				_starWidth = null;
				SetSize(value);
			}
		}

		/// <summary>
		/// Gets or sets the width shown on the screen.
		/// </summary>
		[Browsable(false)]
		public int WidthDisplay
		{
			get { return SizeDisplay; }
			set { Width = value; }
		}

		internal override int SizeDisplay
		{
			get
			{
				if (!Visible && Grid != null && Grid.ShowHiddenColumns)
					return _size >= 0 ? _size : _coll.DefaultSizeDisplay;
				return base.SizeDisplay;
			}
		}

		/// <summary>
		/// Gets or sets a width relative to the other star columns ("*", "2*"), which share the room left.
		/// </summary>
		[DefaultValue(null)]
		public string StarWidth
		{
			get { return _starWidth; }
			set
			{
				_starWidth = string.IsNullOrEmpty(value) ? null : value;
				if (_coll != null)
				{
					_coll.SetDirty();
					_coll.NotifyViews(GridChangedTypeEnum.LayoutChanged);
				}
			}
		}

		/// <summary>Gets or sets the smallest width of a star column (-1 for none).</summary>
		[DefaultValue(-1)]
		public int MinWidth
		{
			get { return _minWidth; }
			set { _minWidth = value; }
		}

		/// <summary>Gets or sets the largest width of a star column (-1 for none).</summary>
		[DefaultValue(-1)]
		public int MaxWidth
		{
			get { return _maxWidth; }
			set { _maxWidth = value; }
		}

		/// <summary>
		/// Gets the left of the column, in pixels from the left of the first column.
		/// </summary>
		[Browsable(false)]
		public int Left
		{
			get
			{
				if (_coll != null) _coll.Update();
				return _offset;
			}
		}

		/// <summary>
		/// Gets the right of the column.
		/// </summary>
		[Browsable(false)]
		public int Right
		{
			get { return Left + WidthDisplay; }
		}

		/// <summary>
		/// Gets or sets the name of the column: the field it shows when the grid is bound.
		/// </summary>
		[DefaultValue(null)]
		public string Name
		{
			get { return _name; }
			set
			{
				string old = _name;
				_name = value;
				GridModel grid = Grid;
				if (grid != null && old != value && IsExpressionColumn)
				{
					if (old != null) grid.ExpressionHelper.Remove(old);
					grid.ExpressionHelper.UpdateExpression(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the caption of the column: the text of its cell in the first fixed row.
		/// </summary>
		public string Caption
		{
			get
			{
				GridModel grid = Grid;
				if (grid == null || grid._rows == null || grid._rows.Fixed == 0)
					return _name;
				object o = grid.GetData(0, Index);
				return o != null ? o.ToString() : _name;
			}
			set
			{
				GridModel grid = Grid;
				if (grid != null && grid._rows.Fixed > 0)
					grid.SetData(0, Index, value);
			}
		}

		/// <summary>
		/// Gets or sets the data type of the column's cells (and of its fixed cells' editors).
		/// </summary>
		public override Type DataType
		{
			get { return base.DataType; }
			set
			{
				base.DataType = value;
				GetStyle(true).SetAttribute("DataType", null);
			}
		}

		internal bool IsValueType()
		{
			Type t = DataType;
			return t != null && t.IsValueType;
		}

		/// <summary>
		/// Gets or sets the value of the column's cell in a row.
		/// </summary>
		public object this[int row]
		{
			get { return Grid.GetData(row, Index); }
			set { Grid.SetData(row, Index, value, true); }
		}

		/// <summary>
		/// Gets or sets whether the column's values may be empty.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowNull
		{
			get { return _allowNull; }
			set { _allowNull = value; }
		}

		/// <summary>
		/// Gets or sets whether the user may sort by the column.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowSorting
		{
			get { return _allowSorting; }
			set { _allowSorting = value; }
		}

		/// <summary>
		/// Gets or sets the sort order shown by the column's glyph.
		/// </summary>
		[DefaultValue(SortFlags.None)]
		public SortFlags Sort
		{
			get { return _sort; }
			set
			{
				_sort = value;
				if (_coll != null) _coll.NotifyViews(GridChangedTypeEnum.RepaintGrid);
			}
		}

		/// <summary>
		/// Gets or sets the aggregate the column's subtotals and footers show.
		/// </summary>
		[DefaultValue(AggregateEnum.None)]
		public AggregateEnum Aggregate
		{
			get { return _aggregate; }
			set { _aggregate = value; }
		}

		/// <summary>
		/// Gets or sets the expression whose value the group rows show for the column.
		/// </summary>
		[DefaultValue(null)]
		public string GroupExpression
		{
			get { return _groupExpression; }
			set
			{
				_groupExpression = value;
				if (_coll != null) _coll.NotifyViews(GridChangedTypeEnum.GroupExpressionChanged);
			}
		}

		/// <summary>
		/// Gets or sets the expression that computes the column's values.
		/// </summary>
		[DefaultValue(null)]
		public string Expression
		{
			get { return _expression; }
			set
			{
				if (_expression == value)
					return;
				bool removed = !string.IsNullOrEmpty(_expression) && string.IsNullOrEmpty(value);
				_expression = value;
				GridModel grid = Grid;
				if (grid == null)
					return;
				if (removed && !string.IsNullOrEmpty(_name))
					grid.ExpressionHelper.Remove(_name);
				// the view attaches the expression editors, then registers the column's expression
				if (!string.IsNullOrEmpty(value))
					grid.NotifyViews(GridChangedTypeEnum.ExpressionsAllowed);
				grid.NotifyViews(GridChangedTypeEnum.ExpressionChanged, -1, Index);
			}
		}

		/// <summary>
		/// Gets whether the column computes its values from an expression.
		/// </summary>
		[Browsable(false)]
		public bool IsExpressionColumn
		{
			get { return !string.IsNullOrEmpty(_expression); }
		}

		/// <summary>
		/// Gets or sets whether the user may edit the column's expression.
		/// </summary>
		[DefaultValue(true)]
		public bool AllowExpressionEditing
		{
			get { return _allowExpressionEditing; }
			set { _allowExpressionEditing = value; }
		}

		/// <summary>
		/// Gets or sets which filter the column gets.
		/// </summary>
		[DefaultValue(AllowFiltering.Default)]
		public AllowFiltering AllowFiltering
		{
			get { return _allowFiltering; }
			set
			{
				if (_allowFiltering != value)
				{
					_allowFiltering = value;
					_filter = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the filter of the column; by default one of the kind <see cref="AllowFiltering"/> names.
		/// </summary>
		[Browsable(false)]
		public IC1ColumnFilter Filter
		{
			get
			{
				if (_filter == null)
				{
					switch (_allowFiltering)
					{
						case AllowFiltering.Default: _filter = new ColumnFilter(); break;
						case AllowFiltering.ByValue: _filter = new ValueFilter(); break;
						case AllowFiltering.ByCondition: _filter = new ConditionFilter(); break;
					}
				}
				return _filter;
			}
			set { _filter = value; }
		}

		/// <summary>
		/// Gets the filter of the column when it is active, or null.
		/// </summary>
		[Browsable(false)]
		public IC1ColumnFilter ActiveFilter
		{
			get { return _filter != null && _filter.IsActive ? _filter : null; }
		}

		/// <summary>
		/// Gets the rules the column's editor values must keep.
		/// </summary>
		[Browsable(false)]
		public ValidationRuleCollection EditorValidation
		{
			get
			{
				if (_editorValidation == null)
					_editorValidation = new ValidationRuleCollection(this);
				return _editorValidation;
			}
		}

		/// <summary>
		/// Gets or sets when the cells show their editor's button.
		/// </summary>
		[DefaultValue(ShowButtonsEnum.Inherit)]
		public ShowButtonsEnum ShowButtons
		{
			get { return _showButtons; }
			set { _showButtons = value; }
		}

		internal ShowButtonsEnum GetShowButtons()
		{
			C1FlexGridBase view = Grid != null ? Grid.View : null;
			return _showButtons == ShowButtonsEnum.Inherit && view != null ? view.ShowButtons : _showButtons;
		}

		/// <summary>
		/// Gets or sets the right-to-left layout of the column's cells.
		/// </summary>
		[Browsable(false)]
		public RightToLeft RightToLeft
		{
			get { return _rightToLeft; }
			set { _rightToLeft = value; }
		}

		/// <summary>
		/// Gets or sets whether the cells show their lists of numbers as sparklines.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowSparkline { get; set; }

		/// <summary>
		/// Gets the sparkline the cells are drawn with.
		/// </summary>
		[Browsable(false)]
		public Sparkline Sparkline
		{
			get
			{
				if (_sparkline == null)
					_sparkline = new Sparkline();
				return _sparkline;
			}
		}

		internal void ThemeChanged(object newTheme)
		{
			if (_sparkline != null)
				_sparkline.ThemeChanged(newTheme);
		}

		/// <summary>
		/// Clears the column's data (as the flags say) in every row.
		/// </summary>
		public override void Clear(ClearFlags flags)
		{
			base.Clear(flags);
			GridModel grid = Grid;
			if (grid != null && (flags & (ClearFlags.Content | ClearFlags.Style | ClearFlags.UserData)) != 0)
				grid.Clear(flags, new CellRange(grid, grid._rows.Fixed, Index, grid._rows.Count - 1, Index));
			if ((flags & ClearFlags.Filter) != 0)
				_filter = null;
		}

		/// <summary>
		/// Writes the column's settings as "Name:value;..." (only those that differ from the defaults).
		/// </summary>
		internal string BuildString(bool includeDefault)
		{
			var sb = new StringBuilder();
			if (_name != null) sb.AppendFormat("Name:\"{0}\";", _name);
			if (_size >= 0 || includeDefault) sb.AppendFormat(CultureInfo.InvariantCulture, "Width:{0};", _size);
			if (!Visible) sb.Append("Visible:False;");
			if (!AllowEditing) sb.Append("AllowEditing:False;");
			if (!_allowSorting) sb.Append("AllowSorting:False;");
			if (DataType != null) sb.AppendFormat("DataType:{0};", DataType.FullName);
			if (Format != null) sb.AppendFormat("Format:\"{0}\";", Format);
			if (_starWidth != null) sb.AppendFormat("StarWidth:{0};", _starWidth);
			return sb.ToString();
		}

		/// <summary>
		/// Reads settings written by <see cref="BuildString"/>.
		/// </summary>
		internal void ParseString(C1FlexGridBase view, string str)
		{
			foreach (string item in str.Split(';'))
			{
				int colon = item.IndexOf(':');
				if (colon < 1)
					continue;
				string key = item.Substring(0, colon).Trim();
				string value = item.Substring(colon + 1).Trim().Trim('"');
				switch (key)
				{
					case "Name": Name = value; break;
					case "Width": Width = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "Visible": Visible = bool.Parse(value); break;
					case "AllowEditing": AllowEditing = bool.Parse(value); break;
					case "AllowSorting": AllowSorting = bool.Parse(value); break;
					case "DataType": DataType = Type.GetType(value); break;
					case "Format": Format = value; break;
					case "StarWidth": StarWidth = value; break;
				}
			}
		}
	}
}

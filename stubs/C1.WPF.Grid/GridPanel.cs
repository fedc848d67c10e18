// Stand-in for C1.WPF.Grid's GridPanel: one of a grid's four panels (cells, column headers, row headers, top-left cells).
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.WPF.Grid
{
	/// <summary>
	/// The data cells take their values from the rows' items; the header panels keep the values set on them, and a column
	/// header shows its column's Header until a value is set.
	/// </summary>
	public class GridPanel
	{
		readonly Dictionary<long, object> _values = new Dictionary<long, object>();

		internal GridPanel(GridCellType cellType, GridItemCollection<GridRow> rows, GridItemCollection<GridColumn> columns)
		{
			CellType = cellType;
			Rows = rows;
			Columns = columns;
		}

		public GridCellType CellType { get; private set; }
		public GridItemCollection<GridRow> Rows { get; private set; }
		public GridItemCollection<GridColumn> Columns { get; private set; }

		public object this[int row, int column]
		{
			get
			{
				if (CellType == GridCellType.Cell)
				{
					var item = Rows[row].DataItem;
					var p = item == null ? null : TypeDescriptor.GetProperties(item).Find(Columns[column].Binding, true);
					return p == null ? null : p.GetValue(item);
				}
				object value;
				if (_values.TryGetValue(Key(row, column), out value))
					return value;
				return CellType == GridCellType.ColumnHeader ? Columns[column].Header : null;
			}
			set
			{
				if (CellType == GridCellType.Cell)
				{
					var item = Rows[row].DataItem;
					TypeDescriptor.GetProperties(item).Find(Columns[column].Binding, true).SetValue(item, value);
				}
				else
				{
					_values[Key(row, column)] = value;
				}
			}
		}

		static long Key(int row, int column)
		{
			return ((long)row << 32) | (uint)column;
		}
	}
}

using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// What lies at a point of the grid: the cell and the part of it.
	/// </summary>
	public struct HitTestInfo
	{
		private int _x, _y, _row, _col;
		private HitTestTypeEnum _type;
		private bool _filterIcon;

		internal HitTestInfo(int x, int y, int row, int col, HitTestTypeEnum type, bool inFilterIcon)
		{
			_x = x;
			_y = y;
			_row = row;
			_col = col;
			_type = type;
			_filterIcon = inFilterIcon;
		}

		/// <summary>Gets the x coordinate of the point.</summary>
		public int X { get { return _x; } }
		/// <summary>Gets the y coordinate of the point.</summary>
		public int Y { get { return _y; } }
		/// <summary>Gets the point.</summary>
		public Point Point { get { return new Point(_x, _y); } }
		/// <summary>Gets the row at the point (-1 for none).</summary>
		public int Row { get { return _row; } }
		/// <summary>Gets the column at the point (-1 for none).</summary>
		public int Column { get { return _col; } }
		/// <summary>Gets the part of the grid at the point.</summary>
		public HitTestTypeEnum Type { get { return _type; } }
		/// <summary>Gets whether the point is on a column's filter icon.</summary>
		internal bool InFilterIcon { get { return _filterIcon; } }
	}
}

// Stand-in for GrapeCity.Documents.Excel (see the .csproj): rows, columns and cell blocks of a sheet, written
// through to the ClosedXML sheet.
using System;
using ClosedXML.Excel;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Whole rows, whole columns or a block of cells of a sheet (zero-based, inclusive bounds);
	/// a sheet's Rows, Columns and Cells start at the first row and column.
	/// </summary>
	internal class Range : IRange
	{
		internal enum Kind { Rows, Columns, Cells }

		private readonly Worksheet _sheet;
		private readonly Kind _kind;
		private readonly int _r1, _c1, _r2, _c2;

		internal Range(Worksheet sheet, Kind kind, int r1, int c1, int r2, int c2)
		{
			_sheet = sheet;
			_kind = kind;
			_r1 = r1;
			_c1 = c1;
			_r2 = r2;
			_c2 = c2;
		}

		#region sizes (Excel's default font: 7 pixels a character plus 5 of padding; 96 pixels an inch)

		internal static double PixelsToPoints(double px) { return px * 72 / 96; }
		internal static double PointsToPixels(double pt) { return pt * 96 / 72; }
		internal static double PixelsToChars(double px) { return Math.Max(0, px - 5) / 7; }
		internal static double CharsToPixels(double w) { return w > 0 ? w * 7 + 5 : 0; }

		#endregion

		#region items

		public IRange this[int index]
		{
			get
			{
				return _kind == Kind.Columns
					? new Range(_sheet, Kind.Columns, 0, _c1 + index, 0, _c1 + index)
					: new Range(_sheet, Kind.Rows, _r1 + index, 0, _r1 + index, 0);
			}
		}

		public IRange this[int row, int column]
		{
			get { return this[row, column, 1, 1]; }
		}

		public IRange this[int row, int column, int rowCount, int columnCount]
		{
			get { return new Range(_sheet, Kind.Cells, _r1 + row, _c1 + column, _r1 + row + rowCount - 1, _c1 + column + columnCount - 1); }
		}

		/// <summary>Whole rows by their one-based numbers, "5:7".</summary>
		public IRange this[string address]
		{
			get
			{
				string[] rows = address.Split(':');
				return new Range(_sheet, Kind.Rows, int.Parse(rows[0]) - 1, 0, int.Parse(rows[rows.Length - 1]) - 1, 0);
			}
		}

		#endregion

		#region rows and columns

		public double RowHeightInPixel
		{
			get { return PointsToPixels(Row(_r1).Height); }
			set
			{
				for (int r = _r1; r <= _r2; r++)
					Row(r).Height = PixelsToPoints(value);
			}
		}

		public double ColumnWidthInPixel
		{
			get { return CharsToPixels(Column(_c1).Width); }
			set
			{
				for (int c = _c1; c <= _c2; c++)
					Column(c).Width = PixelsToChars(value);
			}
		}

		public bool Hidden
		{
			set
			{
				if (_kind == Kind.Columns)
				{
					for (int c = _c1; c <= _c2; c++)
						if (value) Column(c).Hide(); else Column(c).Unhide();
					return;
				}
				for (int r = _r1; r <= _r2; r++)
					if (value) Row(r).Hide(); else Row(r).Unhide();
			}
		}

		/// <summary>
		/// Shows or hides the detail of the outline group each row sums up: the deeper rows above it when summary
		/// rows are below their detail, the deeper rows below it when they are above. The rows are shown or hidden
		/// when the book is saved, over their own Hidden setting.
		/// </summary>
		public bool ShowDetail
		{
			set
			{
				_sheet._book._beforeSave.Add(() =>
				{
					int step = _sheet._sheet.Outline.SummaryVLocation == XLOutlineSummaryVLocation.Bottom ? -1 : 1;
					for (int r = _r1; r <= _r2; r++)
					{
						int level = Row(r).OutlineLevel;
						for (int d = r + step; d >= 0 && Row(d).OutlineLevel > level; d += step)
							if (value) Row(d).Unhide(); else Row(d).Hide();
						// the summary row carries the collapsed mark (Collapse hides the row it marks: it is shown again)
						if (value) Row(r).Expand(); else Row(r).Collapse().Unhide();
					}
				});
			}
		}

		public void Group()
		{
			if (_kind == Kind.Columns)
				_sheet._sheet.Columns(_c1 + 1, _c2 + 1).Group();
			else
				_sheet._sheet.Rows(_r1 + 1, _r2 + 1).Group();
		}

		private IXLRow Row(int r) { return _sheet._sheet.Row(r + 1); }
		private IXLColumn Column(int c) { return _sheet._sheet.Column(c + 1); }

		#endregion

		#region cells

		public object Value
		{
			set
			{
				XLCellValue v = value is char ? value.ToString() : XLCellValue.FromObject(value);
				Block().Value = v;
			}
		}

		public IStyle Style
		{
			set
			{
				if (value != null)
					((Style)value).Apply(Block().Style);
			}
		}

		public int IndentLevel
		{
			set { Block().Style.Alignment.Indent = value; }
		}

		public void Merge(bool across)
		{
			if (across)
				for (int r = _r1; r <= _r2; r++)
					_sheet._sheet.Range(r + 1, _c1 + 1, r + 1, _c2 + 1).Merge();
			else
				Block().Merge();
		}

		private IXLRange Block()
		{
			return _sheet._sheet.Range(_r1 + 1, _c1 + 1, _r2 + 1, _c2 + 1);
		}

		#endregion
	}
}

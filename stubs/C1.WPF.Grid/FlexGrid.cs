// Stand-in for C1.WPF.Grid's FlexGrid: a grid of its items' properties with header panels, laid out as a plain table of
// the cells its CellFactory makes (merged as its MergeManager says), saved as text, CSV or HTML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.WPF.Grid
{
	public class FlexGrid : Control
	{
		readonly System.Windows.Controls.Grid _root = new System.Windows.Controls.Grid();
		readonly List<FrameworkElement> _pageImages = new List<FrameworkElement>();
		GridCellFactory _cellFactory;

		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(FlexGrid),
			new PropertyMetadata(null, (d, e) => ((FlexGrid)d).OnItemsSourceChanged()));

		public FlexGrid()
		{
			Rows = new GridItemCollection<GridRow>();
			Columns = new GridItemCollection<GridColumn>();
			var headerRows = new GridItemCollection<GridRow> { new GridRow() };
			var headerColumns = new GridItemCollection<GridColumn> { new GridColumn() };
			Cells = new GridPanel(GridCellType.Cell, Rows, Columns);
			ColumnHeaders = new GridPanel(GridCellType.ColumnHeader, headerRows, Columns);
			RowHeaders = new GridPanel(GridCellType.RowHeader, Rows, headerColumns);
			TopLeftCells = new GridPanel(GridCellType.TopLeft, headerRows, headerColumns);
			CellFactory = new GridCellFactory();
			MergeManager = new GridMergeManager();
			AddVisualChild(_root);
		}

		#region ** object model

		public object ItemsSource
		{
			get { return GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public GridItemCollection<GridRow> Rows { get; private set; }
		public GridItemCollection<GridColumn> Columns { get; private set; }
		public GridPanel Cells { get; private set; }
		public GridPanel ColumnHeaders { get; private set; }
		public GridPanel RowHeaders { get; private set; }
		public GridPanel TopLeftCells { get; private set; }

		public GridCellFactory CellFactory
		{
			get { return _cellFactory; }
			set { _cellFactory = value; _cellFactory.Grid = this; }
		}

		public GridMergeManager MergeManager { get; set; }
		/// <summary>
		/// IsReadOnly, HeadersVisibility, the row header grid lines, dragging, selection mode, the
		/// menu and the new row are only stored here; FlexGrid acts on them.
		/// </summary>
		public bool IsReadOnly { get; set; }
		public GridHeadersVisibility HeadersVisibility { get; set; }
		public GridLinesVisibility GridLinesVisibility { get; set; }
		public GridLinesVisibility RowHeaderGridLinesVisibility { get; set; }
		public GridAllowDragging AllowDragging { get; set; }
		public GridAllowMerging AllowMerging { get; set; }
		public GridSelectionMode SelectionMode { get; set; }
		public bool ShowSelectionMenu { get; set; }
		public GridNewRowPosition NewRowPosition { get; set; }

		/// <summary>Gets the selected range of cells, or null.</summary>
		public GridCellRange Selection { get; private set; }

		/// <summary>Occurs after the user resizes a column (this plain table has no resizing).</summary>
		public event EventHandler<GridCellRangeEventArgs> ResizedColumn;

		/// <summary>Occurs after the user sorts a column (this plain table has no sorting).</summary>
		public event EventHandler<GridCellRangeEventArgs> SortedColumn;

		#endregion

		#region ** data

		/// <summary>
		/// A column for each property of the items (a table's columns for a DataView), a row for each item.
		/// </summary>
		void OnItemsSourceChanged()
		{
			Rows.Clear();
			Columns.Clear();
			var listSource = ItemsSource as IListSource;
			var items = (listSource != null ? listSource.GetList() : ItemsSource as IEnumerable);
			if (items != null)
			{
				var list = items.Cast<object>().ToList();
				PropertyDescriptorCollection props = items is ITypedList ? ((ITypedList)items).GetItemProperties(null)
					: list.Count > 0 ? TypeDescriptor.GetProperties(list[0]) : null;
				if (props != null)
				{
					foreach (PropertyDescriptor p in props)
						Columns.Add(new GridColumn { Binding = p.Name, Header = p.Name });
				}
				foreach (var item in list)
					Rows.Add(new GridRow { DataItem = item });
			}
			Refresh();
		}

		GridPanel Panel(GridCellType cellType)
		{
			switch (cellType)
			{
				case GridCellType.ColumnHeader: return ColumnHeaders;
				case GridCellType.RowHeader: return RowHeaders;
				case GridCellType.TopLeft: return TopLeftCells;
				default: return Cells;
			}
		}

		/// <summary>The text of a cell: its value, a data cell's formatted with its column's format.</summary>
		public string GetCellText(GridCellType cellType, GridCellRange range)
		{
			var value = Panel(cellType)[range.Row, range.Column];
			var format = cellType == GridCellType.Cell ? Columns[range.Column].Format : null;
			return !string.IsNullOrEmpty(format) && value is IFormattable ? ((IFormattable)value).ToString(format, null) : Convert.ToString(value);
		}

		/// <summary>
		/// scrollIntoView and SelectionMode are ignored here, while FlexGrid can scroll the
		/// selected cell into view.
		/// </summary>
		public void Select(int row, int column, bool extend, bool scrollIntoView)
		{
			Selection = extend && Selection != null ? new GridCellRange(Selection.Row, Selection.Column, row, column) : new GridCellRange(row, column);
		}

		#endregion

		#region ** layout

		/// <summary>
		/// Lays the visible cells out again: the top-left and column header cells above, the row header cells on the left.
		/// </summary>
		public void Refresh()
		{
			// Every cell is rebuilt on each refresh, whereas FlexGrid makes elements only for the
			// cells in view.
			_root.Children.Clear();
			_root.RowDefinitions.Clear();
			_root.ColumnDefinitions.Clear();
			var headerRows = ColumnHeaders.Rows.Where(r => r.IsVisible).ToList();
			var headerColumns = RowHeaders.Columns.Where(c => c.IsVisible).ToList();
			var rows = Rows.Where(r => r.IsVisible).ToList();
			var columns = Columns.Where(c => c.IsVisible).ToList();
			foreach (var c in headerColumns.Concat(columns))
				_root.ColumnDefinitions.Add(new ColumnDefinition { Width = c.Width });
			for (int i = 0; i < headerRows.Count + rows.Count; i++)
				_root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			AddCells(GridCellType.TopLeft, headerRows, headerColumns, 0, 0);
			AddCells(GridCellType.ColumnHeader, headerRows, columns, 0, headerColumns.Count);
			AddCells(GridCellType.RowHeader, rows, headerColumns, headerRows.Count, 0);
			AddCells(GridCellType.Cell, rows, columns, headerRows.Count, headerColumns.Count);
		}

		void AddCells(GridCellType cellType, List<GridRow> rows, List<GridColumn> columns, int top, int left)
		{
			var panel = Panel(cellType);
			var done = new HashSet<GridCellRange>();
			for (int r = 0; r < rows.Count; r++)
			{
				for (int c = 0; c < columns.Count; c++)
				{
					var range = new GridCellRange(panel.Rows.IndexOf(rows[r]), panel.Columns.IndexOf(columns[c]));
					var merged = AllowMerging == GridAllowMerging.None ? range : MergeManager.GetMergedRange(cellType, range);
					if (!done.Add(merged))
						continue;
					var content = CellFactory.CreateCellContent(cellType, merged, CellFactory.GetCellContentType(cellType, merged));
					CellFactory.BindCellContent(cellType, merged, content);
					var cell = new Border
					{
						Child = content,
						Tag = new GridHitTestInfo(cellType, merged.Row, merged.Column),
						Background = rows[r].Background ?? columns[c].Background,
						BorderBrush = Brushes.LightGray,
						BorderThickness = GridLinesVisibility == GridLinesVisibility.None ? new Thickness(0) : new Thickness(0, 0, 1, 1)
					};
					System.Windows.Controls.Grid.SetRow(cell, top + r);
					System.Windows.Controls.Grid.SetColumn(cell, left + c);
					System.Windows.Controls.Grid.SetRowSpan(cell, Math.Max(1, Count(rows, panel.Rows, merged.Row, merged.Row2)));
					System.Windows.Controls.Grid.SetColumnSpan(cell, Math.Max(1, Count(columns, panel.Columns, merged.Column, merged.Column2)));
					_root.Children.Add(cell);
				}
			}
		}

		static int Count<T>(List<T> visible, IList<T> all, int first, int last)
		{
			return visible.Count(v => all.IndexOf(v) >= first && all.IndexOf(v) <= last);
		}

		/// <summary>The cell under the mouse; row and column are -1 off the cells.</summary>
		public GridHitTestInfo HitTest(MouseEventArgs e)
		{
			var element = _root.InputHitTest(e.GetPosition(_root)) as DependencyObject;
			for (; element != null; element = VisualTreeHelper.GetParent(element))
			{
				var info = (element as FrameworkElement)?.Tag as GridHitTestInfo;
				if (info != null)
					return info;
			}
			return new GridHitTestInfo(GridCellType.None, -1, -1);
		}

		protected override int VisualChildrenCount
		{
			get { return 1; }
		}

		protected override Visual GetVisualChild(int index)
		{
			return _root;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			_root.Measure(constraint);
			return _root.DesiredSize;
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			_root.Arrange(new Rect(arrangeBounds));
			return arrangeBounds;
		}

		#endregion

		#region ** save and print

		/// <summary>
		/// Writes the visible table, headers included: tab-separated text, CSV (quoted where needed) or an HTML table.
		/// </summary>
		public void Save(Stream stream, GridFileFormat format)
		{
			var lines = new List<List<string>>();
			var headerColumns = Visible(RowHeaders.Columns);
			var columns = Visible(Columns);
			foreach (int r in Visible(ColumnHeaders.Rows))
				lines.Add(headerColumns.Select(c => GetCellText(GridCellType.TopLeft, new GridCellRange(r, c)))
					.Concat(columns.Select(c => GetCellText(GridCellType.ColumnHeader, new GridCellRange(r, c)))).ToList());
			foreach (int r in Visible(Rows))
				lines.Add(headerColumns.Select(c => GetCellText(GridCellType.RowHeader, new GridCellRange(r, c)))
					.Concat(columns.Select(c => GetCellText(GridCellType.Cell, new GridCellRange(r, c)))).ToList());
			var sb = new StringBuilder();
			if (format == GridFileFormat.Html)
			{
				sb.AppendLine("<table>");
				for (int i = 0; i < lines.Count; i++)
				{
					string tag = i < Visible(ColumnHeaders.Rows).Count ? "th" : "td";
					sb.AppendLine("<tr>" + string.Concat(lines[i].Select(t => "<" + tag + ">" + WebUtility.HtmlEncode(t) + "</" + tag + ">")) + "</tr>");
				}
				sb.AppendLine("</table>");
			}
			else
			{
				foreach (var line in lines)
					sb.AppendLine(format == GridFileFormat.Csv ? string.Join(",", line.Select(Csv)) : string.Join("\t", line));
			}
			var bytes = Encoding.UTF8.GetBytes(sb.ToString());
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		static string Csv(string text)
		{
			return text.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
		}

		static List<int> Visible(IList<GridRow> rows)
		{
			return Enumerable.Range(0, rows.Count).Where(i => rows[i].IsVisible).ToList();
		}

		static List<int> Visible(IList<GridColumn> columns)
		{
			return Enumerable.Range(0, columns.Count).Where(i => columns[i].IsVisible).ToList();
		}

		/// <summary>
		/// The grid split into pages of <paramref name="pageSize"/>: each page repeats the column headers and holds the rows that fit.
		/// </summary>
		public IEnumerable<FrameworkElement> GetPageImages(GridScaleMode scaleMode, Size pageSize, int maxPages)
		{
			// scaleMode is ignored: pages hold the saved text at a fixed line height, not a scaled
			// picture of the grid as FlexGrid gives.
			DisposePageImages();
			var ms = new MemoryStream();
			Save(ms, GridFileFormat.Text);
			var lines = Encoding.UTF8.GetString(ms.ToArray()).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			int header = Visible(ColumnHeaders.Rows).Count;
			const double lineHeight = 20;
			int perPage = Math.Max(1, (int)(pageSize.Height / lineHeight) - header);
			for (int first = header; first < lines.Length && _pageImages.Count < maxPages; first += perPage)
			{
				var page = new StackPanel { Width = pageSize.Width, Height = pageSize.Height };
				foreach (var line in lines.Take(header).Concat(lines.Skip(first).Take(perPage)))
					page.Children.Add(new TextBlock { Text = line.Replace("\t", "    "), Height = lineHeight });
				_pageImages.Add(page);
			}
			return _pageImages;
		}

		/// <summary>Drops the pages made by <see cref="GetPageImages"/>.</summary>
		public void DisposePageImages()
		{
			_pageImages.Clear();
		}

		#endregion
	}
}

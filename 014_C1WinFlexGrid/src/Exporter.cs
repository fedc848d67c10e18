using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;
using C1.Win.FlexGrid.Util;
using C1.Util;
using Style = C1.Win.FlexGrid.Util.Styles.Style;

namespace C1.Win.FlexGrid
{
	internal class Exporter
	{
		
		#region ** constants
		/// <summary>
		/// EXCEL pixels in one indentation step.
		/// </summary>
		const int pixelsInIndent = 8;
		#endregion
		
		#region ** fields
		C1FlexGridBase
			_grid;
		RowCollection
			_rows;
		ColumnCollection
			_cols;
		#endregion

		#region ** ctor
		internal Exporter(C1FlexGridBase grid)
		{
			_grid = grid;
			_rows = _grid.Rows;
			_cols = _grid.Cols;
		}
		#endregion

		#region ** public methods

		#region Save

		internal void SaveGrid(string fileName, FileFormatEnum fileFormat, FileFlags flags, Encoding encoding)
		{
			string
				sepCell, sepRow;

			switch (fileFormat)
			{
				case FileFormatEnum.Excel:
					SaveGridExcel(fileName, null, flags, null);
					return;

				case FileFormatEnum.TextComma:
					sepCell = ",";
					sepRow = "\r\n";
					break;

				case FileFormatEnum.TextTab:
					sepCell = "\t";
					sepRow = "\r\n";
					break;

				case FileFormatEnum.TextCustom:
					sepCell = _grid.ClipSeparators[0].ToString(System.Globalization.CultureInfo.CurrentCulture);
					sepRow = "\r\n";
					break;

				default:
					throw new ArgumentException(RuntimeStrings.Errors.InvalidFileFormat, "fileFormat");
			}

			using (StreamWriter sw = new StreamWriter(fileName, false, encoding))
			{
				SaveGridText(sw, flags, sepCell, sepRow);
			}
		}

		internal void SaveGrid(Stream stream, FileFormatEnum fileFormat, FileFlags flags, Encoding encoding)
		{
			string
				sepCell, sepRow;

			switch (fileFormat)
			{
				case FileFormatEnum.Excel:
					SaveGridExcel(stream, null, flags, null);
					return;

				case FileFormatEnum.TextComma:
					sepCell = ",";
					sepRow = "\r\n";
					break;

				case FileFormatEnum.TextTab:
					sepCell = "\t";
					sepRow = "\r\n";
					break;

				case FileFormatEnum.TextCustom:
					sepCell = _grid.ClipSeparators[0].ToString(System.Globalization.CultureInfo.CurrentCulture);
					sepRow = "\r\n";
					break;

				default:
					throw new ArgumentException(RuntimeStrings.Errors.InvalidFileFormat, "fileFormat");
			}

			// leave the caller's stream open
			using (StreamWriter sw = new StreamWriter(stream, encoding, 1024, true))
			{
				SaveGridText(sw, flags, sepCell, sepRow);
			}
		}

		internal void SaveGridExcel(string fileName, string sheetName, FileFlags flags, PrinterSettings ps)
		{
			IWorkbook book = Utils.CreateBook();

			bool bookLoaded = false;
			// A sheet name means the sheet is merged into an existing non-empty workbook;
			// otherwise the file is overwritten with a fresh book.
			if (sheetName != null && File.Exists(fileName) && (new FileInfo(fileName)).Length > 0)
			{
				book.Open(fileName);
				bookLoaded = true;
			}

			SaveBookSheetWithName(book, sheetName, flags, ps, bookLoaded);
			book.Save(fileName);
		}

		internal void SaveGridExcel(Stream stream, string sheetName, FileFlags flags, PrinterSettings ps)
		{
			IWorkbook book = Utils.CreateBook();
			SaveBookSheetWithName(book, sheetName, flags, ps, false);
			book.Save(stream);
		}

		#endregion

		#endregion

		#region ** implementation

		#region Save text file

		private void SaveGridText(StreamWriter sw, FileFlags flags,
			string sepCell, string sepRow)
		{
			bool
				includeFixedCells = (flags & FileFlags.IncludeFixedCells) != 0,
				visibleOnly = (flags & FileFlags.VisibleOnly) != 0,
				selectedOnly = (flags & FileFlags.SelectedRowsOnly) != 0,
				excludeEmptyRows = (flags & FileFlags.ExcludeEmptyRows) != 0;

			int
				firstRow = includeFixedCells ? 0 : _rows.Fixed,
				firstCol = includeFixedCells ? 0 : _cols.Fixed;

			for (int i = firstRow; i < _rows.Count; i++)
			{
				Row
					r = _rows[i] as Row;

				// skip invisible rows
				if (visibleOnly && !r.IsVisible)
				{
					continue;
				}

				// skip detail rows
				if (r is DetailRow)
				{
					continue;
				}

				// skip unselected rows
				if (selectedOnly && i >= _rows.Fixed && !RowIsSelected(_grid, i))
				{
					continue;
				}

				// skip empty rows
				if (excludeEmptyRows && IsRowEmpty(i, firstCol, _cols.Count))
				{
					continue;
				}

				// write out data
				bool
					first = true;

				for (int j = firstCol; j < _cols.Count; j++)
				{
					Column
						c = _cols[j];

					// skip invisible columns
					if (visibleOnly && !c.Visible)
					{
						continue;
					}

					// get cell value
					string
						data = _grid.GetDataDisplay(i, j);

					if (data == null)
					{
						data = string.Empty;
					}

					if (data == string.Empty)
					{
						// check for type
						if (c.DataType == typeof(bool) || c.DataType == typeof(bool?))
						{
							data = string.Format("{0}", _grid.GetData(i, j, true));
						}
					}

					// check for quotes, commas and CRs
					bool
						hasQuote = (data.IndexOf('\"') > -1);
					if (hasQuote)
					{
						data = data.Replace("\"", "\"\"");
					}
					// Quoting is applied after doubling quotes so an embedded quote survives CSV
					// parsing; e.g. a"b becomes "a""b".
					if (hasQuote || data.IndexOf('\n') > -1 || data.IndexOf(sepCell) > -1 || data.IndexOf(sepRow) > -1)
					{
						data = string.Format("\"{0}\"", data);
					}

					// add padding to the cell text depending on tree level 
					int indentation = GetCellIndent(i, j);
					if (indentation > 0)
					{ 
						// Unlike the sheet export, no 1 is subtracted here, so the level count is
						// Level + 1; e.g. level 0 still gets 2 spaces.
						indentation /= _grid.Tree.Indent;
						data = new string(' ', 2 * indentation) + data;
					}

					// write out cell value + separator
					if (!first)
						sw.Write(sepCell);
					sw.Write(data);
					first = false;
				}

				// write row separator
				if (i < _rows.Count - 1)
				{
					// No separator after the last grid row, even when that row was skipped, so
					// output can end with a trailing separator if trailing rows are filtered out.
					sw.Write(sepRow);
				}
			}
		}

		#endregion

		private void SaveBookSheetWithName(IWorkbook book, string sheetName, FileFlags flags, PrinterSettings ps, bool bookLoaded)
		{
			if (string.IsNullOrEmpty(sheetName))
			{
				sheetName = "Sheet1";
			}
			IWorksheets sheets = book.Worksheets;
			if (sheets == null)
			{
				return;
			}
			IWorksheet sheet = null;
			if (bookLoaded)
			{
				// The new sheet is added before the old one with the same name is deleted, so the
				// book never drops to zero sheets and the name is free when assigned below.
				sheet = sheets.Add();
				IWorksheet workSheet = sheets.FirstOrDefault(s => s.Name == sheetName);
				if (workSheet != null)
				{
					workSheet.Delete();
				}
			}
			else
			{
				sheet = sheets[0];
			}
			sheet.Name = sheetName;

			CellBorder border = _grid.Styles.Normal.Border;
			// No or zero-width grid borders turn off sheet gridlines; the default control colour
			// is left to the sheet's own gridline colour.
			if (border.Style == BorderStyleEnum.None || border.Width == 0)
			{
				sheet.SheetView.DisplayGridlines = false;
			}
			else if (!border.Color.Equals(SystemColors.Control))
			{
				sheet.SheetView.GridlineColor = border.Color;
			}

			if (ps != null)
			{
				PageSettings pageSettings = ps.DefaultPageSettings;
				GrapeCity.Documents.Excel.IPageSetup pageSetup = sheet.PageSetup;
				pageSetup.PaperSize = PaperSizeUtils.PaperKindDotNetToXL(pageSettings.PaperSize.Kind);
				pageSetup.Orientation = pageSettings.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
				Margins margins = pageSettings.Margins;
				// PageSettings margins are in hundredths of an inch, so dividing by 100 gives
				// inches; e.g. 75 becomes 0.75.
				pageSetup.LeftMargin = margins.Left / 100.0;
				pageSetup.RightMargin = margins.Right / 100.0;
				pageSetup.TopMargin = margins.Top / 100.0;
				pageSetup.BottomMargin = margins.Bottom / 100.0;
			}

			bool
				allowAddNew = _grid.AllowAddNew;
			HighLightEnum
				highLight = _grid.HighLight;
			int
				rowFrozen = _rows.Frozen,
				colFrozen = _cols.Frozen;
			// Highlight, add-new row and freezing are changed only for the export and always
			// restored in finally, even if saving throws, so the exported cells carry no selection
			// colours or template row.
			try
			{
				_grid.BeginUpdate();
				_grid.HighLight = HighLightEnum.Never;
				_grid.AllowAddNew = false;

				// With NoFreezing the grid's own frozen counts are zeroed during export so the
				// sheet carries no frozen panes.
				if ((flags & FileFlags.NoFreezing) != 0)
				{
					_rows.Frozen = 0;
					_cols.Frozen = 0;
				}

				SaveSheet(sheet, flags);
			}
			finally
			{
				_grid.AllowAddNew = allowAddNew;
				_rows.Frozen = rowFrozen;
				_cols.Frozen = colFrozen;
				_grid.HighLight = highLight;
				_grid.EndUpdate();
			}
		}

		private void SaveSheet(IWorksheet sheet, FileFlags flags)
		{
			bool
				includeFixedCells = (flags & FileFlags.IncludeFixedCells) != 0,
				asDisplayed = (flags & FileFlags.AsDisplayed) != 0,
				visibleOnly = (flags & FileFlags.VisibleOnly) != 0,
				selectedOnly = (flags & FileFlags.SelectedRowsOnly) != 0,
				saveMerged = (flags & FileFlags.SaveMergedRanges) != 0,
				noFreezing = (flags & FileFlags.NoFreezing) == 0,
				outline = (flags & FileFlags.Outline) != 0,
				excludeEmptyRows = (flags & FileFlags.ExcludeEmptyRows) != 0;
			
			if (saveMerged)
			{
				C1FlexGrid
					g = _grid as C1FlexGrid;
				if (g == null || g.AllowMerging == AllowMergingEnum.None)
				{
					saveMerged = false;
				}
			}

			int
				firstRow = includeFixedCells ? 0 : _rows.Fixed,
				firstCol = includeFixedCells ? 0 : _cols.Fixed,
				rowCount = _rows.Count,
				colCount = _cols.Count;
			int
				asRows = rowCount - firstRow - 1,
				asCols = colCount - firstCol - 1;

			// validate data presence
			if (asRows < 0 || asCols < 0) return;

			// prepare/preformat
			IFont
				font = sheet.Workbook.Styles["Normal"].Font;
			FontUtils.ApplyFontPropertiesDotNetToXL(_grid.Font, font);
			sheet.StandardHeightInPixel = _rows.DefaultSizeDisplay;
			sheet.StandardWidthInPixel = _cols.DefaultSizeDisplay;

			// text styles
			Dictionary<Point, Dictionary<Style, IStyle>>
				styles = new Dictionary<Point, Dictionary<Style, IStyle>>();

			// prepare data for outlining: a node row heads its children, so summary rows are above their detail
			if (outline)
			{
				sheet.Outline.SummaryRow = SummaryRow.Above;
			}

			// rows
			int
				sheetRow = 0;
			for (int row = firstRow; row < rowCount; row++)
			{
				Row
					flexRow = _rows[row];

				// check visibility and selection
				if (ShouldSkipRow(flexRow, row, visibleOnly, selectedOnly, excludeEmptyRows, firstCol, colCount))
				{
					continue;
				}

				// process
				IRange
					sheetRowAccessor = sheet.Rows[sheetRow];
				// Hidden rows keep their explicit height so they open at the right size when
				// unhidden; -1 means no custom height.
				if (flexRow.IsVisible)
					sheetRowAccessor.RowHeightInPixel = flexRow.HeightDisplay;
				else if (flexRow.Height > -1)
					sheetRowAccessor.RowHeightInPixel = flexRow.Height;

				// outline rows
				if (outline && flexRow.IsNode)
				{
					Node
						node = flexRow.Node;
					CellRange
						nodeRange = node.GetCellRange();
					
					// Skipped rows before this one shift sheet positions, so the offset is
					// recomputed per node from the current sheetRow rather than kept constant.
					int
						displacement = sheetRow - row + 1;

					int
						nRow = nodeRange.TopRow + displacement;
					// Rows of the node that are not exported take no sheet row, so the group ends
					// after the node's exported rows.
					int
						eRow = nRow;
					for (int r = row + 1; r <= nodeRange.BottomRow; r++)
						if (!ShouldSkipRow(_rows[r], r, visibleOnly, selectedOnly, excludeEmptyRows, firstCol, colCount)) eRow++;

					// Groups the node's child rows: the range starts one below the node row itself
					// so the node stays visible as the summary row. Sheet row strings are 1-based,
					// so displacement adds 1 to map grid index to sheet row number; e.g. node at
					// grid row 5 written to sheet row 3 gives displacement -1, so a node spanning
					// 5..8 groups "5:7".
					sheet.Range[string.Format("{0}:{1}", nRow + 1, eRow)].Group();

					if (node.Collapsed)
					{
						// Collapsing is set on the node row (1-based nRow), the summary row above
						// its grouped detail: the node row then hides its group.
						sheet.Range[string.Format("{0}:{1}", nRow, nRow)].ShowDetail = false;
					}
				}

				// row visibility
				sheetRowAccessor.Hidden = !flexRow.Visible;
				
				// goto next row
				sheetRow++;
			}

			// columns
			int
				sheetCol = 0;
			for (int col = firstCol; col < colCount; col++)
			{
				Column
					flexCol = _cols[col];

				// check visibility
				if (visibleOnly && !flexCol.IsVisible)
				{
					continue;
				}

				// process
				IRange
					sheetColAccessor = sheet.Columns[sheetCol];
				sheetColAccessor.Hidden = !flexCol.Visible;
				sheetColAccessor.ColumnWidthInPixel = flexCol.WidthDisplay;

				// goto next column
				sheetCol++;
			}

			// now save data
			List<CellRange>
				mergedRanges = new List<CellRange>();
			int
				sheetFirstRow = includeFixedCells ? 0 : _rows.Fixed,
				sheetFirstCol = includeFixedCells ? 0 : _cols.Fixed;
			sheetRow = 0;
			// A second pass writes cells after all row heights and column widths are set, because
			// image placement sums those sizes.
			for (int row = firstRow; row < rowCount; row++)
			{
				Row
					flexRow = _rows[row];

				// check visibility
				if (ShouldSkipRow(flexRow, row, visibleOnly, selectedOnly, excludeEmptyRows, firstCol, colCount))
				{
					continue;
				}

				// write out cells
				sheetCol = 0;
				for (int col = firstCol; col < colCount; col++)
				{
					// export only visible
					Column
						flexCol = _cols[col];
					if (visibleOnly && !flexCol.IsVisible)
					{
						continue;
					}

					// get cell style
					CellStyle
						cellStyle = _grid.GetCellStyleDisplay(row, col);

					// get cell value
					object
						value = _grid.GetData(row, col, true);

					// get cell image
					Image
						image = _grid.GetCellImage(row, col);

					// get value as it is displayed on screen?
					if (asDisplayed)
					{
						value = GetDisplayValue(cellStyle, styles, row, col, value);
					}

					// convert value to desired type
					if (value != null)
					{
						Type vt = value.GetType();
						// Only primitive types, strings, DateTime and decimals go in as values;
						// other objects and enums become their text.
						if (Type.GetTypeCode(vt) == System.TypeCode.Object || vt.IsEnum)
							value = value.ToString();	// we're sure it's not null here
					}

					// prepare text for hierarchical columns
					string
						s = value as string;
					if (s != null)
					{
						// remove CR part of CRLF - EXCEL refuses to accept it
						s = s.Replace("\r", string.Empty);

						// replace TABs with spaces
						s = s.Replace('\t', ' ');
						int
							indentation = GetCellIndent(row, col);
						// GetCellIndent returns (Level + 1) * Indent, so dividing and subtracting
						// one yields Level; e.g. level 2 gives 2, padded with 4 spaces, and
						// top-level nodes get none.
						indentation = indentation / _grid.Tree.Indent - 1;	// Mhm... I don't know why the tree indentation works in a such way;
						// However, if not the last minus "1", the indent is quite big.
						if (indentation > 0)
						{ s = new String(' ', 2 * indentation) + s; }

						value = s;
					}

					// multiline cells must have WordWrap to display EOLs properly;
					// So we'll clone current style if it has WordWrap==false, and if
					// cell text contains newlines.
					if (!cellStyle.WordWrap && value is string && ((string)value).IndexOf('\n') > -1)
					{
						cellStyle = cellStyle.Clone();
						cellStyle.WordWrap = true;
					}

					// OwnerDraw/VFP compatibility: raise OwnerDrawCell event
					if (_grid.DrawMode == DrawModeEnum.OwnerDraw)
					{
						string text = value == null ? string.Empty : value.ToString();
						OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(_grid, null, row, col, cellStyle, Rectangle.Empty, text, null);
						_grid.RiseOwnerDrawCell(e);
						if (e.Text != text) value = e.Text;
						if (e.Style != cellStyle)
						{
							cellStyle = cellStyle.Clone();
							cellStyle.MergeWith(e.Style);
						}
						if (e.Image != image) image = e.Image;
					}

					// write cell value and style
					IRange
						sheetCell = sheet.Cells[sheetRow, sheetCol];
					sheetCell.Value = value;
					sheetCell.Style = StyleFromFlex(sheet.Workbook, cellStyle, styles, value);

					// export image if any
					AddImageToSheet(image, cellStyle, sheet, sheetCell, sheetRow, sheetCol);

					// collect merged cells
					if (saveMerged)
					{
						CellRange
							mergedRange = ((C1FlexGrid)_grid).GetMergedRange(row, col);

						// we might have only part of range visible
						// and merge ranges only if visible
						if (visibleOnly)
						{
							// Leading hidden columns and rows are trimmed so the range starts at
							// the first visible cell, which is the one that gets written.
							while (mergedRange.c1 < mergedRange.c2 && !_cols[mergedRange.c1].Visible)
								mergedRange.c1++;

							while (mergedRange.r1 < mergedRange.r2 && !_rows[mergedRange.r1].Visible)
								mergedRange.r1++;
						}

						// write merged range when needed
						if (!mergedRange.IsSingleCell && mergedRange.r1 == row && mergedRange.c1 == col)
						{
							// adjust numbers of rows/cols when visibleOnly
							int
								vr = mergedRange.r2 - mergedRange.r1,
								vc = mergedRange.c2 - mergedRange.c1;

							if (visibleOnly)
							{
								for (int i = mergedRange.r1; i <= mergedRange.r2; i++)
								{
									if (!_rows[i].IsVisible)
										vr--;
								}
								for (int i = mergedRange.c1; i <= mergedRange.c2; i++)
								{
									if (!_cols[i].IsVisible)
										vc--;
								}
							}

							// recalculate merge 'top-left' coordinates 'against' smaller sheet when !includeFixed
							mergedRange.r1 = sheetRow + sheetFirstRow;
							mergedRange.c1 = sheetCol + sheetFirstCol;

							mergedRange.r2 = mergedRange.r1 + vr;
							mergedRange.c2 = mergedRange.c1 + vc;

							// save merged cells to apply later - after all values are set
							mergedRanges.Add(mergedRange);
						}
					}

					// go next column
					sheetCol++;
				}

				// go next row
				sheetRow++;
			}

			// clear collected styles
			styles.Clear();

			// apply merged cells
			foreach (CellRange range in mergedRanges)
			{
				// merge only if more than one cell
				sheet.Range[range.r1 - sheetFirstRow, range.c1 - sheetFirstCol, range.r2 - range.r1 + 1, range.c2 - range.c1 + 1].Merge(false);
			}

			// apply freezing (FreezePanes, not Freeze)
			if (noFreezing)
			{
				// export frozen cells as frozen in the worksheet
				int
					frozenRows = _rows.Frozen, frozenCols = _cols.Frozen;

				if (visibleOnly)
				{
					// adjust frozen to count only visible rows;
					// fixed rows are always visible
					int
						fr = _rows.Fixed + _rows.Frozen;
					// Only frozen scrollable rows are counted here; fixed rows are added below
					// only when they are exported.
					for (int i = _rows.Fixed; i < fr; i++)
					{
						if (!_rows[i].IsVisible)
							frozenRows--;
					}

					int
						fc = _cols.Fixed + _cols.Frozen;
					for (int i = _cols.Fixed; i < fc; i++)
					{
						if (!_cols[i].IsVisible)
							frozenCols--;
					}
				}

				// include fixed cells
				if (includeFixedCells)
				{
					frozenRows += _rows.Fixed;
					frozenCols += _cols.Fixed;

					if (visibleOnly)
					{
						for (int i = 0; i < _rows.Fixed; i++)
						{
							if (!_rows[i].IsVisible)
								frozenRows--;
						}
						for (int i = 0; i < _cols.Fixed; i++)
						{
							if (!_cols[i].IsVisible)
								frozenCols--;
						}
					}
				}

				sheet.FreezePanes(frozenRows, frozenCols);
			}
		}

		private bool ShouldSkipRow(Row row, int rowIndex, bool visibleOnly, bool selectedOnly, bool excludeEmptyRows, int fixedColumnCount, int columnCount)
		{
			// skip invisible rows
			if (visibleOnly && !row.IsVisible)
			{
				return true;
			}

			// skip detail rows
			if (row is DetailRow)
			{
				return true;
			}

			// skip unselected rows
			if (selectedOnly && rowIndex >= _rows.Fixed && !RowIsSelected(_grid, rowIndex))
			{
				return true;
			}

			// skip empty rows
			if (excludeEmptyRows && IsRowEmpty(rowIndex, fixedColumnCount, columnCount))
			{
				return true;
			}
			return false;
		}

		private object GetDisplayValue(CellStyle cs, Dictionary<Point, Dictionary<Style, IStyle>> styles, 
			int r, int c, object value)
		{
			// try to map value as it is displayed on screen
			if (value != null)
			{
				try
				{
					IDictionary
						map = cs == null ? null : cs.DataMap;
					if (map != null)
					{
						object
							display = map[value];
						if (display != null)
						{
							value = display;
						}
					}
				}
				catch
				{ }
			}

			// OwnerDraw/VFP compatibility: raise OwnerDrawCell event
			if (_grid.DrawMode == DrawModeEnum.OwnerDraw || _grid.GetRenderer() != null)
			{
				string text = _grid.GetDataDisplay(r, c);
				using (Graphics g = _grid.CreateGraphics())
				{
					OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(_grid, g, r, c, cs, Rectangle.Empty, text, null);
					_grid.RiseOwnerDrawCell(e);
					if (e.Style != cs)
					{
						cs = new CellStyle(e.StyleDisplay);
						Point styleId = GetStyleID(cs);
						// An event-changed style drops cached workbook styles under that key so it
						// is rebuilt from the new values.
						styles.Remove(styleId);
					}
					if (e.Text != text) value = e.Text;
				}
			}

			return value;
		}

		/// <summary>
		/// Returns True if selected (supports selectable rows).
		/// </summary>
		private static bool RowIsSelected(C1FlexGridBase flex, int row)
		{
			if (flex.SelectionMode == SelectionModeEnum.ListBox)
			{
				// ListBox mode uses per-row selection flags; other modes test the selection range.
				return (flex.Rows[row].Selected);
			}
			return flex.Selection.ContainsRow(row);
		}

		private static IStyle StyleFromFlex(IWorkbook book, CellStyle cs, 
			Dictionary<Point, Dictionary<Style, IStyle>> styles, object value)
		{
			if (cs == null)
			{
				return null;
			}

			Point
				styleId = GetStyleID(cs);

			// check if style is up-to-date
			Dictionary<Style, IStyle>
				stylesWithCurrentId = null;
			if (styles.TryGetValue(styleId, out stylesWithCurrentId))
			{
				Style
					srcFlexStyle = cs.Style;
				foreach (KeyValuePair<Style, IStyle> keyValue in stylesWithCurrentId)
				{
					Style
						cellFlexStyle = keyValue.Key;
					if (AreStylesValuesEquals(srcFlexStyle, cellFlexStyle))
					{
						return keyValue.Value;
					}
				}
			}

			// update/create style
			IStyle
				style = book.Styles.Add(CreateUniqueStyleName(cs.Name, book.Styles));

			// write basic font properties
			FontUtils.ApplyFontPropertiesDotNetToXL(cs.Font, style.Font);

			// write other style properties
			if (cs.ForeColor != SystemColors.WindowText)
			{
				style.Font.Color = cs.ForeColor;
			}
			if (cs.BackColor != SystemColors.Window && cs.BackColor != SystemColors.Control)
			{
				style.Font.Color = cs.ForeColor;				// Font Color is foreground of cell
				style.Interior.Color = cs.BackColor;			// C1Style BackColor - Interior Color is background of cell
			}
			style.WrapText = cs.WordWrap;

			// write Text Direction
			switch (cs.TextDirection)
			{
				case TextDirectionEnum.Up:
					style.Orientation = 90;
					break;

				case TextDirectionEnum.Down:
					style.Orientation = 180;
					break;
			}

			// write Text Alignment
			switch (cs.TextAlign)
			{
				case TextAlignEnum.GeneralBottom:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.General;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Bottom;
					break;
				case TextAlignEnum.GeneralCenter:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.General;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Center;
					break;
				case TextAlignEnum.GeneralTop:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.General;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Top;
					break;

				case TextAlignEnum.LeftBottom:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Left;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Bottom;
					break;
				case TextAlignEnum.LeftCenter:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Left;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Center;
					break;
				case TextAlignEnum.LeftTop:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Left;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Top;
					break;
				
				case TextAlignEnum.RightBottom:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Right;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Bottom;
					break;
				case TextAlignEnum.RightCenter:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Right;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Center;
					break;
				case TextAlignEnum.RightTop:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Right;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Top;
					break;
				
				case TextAlignEnum.CenterBottom:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Center;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Bottom;
					break;
				case TextAlignEnum.CenterCenter:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Center;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Center;
					break;
				case TextAlignEnum.CenterTop:
					style.HorizontalAlignment = GrapeCity.Documents.Excel.HorizontalAlignment.Center;
					style.VerticalAlignment = GrapeCity.Documents.Excel.VerticalAlignment.Top;
					break;
			}

			// write data type
			Type
				dataType = cs.DataType;
			if (dataType == null && value != null)
			{
				dataType = value.GetType();
			}

			// convert format to XL-compatible
			string
				fmt = FormatUtils.FormatDotNetToXL(dataType == typeof(bool) ? string.Empty : cs.Format, dataType);

			// A format ending in a section separator gets a text section so string values still
			// display.
			if (fmt.EndsWith(";"))
			{
				fmt += "@";
			}

			if (!string.IsNullOrEmpty(fmt))
			{
				style.NumberFormat = fmt;
			}

			// save style to up-to-date styles
			AddCellStyleToDictionary(styleId, stylesWithCurrentId, styles, cs, style);

			// return new cell style
			return style;
		}

		private static bool AreStylesValuesEquals(Style s1, Style s2)
		{
			// compare attribute values in all styles
			while (s1 != null && s2 != null)
			{
				if (s1.GetContext() != s2.GetContext())
				{
					return false;
				}

				Hashtable
					attrs1 = s1.GetAttributeHashTable();
				Hashtable
					attrs2 = s2.GetAttributeHashTable();

				if (attrs1.Count != attrs2.Count)
				{
					return false;
				}

				foreach (DictionaryEntry de in attrs1)
				{
					object
						objVal1 = de.Value;
					object
						objVal2 = attrs2[de.Key];

					// Values are compared by Equals; solid brushes, which compare by reference,
					// are compared by colour below.
					if (!(objVal1 is SolidBrush) && !object.Equals(objVal1, objVal2))
					{
						return false;
					}

					if (objVal1 is SolidBrush)
					{
						SolidBrush
							brush1 = objVal1 as SolidBrush;
						SolidBrush
							brush2 = objVal2 as SolidBrush;
						SolidBrushComparer
							comparer = new SolidBrushComparer();
						if (!comparer.Equals(brush1, brush2))
						{
							return false;
						}
					}
				}

				// goto parent styles
				s1 = s1.GetParent();
				s2 = s2.GetParent();
			}

			// if one of parents is null
			if (s1 != s2)
			{
				return false;
			}

			// all checks passed - styles are equal
			return true;
		}

		private static void AddCellStyleToDictionary(Point styleId, Dictionary<Style, IStyle> stylesWithCurrentId,
			Dictionary<Point, Dictionary<Style, IStyle>> styles, CellStyle cellStyle, IStyle xlStyle)
		{
			if (stylesWithCurrentId == null)
			{
				stylesWithCurrentId = new Dictionary<Style, IStyle>();
				styles[styleId] = stylesWithCurrentId;
			}
			Style
				styleToSave = cellStyle.Style;
			styleToSave = DeepCloneStyleWithParents(styleToSave);
			stylesWithCurrentId[styleToSave] = xlStyle;
		}

		private static Style DeepCloneStyleWithParents(Style style)
		{
			style = style.DeepClone();
			for (Style s = style; s != null; s = s.GetParent())
			{
				Style
					p = s.GetParent();
				// Each parent is replaced by its own deep clone, so the cached copy no longer
				// tracks later edits to the grid styles.
				s.SetParent(p?.DeepClone(), false);
			}
			return style;
		}

		private static Point GetStyleID(CellStyle style)
		{
			Style
				s = style.Style;
			Style
				parent = s.GetParent();
			Style
				topStyle = parent != null ? parent : s;
			// The key pairs the style's hash with its parent's, so lookups only compare styles
			// that share both; equal values are checked afterwards.
			Point
				styleId = new Point(s.GetHashCode(), topStyle.GetHashCode());
			return styleId;
		}

		private int GetCellIndent(int row, int col)
		{
			// only outline column has indentation
			if (_grid.Tree.Column != col ||
				// only cells of scrollable rows has indentation
				row < _rows.Fixed)
			{
				//  in other case cell hasn't indentation
				return 0;
			}

			// tree hasn't indentation in this cases
			if (_grid.Tree.Style == TreeStyleFlags.None)
			{
				return 0;
			}

			Node
				n = _rows[row].Node;
			// don't indented non-tree rows
			if (n == null || n.Level < 0)
			{
				return 0;
			}

			return (n.Level + 1) * _grid.Tree.Indent;
		}

		private void AddImageToSheet(Image img, CellStyle cs, IWorksheet sheet, IRange cell, 
			int sheetRow, int sheetCol)
		{
			if (img != null)
			{
				// don't add image if align is ImageAlignEnum.Hide
				if (cs.ImageAlign != ImageAlignEnum.Hide)
				{
					#region calculate image size
					IRange
						columns = sheet.Columns;
					double
						x = 0;
					for (int i = 0; i < sheetCol; i++)
					{
						x += columns[i].ColumnWidthInPixel;
					}
					IRange
						rows = sheet.Rows;
					double
						y = 0;
					for (int i = 0; i < sheetRow; i++)
					{
						y += rows[i].RowHeightInPixel;
					}
					double
						cellWidth = columns[sheetCol].ColumnWidthInPixel;
					double
						cellHeight = rows[sheetRow].RowHeightInPixel;
					// Any non-finite size or offset skips the picture rather than placing it at an
					// invalid spot.
					if (double.IsNaN(x) || double.IsInfinity(x)
						|| double.IsNaN(y) || double.IsInfinity(y)
						|| double.IsNaN(cellWidth) || double.IsInfinity(cellWidth)
						|| double.IsNaN(cellHeight) || double.IsInfinity(cellHeight))
					{ 
						// strange, but XL sometimes has NaN's or Infinities there
						return;
					}

					if (Convert.ToInt32(cellWidth) == 0)
					{
						return;
					}
					if (Convert.ToInt32(cellHeight) == 0) 
					{
						return;
					}

					Rectangle
						cellRect = new Rectangle(
							Convert.ToInt32(x), Convert.ToInt32(y),
							Convert.ToInt32(cellWidth), Convert.ToInt32(cellHeight)
						);
					#endregion

					#region calculate image rectangle
					Rectangle
						imageRect = Rectangle.Empty;
					ImageFormat
						imgFormat = img.RawFormat;
					img = GetImageByImageAlign(img, cs.ImageAlign, cellRect, out imageRect);

					using (MemoryStream
						mem = new MemoryStream())
					{
						// MemoryBmp cannot be saved as an encoder format, so in-memory bitmaps are
						// written as BMP.
						if (imgFormat.Equals(ImageFormat.MemoryBmp)) 
							imgFormat = ImageFormat.Bmp;

						img.Save(mem, imgFormat);
						mem.Position = 0;

						ImageType t = ImageType.PNG;
						if (imgFormat.Equals(ImageFormat.Bmp) || imgFormat.Equals(ImageFormat.MemoryBmp) || imgFormat.Equals(ImageFormat.Tiff))
							t = ImageType.BMP;
						else if (imgFormat.Equals(ImageFormat.Jpeg) || imgFormat.Equals(ImageFormat.Exif))
							t = ImageType.JPG;
						else if (imgFormat.Equals(ImageFormat.Gif))
							t = ImageType.GIF;
						else if (imgFormat.Equals(ImageFormat.Png) || imgFormat.Equals(ImageFormat.Icon))
							t = ImageType.PNG;
						else if (imgFormat.Equals(ImageFormat.Wmf))
							t = ImageType.EMF;

						sheet.Shapes.AddPictureInPixel(mem, t, imageRect.X, imageRect.Y, imageRect.Width, imageRect.Height);
					}
					#endregion

					if (cs.Display == DisplayEnum.Stack)
					{
						// Stacked display indents the text past the picture, one level per 8
						// pixels; e.g. a 20-pixel image gives level 2.
						cell.IndentLevel = img.Width / pixelsInIndent;
					}
				}
			}
		}

		private Image GetImageByImageAlign(Image img, ImageAlignEnum imageAlign, Rectangle cellRect, out Rectangle imageRect)
		{
			// if image should not be drawn then return null
			if (imageAlign == ImageAlignEnum.Hide)
			{
				imageRect = Rectangle.Empty;
				return null;
			}

			// The copies below take the image's pixel format, and no Graphics draws on an indexed
			// one (a GIF's), so such an image is first copied to 32-bit ARGB.
			if ((img.PixelFormat & PixelFormat.Indexed) != 0)
			{
				img = new Bitmap(img);
			}

			switch (imageAlign)
			{
				case ImageAlignEnum.Stretch:
					imageRect = cellRect;
					Rectangle r = new Rectangle(0, 0, imageRect.Width, imageRect.Height);
					Bitmap bitmap = new Bitmap(imageRect.Width, imageRect.Height, img.PixelFormat);
					Graphics g = Graphics.FromImage(bitmap);
					try
					{
						g.DrawImage(img, r);
					}
					finally
					{
						if (g != null)
						{
							g.Dispose();
						}
					}
					return bitmap;

				case ImageAlignEnum.Tile:
					imageRect = cellRect;
					Rectangle r1 = new Rectangle(0, 0, imageRect.Width, imageRect.Height);
					Bitmap bitmap1 = new Bitmap(imageRect.Width, imageRect.Height, img.PixelFormat);
					Graphics g1 = Graphics.FromImage(bitmap1);
					try
					{
						DrawTileImage(g1, img, r1);
					}
					finally
					{
						if (g1 != null)
						{
							g1.Dispose();
						}
					}
					return bitmap1;

				case ImageAlignEnum.TileStretch:
					imageRect = cellRect;
					Rectangle r2 = new Rectangle(0, 0, imageRect.Width, imageRect.Height);
					Bitmap bitmap2 = new Bitmap(imageRect.Width, imageRect.Height, img.PixelFormat);
					Graphics g2 = Graphics.FromImage(bitmap2);
					try
					{
						DrawTileStretchImage(g2, img, r2);
					}
					finally
					{
						if (g2 != null)
						{
							g2.Dispose();
						}
					}
					return bitmap2;
			}

			imageRect = GetImageRectangle(cellRect, img, imageAlign, _grid.RightToLeft == System.Windows.Forms.RightToLeft.Yes);
			Rectangle r3 = new Rectangle(0, 0, imageRect.Width, imageRect.Height);
			var bmp = new Bitmap(imageRect.Width, imageRect.Height, img.PixelFormat);
			using (Graphics g3 = Graphics.FromImage(bmp))
			{
				if (r3.Width > 0 && r3.Height > 0)
				{
					if (imageAlign == ImageAlignEnum.Scale)
					{
						g3.DrawImage(img, r3);
					}
					else
					{
						// NOTE: from MSDN:
						// "Do not save Metaphiles to GIF, JPEG, or Bitmap files. Saving Metafile to a bitmap cause file incompatibilities. 
						// EMF can reference bitmaps external to the metafile, resulting in confusion or errors if this metafile is saved to BMP."
						// In the case of "emf" image related errors can be appeared when we try to draw image rect that
						// is bigger then the image.
						if (img is Metafile)
						{
							if (img.Width > r3.Width || img.Height > r3.Height)
							{
								// A metafile larger than the target is rasterised first so drawing
								// a partial source rectangle works.
								img = new Bitmap(img);
							}
						}

						Rectangle r = new Rectangle(0, 0, r3.Width, r3.Height);
						g3.DrawImage(img, r3, r, GraphicsUnit.Pixel);
					}
				}
			}
			return bmp;
		}

		private Rectangle GetImageRectangle(Rectangle r, Image img, ImageAlignEnum ia, bool rtl)
		{
			if (ia == ImageAlignEnum.Hide || ia == ImageAlignEnum.Stretch || ia == ImageAlignEnum.Tile || ia == ImageAlignEnum.TileStretch)
			{
				return r;
			}

			Rectangle
				rImg = r;
			Size
				szImg = img.Size;

			if (szImg.Width < rImg.Width)
				rImg.Width = szImg.Width;
			if (szImg.Height < rImg.Height)
				rImg.Height = szImg.Height;

			if (rtl)
			{
				switch (ia)
				{
					case ImageAlignEnum.LeftTop: ia = ImageAlignEnum.RightTop; break; 
					case ImageAlignEnum.LeftCenter: ia = ImageAlignEnum.RightCenter; break; 
					case ImageAlignEnum.LeftBottom: ia = ImageAlignEnum.RightBottom; break; 
					case ImageAlignEnum.RightTop: ia = ImageAlignEnum.LeftTop; break; 
					case ImageAlignEnum.RightCenter: ia = ImageAlignEnum.LeftCenter; break; 
					case ImageAlignEnum.RightBottom: ia = ImageAlignEnum.LeftBottom; break; 
				}
			}

			int
				dy = r.Height - rImg.Height,
				dx = r.Width - rImg.Width;
			switch (ia)
			{
				case ImageAlignEnum.LeftCenter: rImg.Offset(0, dy / 2); break; 
				case ImageAlignEnum.LeftBottom: rImg.Offset(0, dy); break; 
				case ImageAlignEnum.RightTop: rImg.Offset(dx, 0); break; 
				case ImageAlignEnum.RightCenter: rImg.Offset(dx, dy / 2); break; 
				case ImageAlignEnum.RightBottom: rImg.Offset(dx, dy); break; 
				case ImageAlignEnum.CenterTop: rImg.Offset(dx / 2, 0); break; 
				case ImageAlignEnum.CenterCenter: rImg.Offset(dx / 2, dy / 2); break; 
				case ImageAlignEnum.CenterBottom: rImg.Offset(dx / 2, dy); break; 
				case ImageAlignEnum.Scale:
					rImg = r;
					// Scale fits the image inside the cell keeping its aspect; e.g. a 100x50 image
					// in an 80x80 cell becomes 80x40, centred 20 pixels down.
					if (rImg.Width * szImg.Height > rImg.Height * szImg.Width)
						rImg.Width = rImg.Height * szImg.Width / szImg.Height;
					else
						rImg.Height = rImg.Width * szImg.Height / szImg.Width;
					dy = r.Height - rImg.Height;
					dx = r.Width - rImg.Width;
					rImg.Offset(dx / 2, dy / 2);
					break;
					// ignore other cases even if they are wrong
			}

			// Intersecting keeps the picture inside the cell.
			rImg.Intersect(r);
			return rImg;
		}

		private void DrawTileImage(Graphics g, Image img, Rectangle r)
		{
			using (TextureBrush tb = new TextureBrush(img))
			{
				g.FillRectangle(tb, r);
			}
		}

		private void DrawTileStretchImage(Graphics g, Image img, Rectangle r)
		{
			// if image is smaller than rectangle then just draw it
			if (r.Width < img.Width && r.Height < img.Height)
			{
				g.DrawImage(img, r);
				return;
			}

			// else use more sophisticated algorithm
			Size
				ss = new Size(Math.Min(img.Width / 3, r.Width / 3), Math.Min(img.Height / 3, r.Height / 3));

			Rectangle
				rt, ri;
			if (ss.Height > 0 && ss.Width > 0)
			{
				// top-left
				rt = new Rectangle(r.Location, ss);
				ri = new Rectangle(Point.Empty, ss);
				g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);

				// top-right
				rt.X = r.Right - ss.Width;
				ri.X = img.Width - ss.Width;
				g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);

				// bottom-left
				rt = new Rectangle(new Point(r.X, r.Bottom - ss.Height), ss);
				ri = new Rectangle(new Point(0, img.Height - ss.Height), ss);
				g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);

				// bottom-right
				rt.X = r.Right - ss.Width;
				ri.X = img.Width - ss.Width;
				g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);
			}

			// top
			if (ss.Height > 0)
			{
				rt = new Rectangle(r.X + ss.Width, r.Y, r.Width - 2 * ss.Width, ss.Height);
				ri = new Rectangle(ss.Width, 0, img.Width - 2 * ss.Width, ss.Height);
				g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);

				// bottom
				rt.Y = r.Bottom - ss.Height;
				ri.Y = img.Height - ss.Height;
				g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);
			}

			// left
			if (ss.Width > 0)
			{
				rt = new Rectangle(r.X, r.Y + ss.Height, ss.Width, r.Height - 2 * ss.Height);
				ri = new Rectangle(0, ss.Height, ss.Width, img.Height - 2 * ss.Height);
				g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);

				// right
				rt.X = r.Right - ss.Width;
				ri.X = img.Width - ss.Width;
				g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);
			}

			// center
			rt = new Rectangle(r.X + ss.Width, r.Y + ss.Height, r.Width - 2 * ss.Width, r.Height - 2 * ss.Height);
			ri = new Rectangle(ss.Width, ss.Height, img.Width - 2 * ss.Width, img.Height - 2 * ss.Height);
			g.DrawImage(img, rt, ri, GraphicsUnit.Pixel);
		}

		private bool IsRowEmpty(int row, int colStart, int colCount)
		{
			// scan through columns
			for (int c = colStart; c < colCount; c++)
			{
				// check contents: text values
				object
					d = _grid.GetData(row, c);
				// Any value with non-empty text counts as content: numbers, dates and booleans make a
				// row non-empty; null, DBNull and empty strings do not.
				if (d != null && d.ToString().Length != 0)
				{
					return false;
				}

				// and images
				if (_grid.GetCellImage(row, c) != null)
				{
					return false;
				}

				// and checkboxes
				if (_grid.IsCellCheckBox(row, c))
				{
					return false;
				}
			}

			// all cells are empty
			return true;
		}
		
		/// <summary>
		/// Generates a style name that is unique in the supplied style collection.
		/// </summary>
		/// <param name="name">Name of the grid style the new name is based on.</param>
		/// <param name="styles">Style collection where the style will be located.</param>
		/// <returns>The name itself or 'name + N' when the name is taken; a random name when no name is given.</returns>
		static private string CreateUniqueStyleName(string name, IStyleCollection styles)
		{
			if (!string.IsNullOrEmpty(name))
			{
				string
					uniqueName = name;
				int
					i = 2;
				while (styles.Contains(uniqueName))
				{
					uniqueName = name + (i++).ToString();
				}
				return uniqueName;
			}
			string
				uniqueStyleName = null;
			do
			{
				// Unnamed styles get a random hex name in braces, retried until unused in the
				// book.
				uniqueStyleName = "{" + _rnd.Next().ToString("x") + "}";
			}
			while (styles.Contains(uniqueStyleName));
			return uniqueStyleName;
		}
		static private Random _rnd = new Random();

		#endregion

		#region ** helper structures/classes
		private class SolidBrushComparer : IEqualityComparer<SolidBrush>
		{
			#region IEqualityComparer<SolidBrush> Members

			public bool Equals(SolidBrush x, SolidBrush y)
			{
				if (x == y)
				{
					return true;
				}
				if (x == null || y == null)
				{
					return false;
				}
				if (x.GetType() != y.GetType())
				{
					return false;
				}
				if (object.Equals(x.Color, y.Color))
				{
					return true;
				}
				return false;
			}

			public int GetHashCode(SolidBrush brush)
			{
				return (brush == null ? 0 : brush.GetType().GetHashCode());
			}

			#endregion
		}
		#endregion
	}
}

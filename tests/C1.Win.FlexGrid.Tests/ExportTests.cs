using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ClosedXML.Excel;
using Xunit;

// the grid draws text through libgdiplus and fontconfig, which are not safe across threads under Mono
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C1.Win.FlexGrid.Tests
{
	public class ExportTests
	{
		// header, "Total a" (node) a 10 a 20, "Total b" (node) b 30 b 40 b 50
		private static TestGrid Outline()
		{
			var grid = new TestGrid();
			grid[0, 1] = "Group";
			grid[0, 2] = "Value";
			string[] groups = { "a", "a", "b", "b", "b" };
			for (int r = 1; r < 6; r++)
			{
				grid[r, 1] = groups[r - 1];
				grid[r, 2] = r * 10;
			}
			grid.Tree.Column = 1;
			grid.Subtotal(AggregateEnum.Sum, 0, 1, 2, "Total {value}");
			return grid;
		}

		private static string Text(TestGrid grid, FileFormatEnum format, FileFlags flags)
		{
			var ms = new MemoryStream();
			grid.SaveGrid(ms, format, flags);
			Assert.True(ms.CanRead);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		[Fact]
		public void SavesTextQuotedAndIndented()
		{
			using (var grid = Outline())
			{
				grid[2, 1] = "say \"hi\", a";
				grid.Rows[6].Visible = false;
				Assert.Equal(string.Join("\r\n",
					",Group,Value",
					",  Total a,30",
					",\"say \"\"hi\"\", a\",10",
					",a,20",
					",  Total b,120",
					",b,30",
					",b,50"),
					Text(grid, FileFormatEnum.TextComma, FileFlags.IncludeFixedCells | FileFlags.VisibleOnly));
			}
		}

		[Fact]
		public void TextFlagsPickTheRowsAndTheSeparator()
		{
			using (var grid = Outline())
			{
				grid.Select(2, 1, 3, 2);
				Assert.Equal("a\t10\r\na\t20\r\n", Text(grid, FileFormatEnum.TextTab, FileFlags.SelectedRowsOnly));
				// a row holding only a number is kept, a row of nothing is left out
				grid[3, 1] = null;
				grid[6, 1] = grid[6, 2] = null;
				grid.ClipSeparators = ";|";
				Assert.Equal("  Total a;30\r\na;10\r\n;20\r\n  Total b;120\r\nb;30\r\nb;50",
					Text(grid, FileFormatEnum.TextCustom, FileFlags.ExcludeEmptyRows));
				Assert.Throws<ArgumentException>(() => grid.SaveGrid(new MemoryStream(), (FileFormatEnum)99, FileFlags.None));
			}
		}

		[Fact]
		public void SavesAWorkbookWithTypesStylesOutlineAndPanes()
		{
			using (var grid = Outline())
			{
				grid.Cols[2].Format = "N2";
				CellStyle bold = grid.Styles.Add("Bold");
				bold.Font = new Font(grid.Font, FontStyle.Bold);
				bold.BackColor = Color.Yellow;
				bold.TextAlign = TextAlignEnum.RightCenter;
				grid.SetCellStyle(2, 2, bold);
				grid.SetCellImage(5, 1, new Bitmap(8, 8));
				grid.Rows.Frozen = 1;
				grid.Rows[1].Node.Collapsed = true;
				string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
				grid.SaveExcel(file, null, FileFlags.IncludeFixedCells | FileFlags.Outline, null);
				using (var book = new XLWorkbook(file))
				{
					IXLWorksheet sheet = book.Worksheet(1);
					Assert.Equal("Sheet1", sheet.Name);
					Assert.Equal("Group", sheet.Cell(1, 2).GetString());
					Assert.Equal("Total a", sheet.Cell(2, 2).GetString());
					IXLCell cell = sheet.Cell(3, 3);
					Assert.Equal(10d, cell.GetDouble());
					Assert.Equal("#,##0.00", cell.Style.NumberFormat.Format);
					Assert.True(cell.Style.Font.Bold);
					Assert.Equal(Color.Yellow.ToArgb(), cell.Style.Fill.BackgroundColor.Color.ToArgb());
					Assert.Equal(XLAlignmentHorizontalValues.Right, cell.Style.Alignment.Horizontal);
					Assert.False(sheet.Cell(4, 3).Style.Font.Bold);
					// the collapsed node's rows are grouped and hidden, the expanded node's only grouped
					Assert.Equal(new[] { 0, 1, 1, 0, 1 }, new[] { 2, 3, 4, 5, 6 }.Select(r => sheet.Row(r).OutlineLevel));
					Assert.True(sheet.Row(3).IsHidden && sheet.Row(4).IsHidden);
					Assert.False(sheet.Row(2).IsHidden || sheet.Row(6).IsHidden);
					Assert.Equal(2, sheet.SheetView.SplitRow);
					Assert.Single(sheet.Pictures);
				}
				// with only the visible rows, the collapsed node's hidden rows are not written and its group is empty
				grid.SaveExcel(file, null, FileFlags.IncludeFixedCells | FileFlags.Outline | FileFlags.VisibleOnly, null);
				using (var book = new XLWorkbook(file))
				{
					IXLWorksheet sheet = book.Worksheet(1);
					Assert.Equal("Total b", sheet.Cell(3, 2).GetString());
					Assert.Equal(new[] { 0, 0, 1, 1, 1 }, new[] { 2, 3, 4, 5, 6 }.Select(r => sheet.Row(r).OutlineLevel));
					Assert.DoesNotContain(new[] { 2, 3, 4, 5, 6 }, r => sheet.Row(r).IsHidden);
				}
				File.Delete(file);
			}
		}

		[Fact]
		public void CellsOfEqualStylesShareOneWorkbookStyle()
		{
			using (var grid = new TestGrid())
			{
				CellStyle marked = grid.Styles.Add("Marked");
				marked.BackColor = Color.Yellow;
				marked.TextAlign = TextAlignEnum.RightCenter;
				// the exporter's cache of workbook styles for one sheet, as SaveExcel keeps it
				MethodInfo styleFromFlex = typeof(Exporter).GetMethod("StyleFromFlex", BindingFlags.NonPublic | BindingFlags.Static);
				object book = C1.Win.FlexGrid.Util.Utils.CreateBook();
				object styles = Activator.CreateInstance(styleFromFlex.GetParameters()[2].ParameterType);
				Func<object> export = () => styleFromFlex.Invoke(null, new[] { book, marked, styles, null });
				object first = export();
				// the same colour set again is a new brush; the alignment set back is a new value
				marked.BackColor = Color.Yellow;
				marked.TextAlign = TextAlignEnum.LeftCenter;
				marked.TextAlign = TextAlignEnum.RightCenter;
				Assert.Same(first, export());
				marked.BackColor = Color.Red;
				Assert.NotSame(first, export());
			}
		}

		[Fact]
		public void ExportsAPictureOfAnIndexedImage()
		{
			using (var grid = Outline())
			{
				var gif = new MemoryStream();
				new Bitmap(8, 8).Save(gif, System.Drawing.Imaging.ImageFormat.Gif);
				gif.Position = 0;
				grid.SetCellImage(5, 1, Image.FromStream(gif));
				string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
				grid.SaveExcel(file, FileFlags.None);
				using (var book = new XLWorkbook(file))
				{
					Assert.Single(book.Worksheet(1).Pictures);
				}
				File.Delete(file);
			}
		}

		[Fact]
		public void AddsOrReplacesASheetOfAnExistingWorkbook()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
			using (var grid = Outline())
			{
				grid.SaveExcel(file, FileFlags.None);
				grid.SaveExcel(file, "Copy", FileFlags.None, null);
				grid[2, 1] = "changed";
				grid.SaveExcel(file, "Copy", FileFlags.None, null);
			}
			using (var book = new XLWorkbook(file))
			{
				Assert.Equal(new[] { "Sheet1", "Copy" }, book.Worksheets.Select(s => s.Name));
				Assert.Equal("a", book.Worksheet(1).Cell(2, 1).GetString());
				Assert.Equal("changed", book.Worksheet(2).Cell(2, 1).GetString());
			}
			File.Delete(file);
		}
	}
}

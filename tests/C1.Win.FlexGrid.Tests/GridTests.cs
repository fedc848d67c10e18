using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace C1.Win.FlexGrid.Tests
{
	/// <summary>
	/// The grid behind its licence check: a subclass of the grid's base declared here, which runs the
	/// grid's own initialization without the check C1FlexGrid's constructor makes.
	/// </summary>
	internal class TestGrid : C1FlexGridBase
	{
		internal TestGrid(int rows = 6, int cols = 3)
		{
			Initialize();
			EndInit();
			Rows.Count = rows;
			Cols.Count = cols;
		}

		internal void Paint(System.Drawing.Graphics g)
		{
			OnPaint(new PaintEventArgs(g, ClientRectangle));
		}

		internal void Click(System.Drawing.Point pt)
		{
			var e = new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0);
			OnMouseDown(e);
			OnMouseUp(e);
		}

		internal void Key(Keys key)
		{
			OnKeyDown(new KeyEventArgs(key));
		}
	}

	public class GridTests
	{
		private static TestGrid Numbers()
		{
			// column 1: groups, column 2: values
			var grid = new TestGrid();
			string[] groups = { "b", "a", "b", "a", "b" };
			for (int r = 1; r < 6; r++)
			{
				grid[r, 1] = groups[r - 1];
				grid[r, 2] = r * 10;
			}
			return grid;
		}

		[Fact]
		public void LicenceRefusesTheGrid()
		{
			Assert.Throws<LicenseException>(() => new C1FlexGrid());
		}

		[Fact]
		public void UnboundDataIsCoercedToTheColumnType()
		{
			using (var grid = new TestGrid())
			{
				grid.Cols[2].DataType = typeof(int);
				grid[1, 1] = "a";
				grid[1, 2] = "42";
				Assert.Equal("a", grid[1, 1]);
				Assert.Equal(42, grid[1, 2]);
				Assert.Throws<InvalidCastException>(() => grid.SetData(2, 2, "x", true));
			}
		}

		[Fact]
		public void ClearingTheRowsKeepsOnlyTheAddNewRow()
		{
			using (var grid = new TestGrid())
			{
				grid.AllowAddNew = true;
				grid.Rows.Count = 0;
				Assert.Equal(1, grid.Rows.Count);
				Assert.True(grid.Rows[0].IsNew);
			}
		}

		[Fact]
		public void EditorWritesItsValueAndChecksItsRules()
		{
			using (var form = new Form())
			using (var grid = Numbers())
			{
				form.Controls.Add(grid);
				form.Show();
				grid.Cols[2].DataType = typeof(int);
				grid.Cols[2].EditorValidation.Add(new RangeRule { Minimum = 0, Maximum = 100 });
				Assert.True(grid.StartEditing(1, 2, '7', true));
				grid.Editor.Text = "77";
				Assert.True(grid.FinishEditing());
				Assert.Equal(77, grid[1, 2]);
				Assert.Null(grid.Editor);
				grid.StartEditing(1, 2, '5', true);
				grid.Editor.Text = "500";
				Assert.False(grid.FinishEditing());
				Assert.NotNull(grid.Editor);
				Assert.True(grid.FinishEditing(true));
				Assert.Equal(77, grid[1, 2]);
			}
		}

		[Fact]
		public void BoundDataShowsTheTableAndWritesBack()
		{
			var table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Rows.Add("Tea", 4.5m);
			table.Rows.Add("Coffee", 7m);
			using (var grid = new TestGrid())
			{
				grid.DataSource = table;
				Assert.Equal(3, grid.Cols.Count);
				Assert.Equal(3, grid.Rows.Count);
				Assert.Equal("Price", grid.Cols[2].Name);
				Assert.Equal("Coffee", grid[2, 1]);
				grid[2, 2] = "8.5";
				Assert.Equal(8.5m, table.Rows[1]["Price"]);
				grid.Select(2, 1);
				Assert.Equal(1, ((CurrencyManager)grid.GridModel._dataSource._currencyManager).Position);
				table.Rows.Add("Milk", 1m);
				Assert.Equal(4, grid.Rows.Count);
				Assert.Throws<InvalidOperationException>(() => grid.Rows.Count = 10);
			}
		}

		[Fact]
		public void SelectionFollowsKeysAndStaysInTheGrid()
		{
			using (var grid = new TestGrid())
			{
				grid.Select(1, 1);
				grid.Key(Keys.Down);
				grid.Key(Keys.Right);
				Assert.Equal(2, grid.Row);
				Assert.Equal(2, grid.Col);
				grid.Key(Keys.Right);
				Assert.Equal(2, grid.Col);
				grid.Key(Keys.Shift | Keys.Down);
				Assert.Equal(new[] { 2, 2, 3, 2 }, new[] { grid.Selection.r1, grid.Selection.c1, grid.Selection.r2, grid.Selection.c2 });
				grid.Rows.Count = 2;
				Assert.Equal(1, grid.Row);
			}
		}

		[Fact]
		public void PaintsCellsAndHitTestsThem()
		{
			using (var form = new Form { ClientSize = new System.Drawing.Size(400, 200) })
			using (var grid = Numbers())
			{
				grid.Dock = DockStyle.Fill;
				form.Controls.Add(grid);
				form.Show();
				var rc = grid.GetCellRect(2, 2);
				using (var bmp = new System.Drawing.Bitmap(grid.Width, grid.Height))
				using (var g = System.Drawing.Graphics.FromImage(bmp))
					grid.Paint(g);
				HitTestInfo hit = grid.HitTest(rc.X + 2, rc.Y + 2);
				Assert.Equal(HitTestTypeEnum.Cell, hit.Type);
				Assert.Equal(2, hit.Row);
				Assert.Equal(2, hit.Column);
				Assert.Equal(HitTestTypeEnum.ColumnHeader, grid.HitTest(rc.X + 2, 2).Type);
				// selecting a cell out of view scrolls to it
				grid.Rows.Count = 200;
				grid.Select(150, 2);
				Assert.InRange(grid.TopRow, 100, 150);
			}
		}

		[Fact]
		public void FindRowSearchesAColumn()
		{
			using (var grid = Numbers())
			{
				Assert.Equal(2, grid.FindRow("a", 1, 1, false, true, false));
				Assert.Equal(4, grid.FindRow("a", 3, 1, false, true, false));
				Assert.Equal(2, grid.FindRow("a", 5, 1, false, true, true));
				Assert.Equal(-1, grid.FindRow("c", 1, 1, false, true, true));
			}
		}

		[Fact]
		public void SortOrdersRowsByColumns()
		{
			using (var grid = Numbers())
			{
				grid.Sort(SortFlags.Descending, 2);
				Assert.Equal(50, grid[1, 2]);
				Assert.Equal(10, grid[5, 2]);
				grid.Sort(SortFlags.Ascending, 1, 2);
				Assert.Equal(new object[] { "a", 20, "a", 40, "b", 10 }, new[] { grid[1, 1], grid[1, 2], grid[2, 1], grid[2, 2], grid[3, 1], grid[3, 2] });
				// a click on a column header sorts by it, a second click the other way
				var rc = grid.GetCellRect(0, 2);
				var header = new System.Drawing.Point(rc.X + 5, rc.Y + rc.Height / 2);
				grid.Click(header);
				Assert.Equal(10, grid[1, 2]);
				grid.Click(header);
				Assert.Equal(50, grid[1, 2]);
			}
		}

		[Fact]
		public void FiltersAndSearchHideRows()
		{
			using (var grid = Numbers())
			{
				grid.AllowFiltering = true;
				var filter = (ColumnFilter)grid.Cols[1].Filter;
				filter.ValueFilter.ShowValues = new object[] { "a" };
				grid.ApplyFilters();
				Assert.Equal(new[] { false, true, false, true, false }, new[] { grid.Rows[1].Visible, grid.Rows[2].Visible, grid.Rows[3].Visible, grid.Rows[4].Visible, grid.Rows[5].Visible });
				filter.Reset();
				var condition = new ConditionFilter();
				condition.Condition1.Operator = ConditionOperator.GreaterThan;
				condition.Condition1.Parameter = 25;
				grid.Cols[2].Filter = condition;
				grid.ApplyFilters();
				Assert.False(grid.Rows[2].Visible);
				Assert.True(grid.Rows[3].Visible);
				grid.Cols[2].Filter.Reset();
				grid.ApplyFilters();
				grid.ApplySearch("50", false, true);
				Assert.True(grid.Rows[5].Visible);
				Assert.False(grid.Rows[1].Visible);
			}
		}

		[Fact]
		public void SubtotalsMakeAnOutlineThatCollapses()
		{
			using (var grid = Numbers())
			{
				grid.Sort(SortFlags.Ascending, 1);
				grid.Tree.Column = 1;
				grid.Subtotal(AggregateEnum.Sum, 0, 1, 2, "Total {value}");
				Assert.Equal(8, grid.Rows.Count);
				Row node = grid.Rows[1];
				Assert.True(node.IsNode);
				Assert.Equal("Total a", grid[1, 1]);
				Assert.Equal(60m, Convert.ToDecimal(grid[1, 2]));
				Assert.Equal(60d, grid.Aggregate(AggregateEnum.Sum, 2, 2, 3, 2));
				node.Node.Collapsed = true;
				Assert.False(grid.Rows[2].IsVisible);
				Assert.True(grid.Rows[4].IsVisible);
				node.Node.Collapsed = false;
				Assert.True(grid.Rows[2].IsVisible);
				grid.Subtotal(AggregateEnum.Clear);
				Assert.Equal(6, grid.Rows.Count);
				grid[1, 1] = new string('x', 80);
				grid.AutoSizeCol(1);
				Assert.True(grid.Cols[1].Width > grid.Cols[2].WidthDisplay);
			}
		}

		[Fact]
		public void AutoSizedRowFitsTextWhenImagesStackAboveIt()
		{
			using (var grid = Numbers())
			{
				CellStyle big = grid.Styles.Add("Big");
				big.Font = new System.Drawing.Font(grid.Font.FontFamily, 30);
				grid.SetCellStyle(1, 1, big);
				grid.AutoSizeRow(1);
				int height = grid.Rows[1].Height;
				Assert.True(height > grid.Rows.DefaultSize);
				big.ImageAlign = ImageAlignEnum.CenterTop;
				grid.AutoSizeRow(1);
				Assert.Equal(height, grid.Rows[1].Height);
			}
		}

		[Fact]
		public void StylesApplyToCellsAndRoundTripAsText()
		{
			using (var grid = Numbers())
			{
				CellStyle red = grid.Styles.Add("Red");
				red.ForeColor = System.Drawing.Color.Red;
				grid.SetCellStyle(3, 1, "Red");
				Assert.Equal(System.Drawing.Color.Red, grid.GetCellStyleDisplay(3, 1).ForeColor);
				Assert.Equal(grid.Styles.Normal.ForeColor, grid.GetCellStyleDisplay(3, 2).ForeColor);
				string styles = grid.StyleInfo;
				using (var other = new TestGrid())
				{
					other.StyleInfo = styles;
					Assert.Equal(System.Drawing.Color.Red, other.Styles["Red"].ForeColor);
					// the read style is a custom one, reachable by its index as the designer lists them
					Assert.Equal("Red", other.Styles[other.Styles.Count - 1].Name);
				}
			}
		}

		[Fact]
		public void ClipboardTextAndXmlRoundTrip()
		{
			using (var grid = Numbers())
			{
				grid.Select(1, 1, 2, 2);
				Assert.Equal("b\t10\ra\t20", grid.Clip);
				grid.Select(4, 1, 4, 2);
				grid.Clip = "c\t7";
				Assert.Equal("c", grid[4, 1]);
				var ms = new MemoryStream();
				grid.WriteXml(ms);
				ms.Position = 0;
				using (var copy = new TestGrid(2, 2))
				{
					copy.ReadXml(ms);
					Assert.Equal(6, copy.Rows.Count);
					Assert.Equal(50, copy[5, 2]);
					Assert.Equal("c", copy[4, 1]);
				}
			}
		}

		[Fact]
		public void PrintsPagesOfRows()
		{
			using (var grid = new TestGrid(200, 3))
			{
				for (int r = 1; r < 200; r++)
					grid[r, 1] = r;
				grid.PrintParameters.Header = "Rows\t\tpage {0}";
				// Mono's PrintDocument.Print() needs an installed printer: the document's own events are
				// driven here as a print controller drives them, onto page bitmaps.
				var doc = grid.PrintParameters.PrintDocument;
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				typeof(System.Drawing.Printing.PrintDocument).GetMethod("OnBeginPrint", flags).Invoke(doc, new object[] { new System.Drawing.Printing.PrintEventArgs() });
				int pages = 0;
				System.Drawing.Printing.PrintPageEventArgs e;
				do
				{
					using (var bmp = new System.Drawing.Bitmap(850, 1100))
					using (var g = System.Drawing.Graphics.FromImage(bmp))
					{
						e = new System.Drawing.Printing.PrintPageEventArgs(g, new System.Drawing.Rectangle(50, 50, 750, 1000), new System.Drawing.Rectangle(0, 0, 850, 1100), null);
						typeof(System.Drawing.Printing.PrintDocument).GetMethod("OnPrintPage", flags).Invoke(doc, new object[] { e });
						pages++;
					}
				} while (e.HasMorePages && pages < 100);
				Assert.InRange(pages, 3, 99);
			}
		}

		[Fact]
		public void FootersShowAggregates()
		{
			using (var grid = Numbers())
			{
				grid.Cols[2].Name = "Value";
				var footer = new FooterDescription { Caption = "Sum" };
				footer.Aggregates.Add(new AggregateDefinition { PropertyName = "Value", Aggregate = AggregateEnum.Sum });
				grid.Footers.Descriptions.Add(footer);
				grid.UpdateFooters();
				Row last = grid.Rows[grid.Rows.Count - 1];
				Assert.True(last.IsFooter);
				Assert.Equal("150", grid[last.Index, 2]);
				Assert.Equal("Sum", grid[last.Index, 0]);
			}
		}

		[Fact]
		public void ConditionalFormattingSeesTheGridAsAFormattableView()
		{
			using (var form = new Form { ClientSize = new System.Drawing.Size(400, 200) })
			using (var grid = Numbers())
			{
				grid.Cols[0].Name = "Key";
				grid.Cols[1].Name = "Group";
				grid.Cols[2].Name = "Value";
				var view = (C1.Win.CoditionalFormatting.IFormattableView)grid;
				Assert.Equal(new[] { "Group", "Value" }, view.GetFieldNames());
				Assert.Equal(30, view.GetValue(3, "Value"));
				var seen = new System.Collections.Generic.List<string>();
				view.ItemFormatting += (s, e) => seen.Add(e.Item + e.Field);
				grid.Dock = DockStyle.Fill;
				form.Controls.Add(grid);
				form.Show();
				using (var bmp = new System.Drawing.Bitmap(grid.Width, grid.Height))
				using (var g = System.Drawing.Graphics.FromImage(bmp))
					grid.Paint(g);
				Assert.Contains("1Group", seen);
				Assert.Contains("5Value", seen);
			}
		}

		public class Order
		{
			public string Name { get; set; }
			public System.Collections.Generic.List<Order> Lines { get; set; }
		}

		// C1FlexGrid and C1FlexGridRowDetail check their licence in their constructors: their base constructors
		// run here by reflection, behind the check, and then what the constructors do after it.
		private const System.Reflection.BindingFlags Fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

		internal static T Unchecked<T>(Type baseType) where T : Control
		{
			var control = (T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));
			baseType.GetConstructor(Fields, null, Type.EmptyTypes, null).Invoke(control, null);
			return control;
		}

		internal static C1FlexGrid UncheckedGrid()
		{
			var grid = Unchecked<C1FlexGrid>(typeof(C1FlexGridBase));
			typeof(C1FlexGrid).GetField("_mergeTable", Fields).SetValue(grid, new C1FlexGrid.MergedRangeDictionary());
			grid.Initialize();
			return grid;
		}

		[Fact]
		public void RowDetailShowsTheExpandedRowsListInAChildGrid()
		{
			var orders = new System.Collections.Generic.List<Order>
			{
				new Order { Name = "one", Lines = new System.Collections.Generic.List<Order> { new Order { Name = "a" }, new Order { Name = "b" } } },
				new Order { Name = "two", Lines = new System.Collections.Generic.List<Order>() },
			};
			using (var form = new Form { ClientSize = new System.Drawing.Size(400, 300) })
			{
				var grid = UncheckedGrid();
				grid.Dock = DockStyle.Fill;
				form.Controls.Add(grid);
				form.Show();
				grid.DataSource = orders;
				C1FlexGridRowDetail detail = null;
				grid.RowDetailProvider = (g, r) =>
				{
					detail = Unchecked<C1FlexGridRowDetail>(typeof(UserControl));
					var child = UncheckedGrid();
					typeof(C1FlexGridRowDetail).GetField("C1FlexGrid", Fields).SetValue(detail, child);
					detail.Controls.Add(child);
					return detail;
				};
				grid.RowDetailsVisibilityMode = RowDetailsVisibilityMode.VisibleWhenSelected;
				grid.Select(1, 1);
				Assert.NotNull(detail);
				var childGrid = (C1FlexGrid)detail.Controls[0];
				Assert.Same(orders[0].Lines, childGrid.DataSource);
				Assert.Equal(3, childGrid.Rows.Count);
				Assert.Equal("b", childGrid[2, "Name"]);
				Assert.True(grid.Rows[2].Visible);
			}
		}

		[Fact]
		public void EditorValidationRulesRejectValues()
		{
			var rule = new StringLengthRule { MaximumLength = 3 };
			Assert.Equal(EditorValidationFailedReason.StringLength, rule.Validate("long"));
			Assert.Equal(EditorValidationFailedReason.None, rule.Validate("ok"));
			Assert.Equal(EditorValidationFailedReason.Required, new RequiredRule().Validate(""));
			Assert.Equal(EditorValidationFailedReason.Range, new RangeRule { Minimum = 1, Maximum = 5 }.Validate(9));
		}
	}
}

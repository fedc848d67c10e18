using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.ExpressionEditor;
using Xunit;

namespace C1.Win.FlexGrid.Tests
{
	public class ExpressionColumnTests
	{
		[Fact]
		public void ExpressionColumnComputesItsCellsThroughTheExpressionEditors()
		{
			var table = new DataTable();
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("Qty", typeof(int));
			table.Rows.Add(2.5m, 4);
			table.Rows.Add(10m, 3);
			using (var grid = new TestGrid())
			{
				grid.DataSource = table;
				Column total = grid.Cols.Add();
				total.Name = "Total";
				total.Expression = "[Price] * [Qty]";
				// what C1FlexGrid does on ExpressionsAllowed and ExpressionChanged: it loads the expression
				// editors by their assembly name and registers the column's expression
				var helper = grid.GridModel.ExpressionHelper;
				helper.AttachExpressionEditor();
				Assert.Equal("C1.Win.ExpressionEditor.ExpressionEditorCollection", helper.ExpressionEditors.GetType().FullName);
				helper.UpdateExpression("Total");
				Assert.Equal(10m, Convert.ToDecimal(grid[1, "Total"]));
				Assert.Equal(30m, Convert.ToDecimal(grid[2, "Total"]));
				// an edit of the row computes it again
				grid[2, "Qty"] = 5;
				Assert.Equal(50m, Convert.ToDecimal(grid[2, "Total"]));
			}
		}

		/// <summary>
		/// A grid on a shown form, bound to an Orders table, with an expression column "Total" of [Price].
		/// </summary>
		private static C1FlexGrid OrdersGrid(Form form)
		{
			var table = new DataTable();
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("Qty", typeof(int));
			table.Rows.Add(2.5m, 4);
			var grid = GridTests.UncheckedGrid();
			grid.Dock = DockStyle.Fill;
			form.Controls.Add(grid);
			form.Show();
			grid.DataSource = table;
			Column total = grid.Cols.Add();
			total.Name = "Total";
			total.Expression = "[Price]";
			return grid;
		}

		/// <summary>
		/// The expression editor dialog the grid's editors collection shows, made behind the editor's
		/// licence check: the editor and the panel by their base constructors, then their own initialization.
		/// </summary>
		private static ExpressionEditorForm Dialog(C1FlexGrid grid)
		{
			var editor = GridTests.Unchecked<C1ExpressionEditor>(typeof(UserControl));
			editor.Initialize();
			var panel = GridTests.Unchecked<C1ExpressionEditorPanel>(typeof(C1ExpressionEditorPanel).BaseType);
			panel.Initialize();
			var dialog = new ExpressionEditorForm(editor, panel);
			var editors = grid.GridModel.ExpressionHelper.ExpressionEditors;
			editors.GetType().GetField("_form", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(editors, dialog);
			return dialog;
		}

		private static void ClickExpressionGlyph(C1FlexGrid grid, int col)
		{
			Rectangle rc = grid.GetCellRectDisplay(0, col);
			var e = new MouseEventArgs(MouseButtons.Left, 1, rc.Right - 8, rc.Top + rc.Height / 2, 0);
			foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
				typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { e });
		}

		[Fact]
		public void AClickOnTheExpressionGlyphEditsTheColumnsExpression()
		{
			using (var form = new Form { ClientSize = new Size(400, 200) })
			{
				var grid = OrdersGrid(form);
				var dialog = Dialog(grid);
				string shown = null;
				dialog.Shown += (s, e) =>
				{
					shown = dialog.Text + ": " + dialog.Expression;
					dialog.Expression = "[Price] * [Qty]";
					((Button)dialog.AcceptButton).PerformClick();
				};
				ClickExpressionGlyph(grid, grid.Cols["Total"].Index);
				Assert.Equal("Edit Expression of the Total column: [Price]", shown);
				Assert.Equal("[Price] * [Qty]", grid.Cols["Total"].Expression);
				Assert.Equal(10m, Convert.ToDecimal(grid[1, "Total"]));
			}
		}

		[Fact]
		public void AThemeAppliedToTheGridReachesTheExpressionEditorItShows()
		{
			using (var form = new Form { ClientSize = new Size(400, 200) })
			{
				var grid = OrdersGrid(form);
				var dialog = Dialog(grid);
				grid.ThemeChanged(new GridTheme { [@"C1ExpressionEditor\C1ExpressionEditorStyles\ErrorBar\BackColor"] = Color.Gold });
				Color errorBar = Color.Empty;
				dialog.Shown += (s, e) =>
				{
					errorBar = dialog.Editor.ErrorBar.BackColor;
					((Button)dialog.CancelButton).PerformClick();
				};
				ClickExpressionGlyph(grid, grid.Cols["Total"].Index);
				Assert.Equal(Color.Gold, errorBar);
				// cancelled: the column keeps its expression
				Assert.Equal("[Price]", grid.Cols["Total"].Expression);
			}
		}
	}

	/// <summary>
	/// A theme as the theme proxy reads it: values by path.
	/// </summary>
	public class GridTheme : Dictionary<string, object>
	{
		public bool HasValue(string path) { return ContainsKey(path); }
		public bool IsTreeEmpty(string path) { return !Keys.Any(k => k.StartsWith(path + "\\")); }
		public Color GetColor(string path) { return (Color)this[path]; }
		public Padding GetThickness(string path) { return (Padding)this[path]; }
		public Font GetMergedFont(string path, Font font) { return font; }
	}
}

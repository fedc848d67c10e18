using System;
using System.Data;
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
	}
}

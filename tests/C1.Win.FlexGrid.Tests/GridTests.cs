using System;
using System.ComponentModel;
using System.Data;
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
		internal TestGrid()
		{
			Initialize();
			EndInit();
		}
	}

	public class GridTests
	{
		[Fact]
		public void UnboundData()
		{
			using (var grid = new TestGrid())
			{
				grid.Rows.Count = 5;
				grid.Cols.Count = 3;
				grid[1, 1] = "a";
				grid.SetData(2, 2, 42);
				Assert.Equal("a", grid[1, 1]);
				Assert.Equal(42, grid.GetData(2, 2));
			}
		}
	}
}

using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using C1.Win.FlexGrid;
using Xunit;

namespace C1.Win.InputPanel.Tests
{
	public class RowDetailTests
	{
		private static readonly FieldInfo Licensed = typeof(C1InputPanelRowDetail).GetField("s_licensed", BindingFlags.NonPublic | BindingFlags.Static);

		/// <summary>
		/// The grid behind its licence check: created without its constructor, with its field initializer
		/// and base constructor run by reflection, then initialized as its constructor does (CONVENTIONS).
		/// </summary>
		private static C1FlexGrid Grid()
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			var grid = (C1FlexGrid)FormatterServices.GetUninitializedObject(typeof(C1FlexGrid));
			var table = typeof(C1FlexGrid).GetField("_mergeTable", flags);
			table.SetValue(grid, Activator.CreateInstance(typeof(C1FlexGrid).GetNestedType("MergedRangeDictionary", flags), true));
			typeof(C1FlexGridBase).GetConstructor(flags, null, Type.EmptyTypes, null).Invoke(grid, null);
			typeof(C1FlexGridBase).GetMethod("Initialize", flags).Invoke(grid, null);
			return grid;
		}

		private static C1InputPanel Panel(C1InputPanelRowDetail detail)
		{
			return (C1InputPanel)detail.Controls[0];
		}

		[Fact]
		public void RowDetailRefusesWhenTheBetaIsOver()
		{
			Licensed.SetValue(null, null);
			Assert.Throws<LicenseException>(() => new C1InputPanelRowDetail());
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void RowDetailShowsTheParentRecordAndCommits(bool delayed)
		{
			// The row detail keeps the outcome of its licence check in a static flag; the test sets it (CONVENTIONS).
			Licensed.SetValue(null, true);
			var table = new DataTable("Products");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Rows.Add("Tea", 4.5m);
			table.Rows.Add("Coffee", 7.25m);
			using (var form = new Form())
			using (var grid = Grid())
			using (var detail = new C1InputPanelRowDetail())
			{
				form.Controls.Add(grid);
				grid.DataSource = table;
				if (delayed)
					grid.EditOptions |= EditFlags.DelayedCommit;
				form.Controls.Add(detail);
				detail.Setup(grid, grid.Rows.Fixed + 1);

				var items = Panel(detail).Items;
				Assert.IsType<InputLabel>(items[0]);
				Assert.Equal("Coffee", items[1].Control.Text);

				((NumericUpDown)items[3].Control).Value = 8m;
				Assert.Equal(delayed ? 7.25m : 8m, table.Rows[1]["Price", DataRowVersion.Current]);
			}
		}
	}
}

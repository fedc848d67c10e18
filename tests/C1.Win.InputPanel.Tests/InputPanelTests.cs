using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace C1.Win.InputPanel.Tests
{
	public class InputPanelTests
	{
		private static void AssertAligned(C1InputPanel panel)
		{
			Assert.Equal(panel.Items.Count, panel.Element.Children.Count);
			for (int i = 0; i < panel.Items.Count; i++)
				Assert.Same(panel.Items[i].Control.Tag, panel.Element.Children[i]);
		}

		private static DataTable Products()
		{
			var table = new DataTable("Products");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("Count", typeof(int));
			table.Rows.Add("Tea", 4.5m, 3);
			table.Rows.Add("Coffee", 7.25m, 5);
			return table;
		}

		[Fact]
		public void CollectionKeepsElementsAlignedAndFindsByName()
		{
			using (var panel = new C1InputPanel())
			{
				var a = new InputLabel { Name = "a" };
				var b = new InputTextBox { Name = "b" };
				var c = new InputCheckBox { Name = "c" };
				panel.Items.Add(a);
				panel.Items.Add(c);
				panel.Items.Insert(1, b);
				AssertAligned(panel);
				Assert.Same(b, panel.Items["b"]);
				Assert.Equal(2, panel.Items.IndexOf("c"));
				Assert.Null(panel.Items["x"]);

				panel.Items.Remove("a");
				AssertAligned(panel);
				Assert.False(panel.Items.Contains("a"));

				var d = new InputButton { Name = "d" };
				panel.Items[0] = d;
				AssertAligned(panel);
				Assert.Same(d, panel.Items[0]);

				panel.Items.Remove("missing");
				Assert.Equal(2, panel.Items.Count);

				panel.Items.Clear(false);
				Assert.Empty(panel.Element.Children);
			}
		}

		[Fact]
		public void CollectionRejectsOtherObjects()
		{
			using (var panel = new C1InputPanel())
			{
				Assert.Throws<ArgumentException>(() => ((IList)panel.Items).Add("text"));
				Assert.Throws<ArgumentException>(() => ((IList)panel.Items).Add(null));
			}
		}

		[Fact]
		public void CultureAndReadOnlyReachNestedItems()
		{
			using (var panel = new C1InputPanel())
			{
				var date = new InputDatePicker();
				var text = new InputTextBox();
				var combo = new InputComboBox();
				combo.Items.Add(new InputOption { Text = "one" });
				panel.Items.Add(date);
				panel.Items.Add(text);
				panel.Items.Add(combo);

				panel.CultureInfo = new CultureInfo("de-DE");
				Assert.Equal("dd.MM.yyyy", ((DateTimePicker)date.Control).CustomFormat);

				panel.ReadOnly = true;
				Assert.True(((TextBox)text.Control).ReadOnly);
				Assert.False(combo.Control.Enabled);
				panel.ReadOnly = false;
				Assert.False(((TextBox)text.Control).ReadOnly);
			}
		}

		[Fact]
		public void BoundPanelShowsTheRecordAndCommitsEdits()
		{
			var table = Products();
			using (var form = new Form())
			using (var panel = new C1InputPanel())
			{
				form.Controls.Add(panel);
				panel.DataSource = table;
				Assert.IsType<InputGroupHeader>(panel.Items[0]);
				Assert.IsType<InputDataNavigator>(panel.Items[1]);
				Assert.IsType<InputSeparator>(panel.Items[2]);
				Assert.Equal("Products", panel.Items[0].Text);
				AssertAligned(panel);

				var name = (InputTextBox)panel.Items[4];
				var price = (InputNumericBox)panel.Items[6];
				Assert.Equal("Tea", name.Control.Text);

				var manager = (CurrencyManager)panel.BindingContext[table];
				manager.Position = 1;
				Assert.Equal("Coffee", name.Control.Text);
				Assert.Equal(7.25m, ((NumericUpDown)price.Control).Value);

				int committed = 0;
				price.ChangeCommitted += (s, e) => committed++;
				((NumericUpDown)price.Control).Value = 8m;
				Assert.Equal(8m, table.Rows[1]["Price"]);
				Assert.Equal(1, committed);
			}
		}

		[Fact]
		public void ValueTheFieldCannotTakeIsNotCommitted()
		{
			var table = Products();
			using (var form = new Form())
			using (var panel = new C1InputPanel())
			{
				form.Controls.Add(panel);
				var count = new InputTextBox { DataField = "Count" };
				panel.Items.Add(count);
				count.DataSource = table;
				int committed = 0;
				count.ChangeCommitted += (s, e) => committed++;

				count.Control.Text = "many";
				typeof(Control).GetMethod("OnValidated", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(count.Control, new object[] { EventArgs.Empty });
				Assert.Equal(3, table.Rows[0]["Count"]);
				Assert.Equal("3", count.Control.Text);
				Assert.Equal(0, committed);
			}
		}

		[Fact]
		public void SavedItemsLoadBack()
		{
			string file = Path.GetTempFileName();
			try
			{
				using (var panel = new C1InputPanel())
				{
					panel.Items.Add(new InputLabel { Name = "caption", Text = "Name", Width = 80 });
					panel.Items.Add(new InputTextBox { Name = "name", DataField = "Name", Break = true });
					panel.Save(file);
				}
				using (var panel = new C1InputPanel())
				{
					panel.Load(file);
					Assert.Equal(2, panel.Items.Count);
					Assert.IsType<InputLabel>(panel.Items[0]);
					Assert.Equal("Name", panel.Items["caption"].Text);
					Assert.Equal(80, panel.Items[0].Width);
					Assert.Equal("Name", panel.Items["name"].DataField);
					Assert.True(panel.Items[1].Break);
					AssertAligned(panel);
				}
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}

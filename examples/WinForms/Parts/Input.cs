using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.InputPanel;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.InputPanel (021): an input panel bound to a table creates an editor for each field, shows the
		/// current record, moves through the records and writes an edited value back.
		/// </summary>
		[Part("input")]
		private static int Input(string[] args)
		{
			var table = new DataTable("Products");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("InStock", typeof(bool));
			table.Columns.Add("Added", typeof(DateTime));
			table.Rows.Add("Tea", 4.5m, true, new DateTime(2020, 3, 1));
			table.Rows.Add("Coffee", 7.25m, false, new DateTime(2020, 5, 12));

			var form = new Form { Text = "C1.Win.Input", ClientSize = new Size(420, 300) };
			var panel = new C1InputPanel { Dock = DockStyle.Fill };
			form.Controls.Add(panel);
			panel.DataSource = table;
			foreach (InputComponent item in panel.Items)
				Console.WriteLine("{0,-20} {1}", item.GetType().Name, item.Text);

			var manager = (CurrencyManager)panel.BindingContext[table];
			manager.Position = 1;
			var price = (InputNumericBox)panel.Items[6];
			Console.WriteLine("record 2: {0}, {1}", panel.Items[4].Text, ((NumericUpDown)price.Control).Value);
			price.ChangeCommitted += (s, e) => Console.WriteLine("committed price: " + table.Rows[1]["Price"]);
			((NumericUpDown)price.Control).Value = 6.75m;
			ShowForm(form);
			return 0;
		}
	}
}

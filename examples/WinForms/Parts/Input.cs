using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.InputPanel;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.Input (020) and C1.Win.InputPanel (021): the licensed input controls and the grid row detail refuse to start (the beta of
		/// this 2020 build is over); a C1TextBox keeps its value in step with a field, checked by post-validation with
		/// the error shown; an input panel bound to the table creates an editor for each field, shows the current
		/// record, moves through the records and writes an edited value back.
		/// </summary>
		[Part("input")]
		private static int Input(string[] args)
		{
			foreach (var create in new Func<Control>[] { () => new C1Label(), () => new C1NumericEdit(), () => new C1MaskedTextBox(), () => new C1.Win.FlexGrid.C1InputPanelRowDetail() })
			{
				try
				{
					create();
				}
				catch (LicenseException ex)
				{
					Console.WriteLine("licence: " + ex.Message);
				}
			}

			var table = new DataTable("Products");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("InStock", typeof(bool));
			table.Columns.Add("Added", typeof(DateTime));
			table.Rows.Add("Tea", 4.5m, true, new DateTime(2020, 3, 1));
			table.Rows.Add("Coffee", 7.25m, false, new DateTime(2020, 5, 12));

			var form = new Form { Text = "C1.Win.Input", ClientSize = new Size(420, 320) };
			var errors = new ErrorProvider();
			var price = new C1TextBox { Dock = DockStyle.Top, DataType = typeof(decimal) };
			form.Controls.Add(price);
			price.DataSource = table;
			price.DataMember = "Price";
			price.ErrorInfo.ErrorProvider = errors;
			price.PostValidation.Intervals.Add(0m, 100m);
			price.ErrorInfo.ErrorAction = ErrorAction.None;
			price.ValidationError += (s, e) => Console.WriteLine("{0}: {1}", e.Reason, e.ErrorInfo.ErrorMessage);
			price.Text = "250";
			Console.WriteLine("rejected: {0}, value still {1}, error shown: {2}", price.Text, price.Value, errors.GetError(price));
			price.Text = "5.5";
			Console.WriteLine("price: {0}, row: {1}", price.Value, table.Rows[0]["Price"]);

			var panel = new C1InputPanel { Dock = DockStyle.Fill };
			form.Controls.Add(panel);
			panel.BringToFront();
			panel.DataSource = table;
			foreach (InputComponent item in panel.Items)
				Console.WriteLine("{0,-20} {1}", item.GetType().Name, item.Text);

			var manager = (CurrencyManager)panel.BindingContext[table];
			manager.Position = 1;
			var numeric = (InputNumericBox)panel.Items[6];
			Console.WriteLine("record 2: {0}, {1}", panel.Items[4].Text, ((NumericUpDown)numeric.Control).Value);
			numeric.ChangeCommitted += (s, e) => Console.WriteLine("committed price: " + table.Rows[1]["Price"]);
			((NumericUpDown)numeric.Control).Value = 6.75m;
			ShowForm(form);
			return 0;
		}
	}
}

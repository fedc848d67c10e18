using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using C1.ExpressionEditor.Engine;
using C1.Win.ExpressionEditor;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.ExpressionEditor (008): the engine evaluates an expression over a table's rows and reports a
		/// wrong one with its position; the editor control's licence check (beta ended) refuses, as the code has it.
		/// </summary>
		[Part("expression")]
		private static int Expression(string[] args)
		{
			var table = new DataTable("Orders");
			table.Columns.Add("Product", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("Qty", typeof(int));
			table.Rows.Add("Tea", 4.5m, 3);
			table.Rows.Add("Coffee", 7.25m, 2);
			string expression = args.Length > 0 ? args[0] : "[Price] * [Qty]";

			var editors = new ExpressionEditorCollection { DataSource = table };
			editors.Update("Total", expression);
			editors.Update("Wrong", "[Price] * ");
			var error = editors.Check("Wrong");
			Console.WriteLine("'[Price] * ': {0} at {1}", error.Message, error.Position);
			foreach (DataRowView row in table.DefaultView)
			{
				editors.ItemContext = row;
				Console.WriteLine("{0}: {1} = {2}", row["Product"], expression, editors.Evaluate("Total"));
			}

			// the beta nag is modal: with EXAMPLES_CLOSE_MS it closes by itself
			int ms;
			var timer = new Timer { Interval = int.TryParse(Environment.GetEnvironmentVariable("EXAMPLES_CLOSE_MS"), out ms) ? Math.Max(1, ms) : int.MaxValue };
			timer.Tick += delegate { foreach (Form f in Application.OpenForms) f.Close(); };
			timer.Start();
			try
			{
				ShowForm(new ExpressionEditorForm { Expression = expression });
			}
			catch (LicenseException ex)
			{
				Console.WriteLine("editor: " + ex.Message);
			}
			timer.Stop();
			return 0;
		}
	}
}

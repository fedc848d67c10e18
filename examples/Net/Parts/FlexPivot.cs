using System;
using System.Data;
using System.Linq;
using C1.FlexPivot;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>
        /// 041's engine: sums sales by region (rows) and year (columns) with subtotals and prints the pivot table; with
        /// FOLDER NAME ROWFIELD VALUEFIELD it pivots a table or query that the workbench imported into a workspace folder.
        /// </summary>
        [Part("FlexPivot")]
        private static int FlexPivot(string[] args)
        {
            // Subtotal rows are printed together with the data rows.
            var engine = new C1FlexPivotEngine { ShowTotalsRows = ShowTotals.Subtotals };
            if (args.Length >= 4)
            {
                // The folder must already hold what the workbench imported; args[1] names the
                // table or query inside it.
                engine.Workspace.Init(args[0]);
                engine.ConnectDataEngine(args[1]);
                engine.RowFields.Add(args[2]);
                engine.ValueFields.Add(args[3]);
            }
            else
            {
                var t = new DataTable();
                t.Columns.Add("Region", typeof(string));
                t.Columns.Add("Product", typeof(string));
                t.Columns.Add("Year", typeof(int));
                t.Columns.Add("Sales", typeof(double));
                // A fixed seed gives the same sales on every run, so outputs can be compared.
                var rnd = new Random(1);
                // 2 regions × 2 products × 2 years gives 8 rows, with sales from 1 to 99.
                foreach (var region in new[] { "East", "West" })
                    foreach (var product in new[] { "Apples", "Pears" })
                        foreach (var year in new[] { 2020, 2021 })
                            t.Rows.Add(region, product, year, rnd.Next(1, 100));
                engine.DataSource = t.DefaultView;
                // BeginUpdate and EndUpdate group the four field changes, so the view is computed
                // after all of them are in place.
                engine.BeginUpdate();
                engine.RowFields.Add("Region");
                engine.RowFields.Add("Product");
                engine.ColumnFields.Add("Year");
                engine.ValueFields.Add("Sales");
                engine.EndUpdate();
            }
            // Read after the fields are set, so the table holds the computed pivot.
            var table = engine.FlexPivotTable;
            Console.WriteLine(engine.GetViewTitle());
            Console.WriteLine(string.Join("\t", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            foreach (DataRow row in table.Rows)
                Console.WriteLine(string.Join("\t", row.ItemArray));
            Console.WriteLine(engine.ViewDefinition);
            return 0;
        }
    }
}

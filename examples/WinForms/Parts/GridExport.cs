using System;
using System.ComponentModel;
using C1.Win.FlexGrid;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.FlexGrid's exporter (014): fills a grid and saves it as CSV and as an .xlsx workbook (ARGS: the folder,
		/// by default the current one). The grid's beta ended on 2020-12-31: C1FlexGrid refuses to start with its
		/// LicenseException, which is printed; the export runs in the grid's tests, behind the check.
		/// </summary>
		[Part("grid-export")]
		private static int GridExport(string[] args)
		{
			string folder = args.Length > 0 ? args[0] : ".";
			try
			{
				using (var grid = new C1FlexGrid { Rows = { Count = 4 }, Cols = { Count = 3 } })
				{
					for (int r = 1; r < 4; r++)
					{
						grid[r, 1] = "item " + r;
						grid[r, 2] = r * 1.5;
					}
					grid.SaveGrid(System.IO.Path.Combine(folder, "grid.csv"), FileFormatEnum.TextComma, FileFlags.IncludeFixedCells);
					grid.SaveExcel(System.IO.Path.Combine(folder, "grid.xlsx"), FileFlags.IncludeFixedCells);
					Console.WriteLine("saved grid.csv and grid.xlsx in " + folder);
				}
			}
			catch (LicenseException ex)
			{
				Console.WriteLine(ex.LicensedType.Name + " refused: " + ex.Message);
			}
			return 0;
		}
	}
}

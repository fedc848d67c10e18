using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.FlexGrid;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// C1.Win.FlexGrid (011, 015): the grid and its row-detail panel. Their beta ended on 2020-12-31, so both
		/// refuse to start with their LicenseException; the form shows that refusal.
		/// </summary>
		[Part("grid")]
		private static int Grid(string[] args)
		{
			var form = new Form { Text = "C1FlexGrid", ClientSize = new Size(420, 260) };
			foreach (var create in new Func<Control>[] { () => new C1FlexGrid { Dock = DockStyle.Fill }, () => new C1FlexGridRowDetail() })
			{
				try
				{
					form.Controls.Add(create());
				}
				catch (LicenseException ex)
				{
					Console.WriteLine(ex.LicensedType.Name + " refused: " + ex.Message);
					form.Controls.Add(new Label { Dock = DockStyle.Top, AutoSize = true, Text = ex.LicensedType.Name + " refused to start: " + ex.Message });
				}
			}
			ShowForm(form);
			return 0;
		}
	}
}

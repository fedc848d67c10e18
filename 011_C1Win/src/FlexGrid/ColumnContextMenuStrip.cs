using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Themes.Shared;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The context menu of a column header (sort, hide, auto-size; the list of columns over fixed
	/// columns), coloured by the grid's theme.
	/// </summary>
	internal class ColumnContextMenuStrip : ContextMenuStrip
	{
		/// <summary>
		/// Takes the menu colours and font of a theme, under a path.
		/// </summary>
		internal void ApplyTheme(object theme, string path)
		{
			if (theme == null)
			{
				ResetStyles();
				return;
			}
			var tp = new C1ThemeProxy(theme);
			BackColor = tp.GetColor(path + "\\BackColor", SystemColors.Menu);
			ForeColor = tp.GetColor(path + "\\ForeColor", SystemColors.MenuText);
		}

		/// <summary>
		/// Goes back to the system colours.
		/// </summary>
		internal void ResetStyles()
		{
			ResetBackColor();
			ResetForeColor();
		}
	}
}

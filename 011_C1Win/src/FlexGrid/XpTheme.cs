using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Whether the system draws controls with visual styles (themed headers and buttons).
	/// </summary>
	internal static class XpTheme
	{
		internal static bool Enabled
		{
			get { return Application.RenderWithVisualStyles; }
		}
	}
}

using System;
using C1.Win.Themes;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The theme provider of the group panel: its default (empty) theme is a <see cref="GroupPanelStyles"/>.
	/// </summary>
	internal class GroupPanelThemeProvider : BaseThemeProvider
	{
		protected override void CreateEmptyTheme()
		{
			EmptyTheme = new GroupPanelStyles(this);
		}
	}
}

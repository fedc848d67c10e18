using System;
using System.Drawing;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The theme of the group panel: its common style, with the values a theme starts from.
	/// </summary>
	internal class GroupPanelStyles : C1.Win.Themes.BaseStyle
	{
		internal GroupPanelStyles(BaseThemeProvider provider)
			: base(provider, "GroupPanelStyles")
		{
			Common = new GroupPanelCommonStyle("Common")
			{
				ThemeProvider = provider,
				BackColor = SystemColors.Control,
				ForeColor = SystemColors.ControlText,
				DragMarkerColor = Color.Blue,
				Font = SystemFonts.DefaultFont,
				Margins = new Thickness(2),
				Padding = new Thickness(4, 2, 4, 2)
			};
			Common.Hot.BackColor = SystemColors.ControlLight;
			Common.Hot.ForeColor = SystemColors.ControlText;
			Common.Disabled.BackColor = SystemColors.Control;
			Common.Disabled.ForeColor = SystemColors.GrayText;
		}

		/// <summary>The common style of the panel's elements.</summary>
		internal GroupPanelCommonStyle Common { get; private set; }

		protected override C1.Win.Themes.BaseStyle DefaultStyle
		{
			get { return null; }
		}

		public override C1.Win.Themes.BaseStyle Clone()
		{
			return new GroupPanelStyles(ThemeProvider);
		}
	}
}

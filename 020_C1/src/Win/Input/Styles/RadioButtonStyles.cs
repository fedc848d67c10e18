/*
 * Radio-button theme styles that add nothing to the shared check-box base beyond their own name
 * and the root "C1Input\C1RadioButton". Clone rebuilds the styles from the provider and copies the
 * stored values.
 */
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Input.Theming;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
	public class RadioButtonStyles : CheckBoxBaseStyles
	{
		#region Constructors

		internal RadioButtonStyles(RadioButtonThemeProvider provider) : base(provider, "RadioButtonStyles", @"C1Input\C1RadioButton")
		{
		}

		#endregion

		#region Overrides

		#region ** properties & methods

		public override BaseStyle Clone()
		{
			var temp = new RadioButtonStyles((RadioButtonThemeProvider)ThemeProvider);
			temp.Copy(this);
			return temp;
		}

		#endregion

		#endregion
	}
}

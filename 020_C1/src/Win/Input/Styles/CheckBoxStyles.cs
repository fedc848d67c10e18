/*
 * Declares the check box style set, passing a fixed name and the C1Input\\C1CheckBox root to its
 * base type; Clone reconstructs, then applies Copy(this).
 */
using C1.Win.Themes;
using C1.Win.Input.Localization;
using C1.Win.Input.Theming;

namespace C1.Win.Input.Styles
{
    public class CheckBoxStyles : CheckBoxBaseStyles
    {
        internal CheckBoxStyles(CheckBoxThemeProvider provider)
            : base(provider, "CheckBoxStyles", "C1Input\\C1CheckBox")
        {
        }

        public override BaseStyle Clone()
        {
            CheckBoxStyles s = new CheckBoxStyles((CheckBoxThemeProvider)ThemeProvider);
            s.Copy(this);
            return s;
        }
    }
}

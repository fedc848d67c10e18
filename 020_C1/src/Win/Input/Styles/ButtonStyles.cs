/*
 * Declares the button style set by handing its base type a fixed name, the C1Input\\C1Button root
 * and ten styled property descriptors: padding, margins, border, font, corners and five state
 * styles. Clones are built through the same constructor.
 */
using C1.Win.Input.Localization;
using C1.Win.Input.Theming;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    public class ButtonStyles : ButtonBaseStyles
    {
        internal ButtonStyles(ButtonThemeProvider provider)
            : base(provider, "ButtonStyles", "C1Input\\C1Button",
                new StyledPropertyInfo("Padding", typeof(Framework.Thickness)),
                new StyledPropertyInfo("Margins", typeof(Framework.Thickness)),
                new StyledPropertyInfo("Border", typeof(Framework.Thickness)),
                new StyledPropertyInfo("Font", typeof(System.Drawing.Font)),
                new StyledPropertyInfo("Corners", typeof(Framework.Corners)),
                new StyledPropertyInfo("Default", typeof(StateElementStyle)),
                new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
                new StyledPropertyInfo("Pressed", typeof(StateElementStyle)),
                new StyledPropertyInfo("HotPressed", typeof(StateElementStyle)),
                new StyledPropertyInfo("Disabled", typeof(StateElementStyle)))
        {
        }

        public override BaseStyle Clone()
        {
            // The cast throws InvalidCastException if ThemeProvider is not a ButtonThemeProvider.
            // The new instance starts from constructor state, and only then is Copy(this) applied
            // to it.
            ButtonStyles s = new ButtonStyles((ButtonThemeProvider)ThemeProvider);
            s.Copy(this);
            return s;
        }
    }
}

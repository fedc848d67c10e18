/*
 * Theme styles for the numeric edit control: the text box set of padding, margins, border, font
 * and five states, plus a Button style typed as ItemStyle. The constructor registers ten styled
 * properties with TextBoxStyles, then creates the Button child under C1Input\C1NumericEdit\Button
 * with a callback to the default theme's Button. Clone rebuilds an instance on the same provider
 * and copies values into it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Input.Theming;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Contains properties for the <see cref="C1.Win.C1Input.C1NumericEdit"/> control.
    /// </summary>
    public class NumericEditStyles : TextBoxStyles
    {
        internal NumericEditStyles(NumericEditThemeProvider provider) : base(provider, "NumericEditStyles", @"C1Input\C1NumericEdit",
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("Font", typeof(Font)),
            new StyledPropertyInfo("Default", typeof(StateElementStyle)),
            new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
            new StyledPropertyInfo("Focused", typeof(StateElementStyle)),
            new StyledPropertyInfo("Readonly", typeof(StateElementStyle)),
            new StyledPropertyInfo("Disabled", typeof(StateElementStyle)),
            new StyledPropertyInfo("Button", typeof(ItemStyle))
            )
        {
            // Runs after TextBoxStyles has set Root, so the path is C1Input\C1NumericEdit\Button.
            Button = new ItemStyle(provider, "Button", Root + @"\Button", () => ((NumericEditStyles)DefaultStyle).Button);
        }

        /// <summary>
        /// Gets or sets styles (font, color, etc.) to be used when paint the button element.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Button
        {
            get => (ItemStyle)GetProperty("Button");
            set => SetProperty(value, "Button");
        }

        /// <summary>
        /// Button is written by the designer only when the child is not at its default.
        /// </summary>
        protected bool ShouldSerializeButton()
        {
            return !Button.IsDefault;
        }

        protected void ResetButton()
        {
            ((BaseStyle)Button).Reset();
        }

        /// <summary>
        /// <para>Creates an exact copy of this style.</para>
        /// </summary>
        /// <returns>A copy of this style</returns>
        public override BaseStyle Clone()
        {
            // The provider cast requires a NumericEditThemeProvider; Copy then overwrites the
            // fresh instance's values with this one's.
            NumericEditStyles rv = new NumericEditStyles((NumericEditThemeProvider)ThemeProvider);
            rv.Copy(this);
            return rv;
        }
    }
}

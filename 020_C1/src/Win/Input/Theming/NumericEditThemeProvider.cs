using System.Drawing;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Input.Utils;
using C1.Win.Themes;

namespace C1.Win.Input.Theming
{
    /// <summary>
    /// Default look of the numeric edit: the text box colours, and system button colours for the spin
    /// buttons.
    /// </summary>
    internal class NumericEditThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            // The theme is assigned to EmptyTheme only after every fill has run.
            NumericEditStyles theme = new NumericEditStyles(this);
            TextBoxThemeProviderHelper.FillTextBoxTheme(theme);
            // The spin buttons take the item colours, not the text box ones.
            TextBoxThemeProviderHelper.FillItemStyle(theme.Button);
            this.EmptyTheme = theme;
        }
    }

    /// <summary>
    /// Default look of the combo box: the text box colours, a drop-down in menu colours, and menu
    /// colours for its items.
    /// </summary>
    internal class ComboBoxThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            ComboBoxStyles theme = new ComboBoxStyles(this);
            TextBoxThemeProviderHelper.FillTextBoxTheme(theme);

            Styles.DropDownStyle dropDown = theme.DropDown;
            dropDown.BackColor = SystemColors.Window;
            // A one-pixel border in ActiveBorder around the drop-down.
            dropDown.Border = new Thickness(1);
            dropDown.BorderColor = SystemColors.ActiveBorder;

            TextBoxThemeProviderHelper.FillItemStyle(theme.Item);
            this.EmptyTheme = theme;
        }
    }

    /// <summary>
    /// The state colours the text box based providers share.
    /// </summary>
    internal static class TextBoxThemeProviderHelper
    {
        internal static void FillTextBoxTheme(TextBoxStyles theme)
        {
            theme.Padding = new Thickness(3);
            theme.Margins = new Thickness(0);
            theme.Border = new Thickness(1);

            // Default, Hot and Focused differ only in border colour. Readonly and Disabled share
            // the Control background and keep WindowText.
            Fill(theme.Default, SystemColors.Window, SystemColors.WindowText, Consts.DefaultTextBoxBorderColor);
            Fill(theme.Hot, SystemColors.Window, SystemColors.WindowText, Consts.HotTextBoxBorderColor);
            Fill(theme.Focused, SystemColors.Window, SystemColors.WindowText, SystemColors.Highlight);
            Fill(theme.Readonly, SystemColors.Control, SystemColors.WindowText, Consts.DefaultTextBoxBorderColor);
            Fill(theme.Disabled, SystemColors.Control, SystemColors.WindowText, Consts.DisabledTextBoxBorderColor);
        }

        internal static void FillItemStyle(ItemStyle item)
        {
            Fill(item.Default, SystemColors.Control, SystemColors.ControlText, SystemColors.ActiveBorder);
            Fill(item.Hot, SystemColors.GradientInactiveCaption, SystemColors.ControlText, SystemColors.Highlight);
            Fill(item.Pressed, SystemColors.GradientActiveCaption, SystemColors.ControlText, SystemColors.HotTrack);
            // Disabled items differ in both background and text colour, with greyed text.
            Fill(item.Disabled, SystemColors.ScrollBar, SystemColors.ControlDark, SystemColors.ActiveBorder);
        }

        /// <summary>
        /// Only these three colours are set; the style's other properties are left as they are.
        /// </summary>
        private static void Fill(StateElementStyle style, Color back, Color fore, Color border)
        {
            style.BackColor = back;
            style.ForeColor = fore;
            style.BorderColor = border;
        }
    }
}

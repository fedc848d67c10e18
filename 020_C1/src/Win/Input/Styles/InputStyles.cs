using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;

using C1.Framework;
using C1.Win.Themes;
using C1.Win.Input.Theming;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The control style which contains theming property for all the descendant classes.
    /// </summary>
    public abstract class InputStyles : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Base for every input control style. Subclasses pass the full list of styled properties,
        /// so each property they expose through GetProperty and SetProperty must be declared in
        /// that list.
        /// </summary>
        internal InputStyles(BaseThemeProvider provider, string name, string root, params StyledPropertyInfo[] props) : base(provider, name, props)
        {
            // Root is the path that nested state styles add their names to, so it has to be set
            // before any subclass builds its child styles.
            Root = root;
            // Starting values. ShouldSerialize compares against the theme's default style, so
            // these only reach the designer file when they differ from that default.
            Padding = Thickness.Empty;
            Margins = Thickness.Empty;
            Font = null;
        }

        /// <summary>
        /// It allows you to set the space between the element boundaries and it's content.
        /// </summary>
        [C1Description("Style.Padding", "The thickness of the padding between the element edges and its content.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Padding
        {
            get => (Thickness)GetProperty("Padding");
            set => SetProperty(value, "Padding");
        }

        protected bool ShouldSerializePadding()
        {
            // Padding is written by the designer only when it differs from the theme default.
            // DefaultStyle is null when there is no theme provider, so this cast and member access
            // need a provider.
            return !Equals(Padding, ((InputStyles)DefaultStyle).Padding);
        }

        protected void ResetPadding()
        {
            // Reset copies the theme default's value instead of clearing it, so the reset value
            // tracks the current default theme.
            Padding = ((InputStyles)DefaultStyle).Padding;
        }

        /// <summary>
        /// It allows you to set the space around the element.
        /// </summary>
        [C1Description("Style.Margins", "The thickness of the margins around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Thickness Margins
        {
            get => (Thickness)GetProperty("Margins");
            set => SetProperty(value, "Margins");
        }

        protected bool ShouldSerializeMargins()
        {
            return !Equals(Margins, ((InputStyles)DefaultStyle).Margins);
        }

        protected void ResetMargins()
        {
            Margins = ((InputStyles)DefaultStyle).Margins;
        }

        /// <summary>
        /// It allows you to set the font used to paint the element text.
        /// </summary>
        [C1Description("Style.Font", "The text font of the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font Font
        {
            get => (Font)GetProperty("Font");
            set => SetProperty(value, "Font");
        }

        protected bool ShouldSerializeFont()
        {
            return !Equals(Font, ((InputStyles)DefaultStyle).Font);
        }

        protected void ResetFont()
        {
            Font = ((InputStyles)DefaultStyle).Font;
        }

        /// <summary>
        /// The fallback for every comparison and reset in this class. It is null when ThemeProvider
        /// is null.
        /// </summary>
        protected override BaseStyle DefaultStyle => ThemeProvider?.DefaultTheme;
    }
}

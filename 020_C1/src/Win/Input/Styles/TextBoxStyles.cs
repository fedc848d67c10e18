using System.Drawing;
using System.ComponentModel;

using C1.Framework;
using C1.Win.Themes;
using C1.Win.Input.Localization;
using C1.Win.Input.Theming;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Contains properties for the <see cref="C1.Win.C1Input.C1TextBoxBase"/> control.
    /// </summary>
    public class TextBoxStyles : InputStyles
    {
        /// <summary>
        /// This public-facing constructor fixes the name and root, C1Input\C1TextBox. Derived
        /// editors use the other constructor with their own root and property list.
        /// </summary>
        internal TextBoxStyles(TextBoxThemeProvider provider) : this(provider, "TextBoxStyles", @"C1Input\C1TextBox",
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("Font", typeof(Font)),
            new StyledPropertyInfo("Default", typeof(StateElementStyle)),
            new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
            new StyledPropertyInfo("Focused", typeof(StateElementStyle)),
            new StyledPropertyInfo("Readonly", typeof(StateElementStyle)),
            new StyledPropertyInfo("Disabled", typeof(StateElementStyle))
            )
        {
        }

        /// <summary>
        /// This is the shared constructor for text-like editors. The props passed in must include
        /// Border and all five state names, because they are assigned below.
        /// </summary>
        internal TextBoxStyles(BaseThemeProvider provider, string name, string root, params StyledPropertyInfo[] props) : base(provider, name, root, props)
        {
            // Border is an initial value only. The designer writes it only when it differs from
            // the default theme's Border.
            Border = Thickness.Empty;

            // Unlike the button styles, this uses the Root property, which the base constructor
            // has already set. The resulting path is Root\Default.
            Default = new StateElementStyle(provider, "Default", Root + @"\Default", () => ((TextBoxStyles)DefaultStyle).Default);
            Hot = new StateElementStyle(provider, "Hot", Root + @"\Hot", () => ((TextBoxStyles)DefaultStyle).Hot);
            // Focused and Readonly are specific to text-like editors and replace Pressed and
            // HotPressed from the button styles.
            Focused = new StateElementStyle(provider, "Focused", Root + @"\Focused", () => ((TextBoxStyles)DefaultStyle).Focused);
            Readonly = new StateElementStyle(provider, "Readonly", Root + @"\Readonly", () => ((TextBoxStyles)DefaultStyle).Readonly);
            // Every state falls back lazily to the matching state of the default theme, which is
            // cast to TextBoxStyles.
            Disabled = new StateElementStyle(provider, "Disabled", Root + @"\Disabled", () => ((TextBoxStyles)DefaultStyle).Disabled);
        }

        /// <summary>
        /// Each element of this control may have a border surrounds it.
        /// The <see cref="Border"/> property gets or sets the border weight.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get => (Thickness)GetProperty("Border");
            set => SetProperty(value, "Border");
        }

        protected bool ShouldSerializeBorder()
        {
            // The designer writes Border only when it differs from the theme default. This needs a
            // non-null ThemeProvider.
            return !Equals(Border, ((TextBoxStyles)DefaultStyle).Border);
        }

        protected void ResetBorder()
        {
            // Reset takes the default theme's Border, not Thickness.Empty.
            Border = ((TextBoxStyles)DefaultStyle).Border;
        }

        /// <summary>
        /// Gets or sets styles object that describes the default element appearance.
        /// </summary>
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Default
        {
            get => (StateElementStyle)GetProperty("Default");
            set => SetProperty(value, "Default");
        }

        protected bool ShouldSerializeDefault()
        {
            // A content-serialized child is written only when it reports that it is not default.
            return !Default.IsDefault;
        }

        protected void ResetDefault()
        {
            ((BaseStyle)Default).Reset();
        }

        /// <summary>
        /// Gets or sets styles (font, color, etc.) to be used when paint the element whose Hot state is applied.
        /// </summary>
        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Hot
        {
            get => (StateElementStyle)GetProperty("Hot");
            set => SetProperty(value, "Hot");
        }

        protected bool ShouldSerializeHot()
        {
            // The Hot state is used while the cursor is over the element.
            return !Hot.IsDefault;
        }

        protected void ResetHot()
        {
            ((BaseStyle)Hot).Reset();
        }

        /// <summary>
        /// Gets or sets styles (font, color, etc.) to be used when paint the element whose Focused state is applied.
        /// </summary>
        [C1Description("Style.Focused", "The style containing display attributes that determine the general appearance of the focused element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Focused
        {
            get => (StateElementStyle)GetProperty("Focused");
            set => SetProperty(value, "Focused");
        }

        protected bool ShouldSerializeFocused()
        {
            // The Focused state is written to the designer only after it diverges from the
            // default.
            return !Focused.IsDefault;
        }

        protected void ResetFocused()
        {
            ((BaseStyle)Focused).Reset();
        }

        /// <summary>
        /// Gets or sets styles (font, color, etc.) to be used when paint the element whose Readonly state is applied.
        /// </summary>
        [C1Description("Style.Readonly", "The style containing display attributes that determine the general appearance of the readonly element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Readonly
        {
            get => (StateElementStyle)GetProperty("Readonly");
            set => SetProperty(value, "Readonly");
        }

        protected bool ShouldSerializeReadonly()
        {
            // Readonly is serialized independently of Disabled.
            return !Readonly.IsDefault;
        }

        protected void ResetReadonly()
        {
            ((BaseStyle)Readonly).Reset();
        }

        /// <summary>
        /// Gets or sets styles (font, color, etc.) to be used when paint the element whose Disabled state is applied.
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Disabled
        {
            get => (StateElementStyle)GetProperty("Disabled");
            set => SetProperty(value, "Disabled");
        }

        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        /// <summary>
        /// Resetting in place keeps the same Disabled instance that the control references.
        /// </summary>
        protected void ResetDisabled()
        {
            ((BaseStyle)Disabled).Reset();
        }

        /// <summary>
        /// <para>Creates an exact copy of this style.</para>
        /// </summary>
        /// <returns>A copy of this style</returns>
        public override BaseStyle Clone()
        {
            // Clone creates an instance with the same provider, then copies the values. The cast
            // requires ThemeProvider to be a TextBoxThemeProvider.
            TextBoxStyles rv = new TextBoxStyles((TextBoxThemeProvider)ThemeProvider);
            rv.Copy(this);
            return rv;
        }
    }
}

/*
 * Theme styles for the combo box: everything the text box styles hold, that is padding, margins,
 * border, font and five state styles, plus a DropDown style and an Item style. The constructor
 * registers all eleven styled properties with TextBoxStyles, which creates the border and state
 * children, and then adds the two extra children under the C1Input\C1ComboBox root. Clone builds a
 * fresh instance on the same provider and copies this one into it.
 */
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
    /// Contains properties for the <see cref="C1.Win.C1Input.C1ComboBox"/> control.
    /// </summary>
    public class ComboBoxStyles : TextBoxStyles
    {
        /// <summary>
        /// The TextBoxStyles constructor runs first, so Root is already set and the five state
        /// children exist when the two lines below run.
        /// </summary>
        internal ComboBoxStyles(ComboBoxThemeProvider provider) : base(provider, "ComboBoxStyles", @"C1Input\C1ComboBox",
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("Font", typeof(Font)),
            new StyledPropertyInfo("Default", typeof(StateElementStyle)),
            new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
            new StyledPropertyInfo("Focused", typeof(StateElementStyle)),
            new StyledPropertyInfo("Readonly", typeof(StateElementStyle)),
            new StyledPropertyInfo("Disabled", typeof(StateElementStyle)),
            new StyledPropertyInfo("DropDown", typeof(DropDownStyle)),
            new StyledPropertyInfo("Item", typeof(ItemStyle))
            )
        {
            // Root comes from the base, so the path here is C1Input\C1ComboBox\DropDown; the
            // lambda reads DropDown from the default theme cast to ComboBoxStyles.
            DropDown = new DropDownStyle(provider, "DropDown", Root + @"\DropDown", () => ((ComboBoxStyles)DefaultStyle).DropDown);
            Item = new ItemStyle(provider, "Item", Root + @"\Item", () => ((ComboBoxStyles)DefaultStyle).Item);
        }
                
        /// <summary>
        /// Gets or sets styles (font, color, etc.) to be used when paint the dropdown element.
        /// </summary>
        [C1Description("SplitButtonStyles.DropDown", "The style containing display attributes that determine the general appearance of the drop down form form on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DropDownStyle DropDown
        {
            get => (DropDownStyle)GetProperty("DropDown");
            set => SetProperty(value, "DropDown");
        }

        /// <summary>
        /// DropDown is serialized as content only when the child reports it is not at its default.
        /// </summary>
        protected bool ShouldSerializeDropDown()
        {
            return !DropDown.IsDefault;
        }

        /// <summary>
        /// Resets the child in place, keeping the instance and its default-theme callback.
        /// </summary>
        protected void ResetDropDown()
        {
            ((BaseStyle)DropDown).Reset();
        }

        /// <summary>
        /// Gets or sets styles (font, color, etc.) to be used when paint the dropdown item element.
        /// </summary>
        [C1Description("SplitButtonStyles.Item", "The style containing display attributes that determine the drop down item on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Item
        {
            get => (ItemStyle)GetProperty("Item");
            set => SetProperty(value, "Item");
        }

        protected bool ShouldSerializeItem()
        {
            return !Item.IsDefault;
        }

        protected void ResetItem()
        {
            ((BaseStyle)Item).Reset();
        }

        /// <summary>
        /// <para>Creates an exact copy of this style.</para>
        /// </summary>
        /// <returns>A copy of this style</returns>
        public override BaseStyle Clone()
        {
            // A new instance built from the same provider already has fresh children, and Copy
            // then brings over this style's values; the cast requires ThemeProvider to be a
            // ComboBoxThemeProvider.
            ComboBoxStyles rv = new ComboBoxStyles((ComboBoxThemeProvider)ThemeProvider);
            rv.Copy(this);
            return rv;
        }
    }
}

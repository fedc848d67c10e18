namespace C1.Win.Input.Styles
{
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Text;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Windows.Forms.Design;
    using C1.Framework;
    using C1.Win.Input.Theming;
    using C1.Win.Themes;
    using System.Reflection;
    using C1.Win.Input.Localization;

    /// <summary>
    /// Contains the C1SplitButton display attributes of all states.
    /// </summary>
    public class SplitButtonStyles : ButtonBaseStyles
    {
        /// <summary>
        /// The base class receives the root path, and the registered names include the common state
        /// styles and the two split-button entries, DropDown and Item, which are created below.
        /// </summary>
        internal SplitButtonStyles(SplitButtonThemeProvider provider)
            : base(provider, "SplitButtonStyles", @"C1Input\C1SplitButton", new StyledPropertyInfo[]
            {
                new StyledPropertyInfo("Padding", typeof(Thickness)),
                new StyledPropertyInfo("Margins", typeof(Thickness)),
                new StyledPropertyInfo("Border", typeof(Thickness)),
                new StyledPropertyInfo("Font", typeof(Font)),
                new StyledPropertyInfo("Corners", typeof(Corners)),
                new StyledPropertyInfo("Default", typeof(StateElementStyle)),
                new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
                new StyledPropertyInfo("Pressed", typeof(StateElementStyle)),
                new StyledPropertyInfo("HotPressed", typeof(StateElementStyle)),
                new StyledPropertyInfo("Disabled", typeof(StateElementStyle)),
                new StyledPropertyInfo("DropDown", typeof(DropDownStyle)),
                new StyledPropertyInfo("Item", typeof(SplitButtonItemStyle)),
            })
        {
            // DropDown's path is built from the Root that the base constructor set; its default is
            // resolved lazily from the default theme's DropDown.
            this.DropDown = new DropDownStyle(provider, "DropDown", Root + @"\DropDown", () =>
            {
                return ((SplitButtonStyles)this.DefaultStyle).DropDown;
            });
            // Item is built from the provider alone, without a root or default callback here, so
            // its path and default lookup are defined inside SplitButtonItemStyle.
            this.Item = new SplitButtonItemStyle(provider);
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the drop down form form on the screen
        /// </summary>
        [C1Description("SplitButtonStyles.DropDown", "The style containing display attributes that determine the general appearance of the drop down form form on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DropDownStyle DropDown
        {
            get
            {
                return (DropDownStyle)this.GetProperty("DropDown");
            }
            set
            {
                this.SetProperty(value, "DropDown");
            }
        }

        /// <summary>
        /// Returns a value indicating whether DropDown should be serialized.
        /// </summary>
        /// <returns>True if DropDown value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeDropDown()
        {
            // DropDown is written as content only when its own IsDefault reports a change.
            return !this.DropDown.IsDefault;
        }

        /// <summary>
        /// Restores DropDown to its default value.
        /// </summary>
        protected void ResetDropDown()
        {
            // Resetting clears the existing DropDown in place instead of assigning a new object.
            this.DropDown.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the drop down item on the screen.
        /// </summary>
        [C1Description("SplitButtonStyles.Item", "The style containing display attributes that determine the drop down item on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SplitButtonItemStyle Item
        {
            get
            {
                return (SplitButtonItemStyle)this.GetProperty("Item");
            }
            set
            {
                this.SetProperty(value, "Item");
            }
        }

        /// <summary>
        /// Returns a value indicating whether Item should be serialized.
        /// </summary>
        /// <returns>True if Item value must be serialized, otherwise false.</returns>
        protected bool ShouldSerializeItem()
        {
            return !this.Item.IsDefault;
        }

        /// <summary>
        /// Restores Item to its default value.
        /// </summary>
        protected void ResetItem()
        {
            this.Item.Reset();
        }

        /// <summary>
        /// Copies the current instance of the SplitButtonStyles class.
        /// This method overrides the base method.
        /// </summary>
        /// <returns>A clone of the SplitButtonStyles class.</returns>
        public override BaseStyle Clone()
        {
            // The clone uses the same provider; Copy then carries over the values, including the
            // DropDown and Item content.
            SplitButtonStyles style = new SplitButtonStyles((SplitButtonThemeProvider)this.ThemeProvider);
            style.Copy(this);
            return style;
        }
    }
}

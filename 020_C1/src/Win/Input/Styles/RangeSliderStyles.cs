using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Input.Theming;
using C1.Win.Themes;
using System.ComponentModel;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Top-level theme style for the range slider, grouping common, bar and thumb styles under the
    /// "C1Input\C1RangeSlider" path.
    /// </summary>
    public class RangeSliderStyles : BaseC1FrameworkStyle
    {
        internal RangeSliderStyles(RangeSliderThemeProvider provider)
           : base(provider, "RangeSliderStyles",
               new StyledPropertyInfo("Common", typeof(RangeSliderCommonStyle)),
               new StyledPropertyInfo("Bar", typeof(RangeSliderBarStyle)),
               new StyledPropertyInfo("Thumb", typeof(RangeSliderThumbStyle)))
        {
            // Set before the nested styles are created, and it matches the path registered for
            // this control.
            Root = "C1Input\\C1RangeSlider";
            // Each nested style is built from the provider alone and receives no root or default
            // getter from here.
            Common = new RangeSliderCommonStyle(provider);
            Bar = new RangeSliderBarStyle(provider);
            Thumb = new RangeSliderThumbStyle(provider);
        }

        [C1Description("Style.Common", "The style containing display attributes that determine the general appearance of the control on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderCommonStyle Common
        {
            get { return (RangeSliderCommonStyle)GetProperty("Common"); }
            set { SetProperty(value, "Common"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeCommon()
        {
            // Persisted only when a nested value differs from its default, which keeps designer
            // output minimal.
            return !Common.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetCommon()
        {
            // Resets the existing nested instance instead of replacing it.
            Common.Reset();
        }

        [C1Description("RangeSliderStyles.Bar", "The style containing display attributes that determine the general appearance of bar element on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderBarStyle Bar
        {
            get { return (RangeSliderBarStyle)GetProperty("Bar"); }
            set { SetProperty(value, "Bar"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeBar()
        {
            return !Bar.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetBar()
        {
            Bar.Reset();
        }

        [C1Description("RangeSliderStyles.Thumb", "The style containing display attributes that determine the general appearance of thumb element on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderThumbStyle Thumb
        {
            get { return (RangeSliderThumbStyle)GetProperty("Thumb"); }
            set { SetProperty(value, "Thumb"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeThumb()
        {
            return !Thumb.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetThumb()
        {
            Thumb.Reset();
        }

        public override BaseStyle Clone()
        {
            // The cast relies on the constructor accepting only a RangeSliderThemeProvider.
            RangeSliderStyles s = new RangeSliderStyles((RangeSliderThemeProvider)ThemeProvider);
            s.Copy(this);
            return s;
        }

        protected override BaseStyle DefaultStyle
        {
            get
            {
                // Unlike the button and check box styles, the default comes from the provider's
                // default theme; with no provider it is null.
                return ThemeProvider?.DefaultTheme;
            }
        }
    }
}

/*
 * Builds and picks the state styles of a push-button view. ApplyStyle copies layout settings from
 * a ButtonStyles theme onto the view's own Style, then fills one named style per state (Default,
 * Hot, Pressed, HotPressed, Disabled and IsDefault), each DPI-scaled and each given the theme
 * border. GetActualStyle maps the current enabled, pressed, hot and default flags to one of those
 * styles, and UpdateStyle copies its brushes, border and fore color into the "Button" dynamic
 * style. ApplyStyle has to run before either lookup, because GetStyle reads a dictionary that only
 * CreateStyle fills.
 */
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
    internal class ButtonView : ButtonBaseView
    {
        public override void ApplyStyle(BaseStyle style)
        {
            base.ApplyStyle(style);

            // The theme is read through this cast without a check, so callers pass a ButtonStyles
            // instance here.
            ButtonStyles fancyButtonStyles = style as ButtonStyles;
            // If this is the first time, let's create the associated styles:
            Style.Name = "Button";   // To conform to Designer

            Style.Padding = fancyButtonStyles.Padding;
            Style.Margins = fancyButtonStyles.Margins;
            Style.Font = fancyButtonStyles.Font;
            Style.Border = fancyButtonStyles.Border;

            ScaleToDeviceDPI(Style);

            // Default
            C1.Framework.Style styleDefault = CreateStyle("Default");
            // On later calls CreateStyle returns the stored entry, so repeated ApplyStyle calls
            // refill the same style objects.
            fancyButtonStyles.Default.ApplyToStyle(styleDefault);
            styleDefault.Border = fancyButtonStyles.Border;
            ScaleToDeviceDPI(styleDefault);

            // Hot
            C1.Framework.Style styleHot = CreateStyle("Hot");
            fancyButtonStyles.Hot.ApplyToStyle(styleHot);
            styleHot.Border = fancyButtonStyles.Border;
            ScaleToDeviceDPI(styleHot);

            // Pressed
            C1.Framework.Style stylePressed = CreateStyle("Pressed");
            fancyButtonStyles.Pressed.ApplyToStyle(stylePressed);
            stylePressed.Border = fancyButtonStyles.Border;
            ScaleToDeviceDPI(stylePressed);

            // HotPressed
            C1.Framework.Style styleHotPressed = CreateStyle("HotPressed");
            fancyButtonStyles.HotPressed.ApplyToStyle(styleHotPressed);
            styleHotPressed.Border = fancyButtonStyles.Border;
            ScaleToDeviceDPI(styleHotPressed);

            // Disabled
            C1.Framework.Style styleDisabled = CreateStyle("Disabled");
            fancyButtonStyles.Disabled.ApplyToStyle(styleDisabled);
            styleDisabled.Border = fancyButtonStyles.Border;
            ScaleToDeviceDPI(styleDisabled);

            // IsDefault
            C1.Framework.Style styleIsDefault = CreateStyle("IsDefault");
            // The default-button look starts from the Default colors. Its border comes from
            // GetIsDefaultBorder on the Style that was already scaled above, so it is set after
            // scaling. Its border color is borrowed from Hot.
            fancyButtonStyles.Default.ApplyToStyle(styleIsDefault);
            ScaleToDeviceDPI(styleIsDefault);
            styleIsDefault.Border = GetIsDefaultBorder(Style);
            styleIsDefault.BorderColor = styleHot.BorderColor;
        }

        protected override Style GetActualStyle(string name)
        {
            // Order decides ties: disabled wins, then pressed (split by hot), then hot, then
            // IsDefault. For an enabled, hot, unpressed default button this returns "Hot", not
            // "IsDefault". Any other name returns null.
            if (name == "Button")
            {
                Style style = GetStyle("Default");
                if (!IsEnabled)
                    style = GetStyle("Disabled");
                else if (IsPressed)
                    style = GetStyle(IsHot ? "HotPressed" : "Pressed");
                else if (IsHot)
                    style = GetStyle("Hot");
                else if (IsDefault)
                    style = GetStyle("IsDefault");
                return style;
            }
            return null;
        }

        #region Internal Methods
        /// <summary>
        /// Updates the specified <see cref="C1.Framework.Style"/>.
        /// </summary>
        /// <param name="ds">Instance of Style to apply</param>
        /// <param name="targetElement">Target Element for which to get Style</param>
		protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
        {
            if (ds.Name == "Button")
            {
                Style style = GetActualStyle(ds.Name);
                ds.BackBrushProvider = style.BackBrushProvider;
                ds.Border = style.Border;
                ds.BorderBrush = style.BorderBrush;
                ds.ForeColor = style.ForeColor;
                // This is null when no host control is attached, which leaves no background image.
                ds.BackImage = HostControl?.BackgroundImage;

                // True tells the caller this style was handled; other names fall through to the
                // base.
                return true;
            }

            return base.UpdateStyle(ds, targetElement);
        }
        #endregion
    }
}

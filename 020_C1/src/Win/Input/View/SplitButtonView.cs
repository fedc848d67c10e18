/*
 * Renders a split button: the inherited content view fills the main area, and a separate arrow
 * button docked on the right raises DropDownClick when clicked. ApplyStyle copies theme values
 * from a SplitButtonStyles object into the panel, content and arrow styles and into named state
 * styles (Default, Hot, Pressed, HotPressed, Disabled, IsDefault). GetActualStyle then picks one
 * of those from enabled, dropped-down, pressed, hot and default-button state, separately for the
 * main part and the arrow. UpdateStyle copies the chosen colors and borders into each part's
 * dynamic style. The content drops its border on one side, and the arrow gets a one-pixel left
 * edge.
 */
using System;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Utils;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
    internal class SplitButtonView : ButtonBaseView, ISplitButtonView
    {
        /// <summary>
        /// Arrow part with its own hot and pressed state, which lets the two halves highlight
        /// independently.
        /// </summary>
        private readonly ButtonElement _dropDownButton;
        private bool _isDroppedDown;

        public SplitButtonView()
        {
            C1.Framework.C1PathIcon icon = Glyphs.ArrowDown;
            icon.Size = Consts.ArrowDown_GlyphSize;
            _dropDownButton = new ButtonElement();
            _dropDownButton.HitTestable = true;
            _dropDownButton.Click += DropDownButton_Click;
            _dropDownButton.Children.Add(IconElement.CreateElement(icon));
            AddChild(_dropDownButton, DockStyle.Right);
        }

        /// <summary>
        /// After base disposal, disposes the arrow's style, unhooks its click handler and clears
        /// its children.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _dropDownButton.Style?.Dispose();
            _dropDownButton.Click -= DropDownButton_Click;
            _dropDownButton.ClearChildren();
        }

        /// <summary>
        /// The style must be a SplitButtonStyles; the cast uses as, so any other type leaves
        /// baseStyle null and its first use throws.
        /// </summary>
        public override void ApplyStyle(BaseStyle style)
        {
            base.ApplyStyle(style);

            var baseStyle = style as Styles.SplitButtonStyles;
            Style.Name = "Button";
            Style.Font = baseStyle.Font;
            Style.Border = baseStyle.Border;
            ScaleToDeviceDPI(Style);

            if (ContentStyle == null)
            {
                ContentStyle = new Framework.Style(this);
            }

            ContentStyle.Name = "ButtonContent";
            ContentStyle.Padding = baseStyle.Padding;
            ContentStyle.Margins = baseStyle.Margins;
            ScaleToDeviceDPI(ContentStyle);

            if (_dropDownButton.Style == null)
            {
                _dropDownButton.Style = new Framework.Style(_dropDownButton);
            }

            _dropDownButton.Style.Name = "DropDownButton";
            // The arrow's one-pixel separator is on its left normally and on its right when
            // RightToLeft is set.
            _dropDownButton.Style.Border = RightToLeft ? new Thickness(0, 0, 1, 0) : new Thickness(1, 0, 0, 0);
            _dropDownButton.Style.HorizontalAlignment = Alignment.Center;
            _dropDownButton.Style.VerticalAlignment = Alignment.Center;
            _dropDownButton.Style.Padding = new Thickness(4, 0, 3, 0);
            ScaleToDeviceDPI(_dropDownButton.Style);

            // Each state style takes the theme's colors and the common border and is then scaled
            // to device DPI, so all of them start with the same border width as Default.
            var def = CreateStyle("Default");
            baseStyle.Default.ApplyToStyle(def);
            def.Border = baseStyle.Border;
            ScaleToDeviceDPI(def);

            var hot = CreateStyle("Hot");
            baseStyle.Hot.ApplyToStyle(CreateStyle("Hot"));
            hot.Border = baseStyle.Border;
            ScaleToDeviceDPI(hot);

            var pressed = CreateStyle("Pressed");
            baseStyle.Pressed.ApplyToStyle(CreateStyle("Pressed"));
            pressed.Border = baseStyle.Border;
            ScaleToDeviceDPI(pressed);

            var hotPressed = CreateStyle("HotPressed");
            baseStyle.HotPressed.ApplyToStyle(CreateStyle("HotPressed"));
            hotPressed.Border = baseStyle.Border;
            ScaleToDeviceDPI(hotPressed);

            var disabled = CreateStyle("Disabled");
            baseStyle.Disabled.ApplyToStyle(CreateStyle("Disabled"));
            disabled.Border = baseStyle.Border;
            ScaleToDeviceDPI(disabled);

            // IsDefault takes the default colors and the Hot border color, so Hot must already
            // exist. Its border comes from GetIsDefaultBorder on the already scaled panel style
            // and is set after scaling, so every drawn side ends up one scaled pixel thicker and
            // is not scaled twice.
            var isDefault= CreateStyle("IsDefault");
            baseStyle.Default.ApplyToStyle(isDefault);
            ScaleToDeviceDPI(isDefault);
            isDefault.BorderColor = GetStyle("Hot").BorderColor;
            isDefault.Border = GetIsDefaultBorder(Style);
        }

        /// <summary>
        /// Disabled wins over everything, then an open drop-down shows every part as Pressed. The
        /// main part follows pressed, hot, then default-button state, and so does the content while
        /// the arrow is not hot. The arrow follows its own pressed and hot state and shows the
        /// default-button look only when the main part is neither hot nor pressed. For example,
        /// pressing the main part while hovering it gives HotPressed.
        /// </summary>
        protected override Framework.Style GetActualStyle(string name)
        {
            Framework.Style style = GetStyle("Default");
            if (!IsEnabled)
            {
                style = GetStyle("Disabled");
            }
            else if (IsDroppedDown)
            {
                style = GetStyle("Pressed");
            }
            else if (name == "Button" || (name == "ButtonContent" && !_dropDownButton.IsHot))
            {
                if (IsPressed)
                {
                    style = GetStyle(IsHot ? "HotPressed" : "Pressed");
                }
                else if (IsHot)
                {
                    style = GetStyle("Hot");
                }
                else if (IsDefault)
                {
                    style = GetStyle("IsDefault");
                }

                return style;
            }
            else if (name == "DropDownButton")
            {
                if (_dropDownButton.IsPressed)
                {
                    style = GetStyle(_dropDownButton.IsHot ? "HotPressed" : "Pressed");
                }
                else if (_dropDownButton.IsHot)
                {
                    style = GetStyle("Hot");
                }
                else if(IsDefault && !IsHot && !IsPressed)
                {
                    style = GetStyle("IsDefault");
                }

                return style;
            }

            return style;
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
        {
            // The main panel takes background, border and border brush from its state style, plus
            // the host control's background image when a host exists.
            if (ds.Name == "Button")
            {
                var newStyle = GetActualStyle(ds.Name);

                ds.BackBrushProvider = newStyle.BackBrushProvider;
                ds.Border = newStyle.Border;
                ds.BorderBrush = newStyle.BorderBrush;
                ds.BackImage = HostControl?.BackgroundImage;
                return true;
            }

            // The content takes only its fore color from its own state. Its border is the extra
            // width the main part's state adds over Default, with one side zeroed, drawn with the
            // main part's brush.
            if (ds.Name == "ButtonContent")
            {
                var newStyle = GetActualStyle(ds.Name);

                ds.ForeColor = newStyle.ForeColor;

                // Example: with a 1-pixel theme border at unscaled DPI, IsDefault has border 2 and
                // Default has 1, so each side gets 1 before the right side (the left under
                // RightToLeft) is set to 0.
                Thickness newBorderThickness = GetActualBorder();
                if (RightToLeft)
                {
                    newBorderThickness.Left = 0;
                }
                else
                {
                    newBorderThickness.Right = 0;
                }

                ds.Border = newBorderThickness;

                var buttonStyle = GetActualStyle("Button");
                ds.BorderBrush = buttonStyle.BorderBrush;
                return true;
            }

            if (ds.Name == "DropDownButton")
            {
                var newStyle = GetActualStyle(ds.Name);

                ds.BackBrushProvider = newStyle.BackBrushProvider;
                ds.ForeColor = newStyle.ForeColor;

                var btnStyle = GetActualStyle("Button");

                Thickness newBorderThickness = GetActualBorder();
                // The left side is always set to 1 on top of the state's extra width, whatever
                // RightToLeft is.
                newBorderThickness.Left = 1;
                ds.Border = newBorderThickness;
                ds.BorderBrush = btnStyle.BorderBrush;
                return true;
            }

            return base.UpdateStyle(ds, targetElement);
        }

        /// <summary>
        /// Returns how much thicker the main part's current border is than the Default border, side
        /// by side. The result is zero in every state whose border equals the common one, which
        /// leaves only IsDefault with non-zero sides.
        /// </summary>
        private Thickness GetActualBorder()
        {
            var rawStyle = GetStyle("Default");
            var newStyle = GetActualStyle("Button");

            var newBorderThickness = newStyle.Border;
            Thickness rawBorderThickness = rawStyle.Border;

            newBorderThickness.Top -= rawBorderThickness.Top;
            newBorderThickness.Bottom -= rawBorderThickness.Bottom;
            newBorderThickness.Left -= rawBorderThickness.Left;
            newBorderThickness.Right -= rawBorderThickness.Right;

            return newBorderThickness;
        }

        public Element GetElement()
        {
            return this;
        }

        #region ISplitButtonView

        /// <summary>
        /// Repaints only on change; while it is true, GetActualStyle gives every part the Pressed
        /// style unless the button is disabled.
        /// </summary>
        public bool IsDroppedDown
        {
            get
            {
                return _isDroppedDown;
            }

            set
            {
                if (_isDroppedDown != value)
                {
                    _isDroppedDown = value;
                    Invalidate();
                }
            }
        }

        public event EventHandler DropDownClick;
        protected void OnDropDownClick()
        {
            DropDownClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Arrow clicks are raised again as DropDownClick, with this view as the sender.
        /// </summary>
        private void DropDownButton_Click(object sender, EventArgs e)
        {
            OnDropDownClick();
        }
        #endregion

        #region IButtonBaseView

        bool IButtonBaseView.IsPressed
        {
            get
            {
                return IsPressed;
            }

            set
            {
                IsPressed = value;
            }
        }

        void IButtonBaseView.Invalidate()
        {
            Invalidate();
        }

        void IInputView.RescaleConstantsForDpi(int deviceDpi)
        {
            RescaleConstantsForDpi(deviceDpi);
        }
        #endregion
    }
}

/*
 * Provides the shared base for button views: a panel filled by one content view, with text, icon,
 * alignment, trimming, hotkey and content style all read and written through that view, so
 * subclasses only add their own parts and state styling. It keeps a default-button flag that
 * repaints the panel when it changes. It also offers a helper that widens each drawn border side
 * by one device-scaled pixel for showing that flag. Focus and mouse-up overrides are empty, and
 * the explicit interface members map the view contract onto the inherited panel state.
 */
using C1.Framework;
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace C1.Win.Input.View
{
    internal abstract class ButtonBaseView : InputPanel, IButtonBaseView
    {
        /// <summary>
        /// Child view docked to fill the panel; every text, icon and layout property below forwards
        /// to it.
        /// </summary>
        private readonly ContentView _content;
        private bool _isDefault;

        /// <summary>
        /// Marks the panel as focusable and hit-testable so it can take keyboard focus and mouse
        /// input.
        /// </summary>
        protected ButtonBaseView()
        {
            _content = new ContentView();
            AddChild(_content, DockStyle.Fill);
            Focusable = true;
            HitTestable = true;
        }

        public C1.Framework.Style ContentStyle
        {
            get => _content.Style;
            set => _content.Style = value;
        }

        public StringTrimming Trimming
        {
            get => _content.Trimming;
            set => _content.Trimming = value;
        }

        public HotkeyPrefix HotkeyPrefix
        {
            get => _content.HotkeyPrefix;
            set => _content.HotkeyPrefix = value;
        }

        public bool IsDefault
        {
            get
            {
                return _isDefault;
            }

            set
            {
                // Repaints only when the flag actually changes, so assigning the same value again
                // does nothing.
                if (_isDefault != value)
                {
                    _isDefault = value;
                    Invalidate();
                }
            }
        }

        public string Text
        {
            get => _content.Text;
            set => _content.Text = value;
        }

        public C1.Framework.C1Icon Icon
        {
            get => _content.Icon;
            set => _content.Icon = value;
        }

        public TextImageRelation TextImageRelation
        {
            get => _content.TextImageRelation;
            set => _content.TextImageRelation = value;
        }

        public ContentAlignment TextAlign
        {
            get => _content.TextAlign;
            set => _content.TextAlign = value;
        }

        public ContentAlignment ImageAlign
        {
            get => _content.ImageAlign;
            set => _content.ImageAlign = value;
        }

        public void SetAutoSize(bool autoSize)
        {
            _content.SetAutoSize(autoSize);
        }

        /// <summary>
        /// Builds the border for the default-button look: each side with a non-zero width grows by
        /// one pixel scaled to device DPI, while zero sides stay zero so no new edge appears. For
        /// example, a border of 1,1,1,0 with a scaled delta of 2 becomes 3,3,3,0.
        /// </summary>
        protected Thickness GetIsDefaultBorder(Framework.Style style)
        {
            var delta = ScaleToDeviceDPI(1);
            var l = style.Border.Left == 0 ? 0 : style.Border.Left + delta;
            var t = style.Border.Top == 0 ? 0 : style.Border.Top + delta;
            var r = style.Border.Right == 0 ? 0 : style.Border.Right + delta;
            var b = style.Border.Bottom == 0 ? 0 : style.Border.Bottom + delta;
            return new Thickness(l, t, r, b);
        }

        /// <summary>
        /// Empty body, so getting focus runs no base handler at this level.
        /// </summary>
        public override void OnGotFocus(EventArgs e)
        {
        }

        /// <summary>
        /// Empty body, so releasing the mouse runs no base handler at this level.
        /// </summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
        }

        #region IButtonBaseView

        /// <summary>
        /// Explicit interface members forward to the inherited panel members, exposing pressed
        /// state, repaint and DPI rescaling through the view interface.
        /// </summary>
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

/*
 * Shows a check box as a glyph that follows a three-way CheckState. SetCheckState swaps the icon,
 * records the state and repaints, and the explicit interface members forward to the base view.
 */
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
    internal class CheckBoxView : CheckBoxBaseView, ICheckBoxView
    {
        private CheckState _checkState;
        #region .ctor
        /// <summary>
        /// Starts with the unchecked glyph, which matches the default value of _checkState.
        /// </summary>
        public CheckBoxView()
        {
            var NormalIcon = Utils.Glyphs.Unchecked;
            NormalIcon.Size = Utils.Consts.CheckBox_GlyphSize;
            SetIcon(NormalIcon);
        }
        #endregion

        public void SetCheckState(CheckState checkState)
        {
            // Checked is the fallback glyph, and only Unchecked and Indeterminate replace it.
            // Setting the size on each glyph keeps every state at the check box glyph size.
            C1Icon icon = Utils.Glyphs.Checked;
            if (checkState == CheckState.Unchecked)
            {
                icon = Utils.Glyphs.Unchecked;
            }
            else if (checkState == CheckState.Indeterminate)
            {
                icon = Utils.Glyphs.Indeterminate;
            }

            icon.Size = Utils.Consts.CheckBox_GlyphSize;
            SetIcon(icon);
            _checkState = checkState;
            Invalidate();
        }

        protected override bool Checked
        {
            get
            {
                // Indeterminate counts as checked here, so only Unchecked yields false.
                return _checkState != CheckState.Unchecked;
            }
        }

        #region IButtonBaseView Members

        bool IButtonBaseView.IsPressed
        {
            get { return base.IsPressed; }
            set { base.IsPressed = value; }
        }

        void IButtonBaseView.Invalidate()
        {
            base.Invalidate();
        }

        #endregion

        #region IInputView Members

        void IInputView.RescaleConstantsForDpi(int deviceDpi)
        {
            base.RescaleConstantsForDpi(deviceDpi);
        }

        #endregion
    }
}

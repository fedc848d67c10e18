/*
 * Adapts a Windows Forms text box to numeric editing: a NumericInputHelper created in the
 * constructor does the field work and reaches back through the INumericControl members for text,
 * selection, length limit and culture. The holder passed to SetHolder supplies the data type, the
 * inner value and the culture. While the helper is active, text refresh is left to it, and clear,
 * cut and copy window messages go to its numeric field instead of the default handling.
 */
using C1.Win.Input.Formating;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.Input.View
{
    /// <summary>
    /// Numeric edit control (implementation of InputView "bridge").
    /// </summary>
    internal class InternalNumericEdit : InternalTextBox, INumericControl, IInternalNumericEdit {
        /// <summary>
        /// Built once with this control as its target; its Active flag decides who handles text
        /// updates and clipboard messages.
        /// </summary>
        readonly NumericInputHelper _numericInputHelper;

        /// <summary>
        /// Null until SetHolder receives a holder implementing INumericEditHolder; the CultureInfo
        /// property reads through it.
        /// </summary>
        INumericEditHolder _numericHolder;


        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalNumericEdit"/> class.
        /// </summary>
        public InternalNumericEdit() {
            _numericInputHelper = new NumericInputHelper(this);
        }
        #endregion Ctor

        #region INumericControl Members

        int INumericControl.GetMaxLength() {
            // A MaxLength of zero or less means no limit, so 0 yields Int32.MaxValue while 10
            // yields 10.
            if(MaxLength <= 0) {
                return Int32.MaxValue;
            }
            return MaxLength;
        }
        void INumericControl.SetText(string text, bool raiseTextChanged) {
            // Equal text returns early, so Text is not assigned again when nothing changed.
            if(Text == text) {
                return;
            }
            Text = text;
        }
        bool INumericControl.GetCopyWithLiterals() {
            return false;
        }
        CultureInfo INumericControl.CultureInfo {
            get {
                return _numericHolder.CultureInfo;
            }
        }

        public NumericInputHelper NumericInputHelper {
            get {
                return _numericInputHelper;
            }
        }
        #endregion INumericControl Members

        #region Overridden
        protected override bool IsValueMode {
            get {
                return true;
            }
        }


        public override void UpdateText() {
            if(!_numericInputHelper.Active) {
                base.UpdateText();
            }
        }
        protected override bool UpdateValue() {
            // Data is loaded only when the helper accepts the default format for the holder's data
            // type, and a lone minus sign goes to SetMinusData instead of the holder's value;
            // false means the format was rejected.
            if(_numericInputHelper.SetFormat(FormatType.DefaultFormat, "", Holder.DataType)) {
                if(Text == "-") {
                    _numericInputHelper.SetMinusData();
                } else {
                    _numericInputHelper.SetData(Holder.GetInnerValue());
                }
                return true;
            }
            return false;
        }

        public override void StopEditing() {
            // Cleared before the base call so that UpdateText, which defers to the helper while it
            // is active, reaches the base implementation again.
            _numericInputHelper.Active = false;
            base.StopEditing();
        }
        #endregion Overridden

        #region Holder
        public override void SetHolder(ITextBoxHolder holder) {
            base.SetHolder(holder);

            _numericHolder = holder as INumericEditHolder;
        }
        #endregion Holder


        #region HandlingEvents

        #region Clipboard
        /// <summary>
        /// A handled message returns without calling base.WndProc; other messages, and those a
        /// handler declines, fall through to the default text box handling.
        /// </summary>
        protected override void WndProc(ref Message m) {
            switch(m.Msg) {
                //Handle WM_CLEAR
                case 0x0303:
                    if(HandleClear())
                        return;
                    break;
                //Handle WM_CUT
                case 0x0300:
                    if(HandleCut())
                        return;
                    break;
                //Handle WM_COPY
                case 0x0301:
                    if(HandleCopy())
                        return;
                    break;
            }
            base.WndProc(ref m);
        }

        private bool HandleClear() {
            // When the control is read-only or the helper is inactive, clearing is left to the
            // default handler.
            if(!ReadOnly && _numericInputHelper.Active) {
                _numericInputHelper.NumericField.Clear();
                return true;
            }
            return false;
        }
        private bool HandleCut() {
            if(!ReadOnly && _numericInputHelper.Active) {
                _numericInputHelper.NumericField.Cut();
                return true;
            }
            return false;
        }

        private bool HandleCopy() {
            // Unlike clear and cut, copy does not check ReadOnly, since it leaves the text
            // unchanged.
            if(_numericInputHelper.Active) {
                _numericInputHelper.NumericField.Copy();
                return true;
            }
            return false;
        }
        #endregion Clipboard
         #endregion HandlingEvents

        int INumericControl.SelectionStart {
            get {
                return SelectionStart;
            }
        }

        void INumericControl.SelectAll() {
            SelectAll();
        }

        void INumericControl.Select(int start, int length) {
            Select(start, length);
        }
    }
}

/*
 * Rich text box that serves as the expression editor's text surface. It colors text ranges on
 * request, places description and error tooltips under a character, and turns raw mouse moves into
 * word enter and leave events. OnMouseMove maps the pointer to a character through the overridden
 * GetCharIndexFromPosition and finds the word there through TextHelper. It keeps that word in
 * _wHover, so each word raises WordMouseEnter once, and WordMouseLeave fires when the pointer
 * moves off the word or leaves the control. The two tooltip elements are created in the
 * constructor, shared by every Show method and released in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Util.Win;
using C1.ExpressionEditor.Engine;
using C1.Win.ExpressionEditor.Util;

namespace C1.Win.ExpressionEditor.UI
{
    internal class ColoredRichTextBox : RichTextBox, IExpressionTextEditor
    {
        #region Private fields

        /// <summary>
        /// Read by WndProc. When false, WM_PAINT messages are not passed on to the base control.
        /// </summary>
        bool _enableSelection = true;

        /// <summary>
        /// The word under the pointer, or null when none is hovered. A non-null value means
        /// WordMouseEnter has been raised and its matching WordMouseLeave has not.
        /// </summary>
        Word _wHover;

        /// <summary>
        /// Only one of the two tooltips is visible at a time, because ShowToolTipUnderWord hides
        /// both before showing either.
        /// </summary>
        SuperTooltipElement _toolTipDescription;
        SuperTooltipElement _toolTipError;

        #endregion

        #region Construction

        public ColoredRichTextBox()
        {
            BorderStyle = BorderStyle.None;
            _toolTipError = new SuperTooltipElement();
            _toolTipDescription = new SuperTooltipElement();
        }

        /// <summary>
        /// The base control is disposed first. Each tooltip is then emptied, disposed and nulled,
        /// so a repeated call skips work that is already done.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (_toolTipError != null)
                {
                    _toolTipError.RemoveAll();
                    _toolTipError.Dispose();
                    _toolTipError = null;
                }
                if (_toolTipDescription != null)
                {
                    _toolTipDescription.RemoveAll();
                    _toolTipDescription.Dispose();
                    _toolTipDescription = null;
                }
            }
        }

        #endregion

        #region Public and protected

        public bool EnableSelection
        {
            get { return _enableSelection; }
            set { _enableSelection = value; }
        }

        public SuperTooltipElement ToolTipDescription
        {
            get { return _toolTipDescription; }
        }

        public SuperTooltipElement ToolTipError
        {
            get { return _toolTipError; }
        }

        /// <summary>
        /// Must be set before any description tooltip is shown, because the private Theme property
        /// dereferences it without a null check.
        /// </summary>
        public EditorThemeProvider ThemeProvider
        {
            get;
            set;
        }

        ExpressionEditorTheme Theme
        {
            get { return ThemeProvider.CurrentTheme; }
        }

        /// <summary>
        /// Leaves the selection on the styled range, so a caller that cares about the caret must
        /// restore it afterwards. A null style, or an empty or transparent color, falls back to the
        /// control's own ForeColor or BackColor.
        /// </summary>
        public void ApplyTextStyle(SyntaxTextStyle style, int pos, int length)
        {
            SelectionStart = pos;
            SelectionLength = length;
            SelectionColor = (style != null && !style.ForeColor.IsEmpty && style.ForeColor != Color.Transparent) ? style.ForeColor : ForeColor;
            SelectionBackColor = (style != null && !style.BackColor.IsEmpty && style.BackColor != Color.Transparent) ? style.BackColor : BackColor;
        }

        /// <summary>
        /// Formats from the first character of pos's line to the end of the text and converts the
        /// returned value from twips to pixels. Example at 96 dpi with zoom 1: 240 gives
        /// 240*96/1440 = 16, then 16*0.85 = 13.6, and 13.6+0.5-1 = 13.1, which truncates to 13.
        /// </summary>
        public int GetBaselineOffset(int pos)
        {
            int line = GetLineFromCharIndex(pos);
            int start = GetFirstCharIndexFromLine(line);
            int end = Text.Length - 1;

            using (Graphics g = CreateGraphics())
            {
              Win32.FORMATRANGE fr = new Win32.FORMATRANGE();
              fr.chrg.cpMin = start;
              // With exactly one character, end is 0, so cpMax is raised to 1 to give a non-empty
              // range.
              fr.chrg.cpMax = end == 0 ? 1 : end;  // 要求范围不正确时，DrawTo对象无输出(第一行空行)
              fr.rc.right = int.MaxValue;
              fr.rcPage = fr.rc;
              fr.hdc = fr.hdcTarget = g.GetHdc();

              int baseline = Win32.FormatRange(Handle, ref fr);

              // The device context is released before DpiY is read, so it is not held during the
              // arithmetic below.
              g.ReleaseHdc(fr.hdc);
              float pixPerInch = g.DpiY;

              baseline = (int)((float)baseline * pixPerInch / 1440f * ZoomFactor * 0.85f + 0.5f - 1f);
              return baseline;
            }
        }

        /// <summary>
        /// GetPositionFromCharIndex gives the top-left of the character. Adding Font.Height moves
        /// the point to roughly the bottom of that line.
        /// </summary>
        public Point GetBottomCharPosition(int index)
        {
            Point pt = GetPositionFromCharIndex(index);
            pt.Offset(0, Font.Height);
            return pt;
        }

        public void ShowErrorToolTip(ErrorInfo error, int index)
        {
            ShowToolTipUnderWord(ToolTipError, ToolTipHelper.GetErrorToolTip(error), index);
        }

        public void ShowDescriptionToolTip(ExpressionItem item, int index)
        {            
            ShowToolTipUnderWord(ToolTipDescription, ToolTipHelper.GetDescriptionToolTip(item, Theme.SyntaxStyles), index);
        }

        public void ShowDescriptionToolTip(ExpressionItem item, int index, int argNum)
        {
            ShowToolTipUnderWord(ToolTipDescription, ToolTipHelper.GetFuncDescriptionToolTip(item, Theme.SyntaxStyles, argNum), index);
        }

        /// <summary>
        /// The tooltip appears 4 pixels below the bottom of the character at index, in this
        /// control's coordinates.
        /// </summary>
        void ShowToolTipUnderWord(SuperTooltipElement toolTip, string msg, int index)
        {
            Point pt = GetBottomCharPosition(index);
            pt.Offset(0, 4);

            _toolTipError.Hide();
            _toolTipDescription.Hide();

            toolTip.Show(msg, this, pt);
        }

        #endregion

        #region Hover by word

        /// <summary>
        /// Both fields take part in comparisons, so the same text at a different position counts as
        /// a different word.
        /// </summary>
        class Word
        {
            public string Text
            {
                get;
                set;
            }

            public int StartIndex
            {
                get;
                set;
            }
        }

        public event WordLocationEventHandler WordMouseEnter;

        public event EventHandler WordMouseLeave;

        #endregion

        #region Overrides

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Text is captured before Clear because Clear empties it. Reassigning it restores the
            // characters without the colors applied by ApplyTextStyle.
            if (!Enabled)
            {  // 清除formatting
                var text = Text;
                Clear();
                Text = text;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Tab skips the base dialog-key handling entirely.
            if (keyData == Keys.Tab)
                return false;  // 禁止tab 输入
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// WordMouseLeave is raised only if a word was being hovered, so leaving over blank space
        /// raises nothing.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_wHover != null)
            {
                OnWordMouseLeave(e);
                _wHover = null;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // 检测特定word的hover情况
            base.OnMouseMove(e);

            int index = GetCharIndexFromPosition(e.Location);
            // Only positive indices count as being over text. Both 0 and -1 fall through to the
            // leave branch below.
            if (index > 0)
            {
                string txt = Text;
                string word = TextHelper.GetWordByIndex(txt, index);
                int wordStart = TextHelper.GetLeftWordPosition(txt, index);

                if (_wHover != null)
                {
                    // Moving straight from one word to another raises only WordMouseLeave on this
                    // move. The new word's WordMouseEnter comes on the next mouse move, once
                    // _wHover is null.
                    if (word != _wHover.Text || wordStart != _wHover.StartIndex)
                    {
                        _wHover = null;
                        OnWordMouseLeave(e);
                        return;
                    }
                }

                if (_wHover != null && word == _wHover.Text && wordStart == _wHover.StartIndex)
                    return;

                // Words that begin with a splitter character never raise WordMouseEnter.
                if (_wHover == null && !string.IsNullOrEmpty(word) && !TextHelper.IsSplitter(word[0]))
                {
                    _wHover = new Word() { StartIndex = wordStart, Text = word };                    
                    OnWordMouseEnter(new WordLocationEventArgs(e.Location, word, wordStart));
                }
                return;
            }
            if (_wHover != null)
            {
                _wHover = null;
                OnWordMouseLeave(e);
                return;
            }
        }

        /// <summary>
        /// EM_CHARFROMPOS returns the nearest character even when the point is past the text.
        /// Returning -1 when the index is at or past the end, or when the point is more than one
        /// pixel below that character's line, keeps blank space from counting as a hit.
        /// </summary>
        public override int GetCharIndexFromPosition(Point pt)
        {
            C1.Util.Win.Win32.POINT point = new C1.Util.Win.Win32.POINT(pt);
            int index = (int)C1.Util.Win.Win32.SendMessage(Handle, C1.Util.Win.Win32.Msg.EM_CHARFROMPOS, 0, ref point);

            string txt = Text;
            Point bottomPt = GetBottomCharPosition(index);
            if (index >= txt.Length || bottomPt.Y + 1 < pt.Y)
                return -1;

            return index;
        }

        protected override void WndProc(ref Message m)
        {
            // 支持禁用 Control.Selection 状态
            // 用于支持点击functions/properties/operators等弹出的预览字符串

            if (m.Msg == C1.Util.Win.Win32.Msg.WM_PAINT)
            {
                if (_enableSelection)
                {
                    base.WndProc(ref m);
                    return;
                }
                // With selection disabled, the paint message is answered with zero and the base
                // painting is skipped.
                m.Result = IntPtr.Zero;
            }
            else
                base.WndProc(ref m);
        }        

        /// <summary>
        /// Raised from OnMouseMove with the mouse location, the word and its start index.
        /// </summary>
        protected void OnWordMouseEnter(WordLocationEventArgs e)
        {
            if (WordMouseEnter != null)
                WordMouseEnter(this, e);
        }

        protected void OnWordMouseLeave(EventArgs e)
        {
            if (WordMouseLeave != null)
                WordMouseLeave(this, e);
        }

        #endregion

        #region IExpressionTextEditor interface

        /// <summary>
        /// The explicit interface members below all forward directly to the matching inherited
        /// Control members.
        /// </summary>
        Point IExpressionTextEditor.Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        int IExpressionTextEditor.SelectionStart
        {
            get
            {
                return base.SelectionStart;
            }
            set
            {
                base.SelectionStart = value;
            }
        }

        bool IExpressionTextEditor.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        Rectangle IExpressionTextEditor.ClientRectangle
        {
            get { return base.ClientRectangle; }
        }

        event KeyEventHandler IExpressionTextEditor.KeyDown
        {
            add { base.KeyDown += value; }
            remove { base.KeyDown -= value; }
        }

        event KeyPressEventHandler IExpressionTextEditor.KeyPress
        {
            add { base.KeyPress += value; }
            remove { base.KeyPress -= value; }
        }

        event EventHandler IExpressionTextEditor.LostFocus
        {
            add { base.LostFocus += value; }
            remove { base.LostFocus -= value; }
        }

        event EventHandler IExpressionTextEditor.RightToLeftChanged
        {
            add { base.RightToLeftChanged += value; }
            remove { base.RightToLeftChanged -= value; }
        }

        event MouseEventHandler IExpressionTextEditor.MouseMove
        {
            add { base.MouseMove += value; }
            remove { base.MouseMove -= value; }
        }

        event MouseEventHandler IExpressionTextEditor.MouseDown
        {
            add { base.MouseDown += value; }
            remove { base.MouseDown -= value; }
        }

        event EventHandler IExpressionTextEditor.TextChanged
        {
            add { base.TextChanged += value; }
            remove { base.TextChanged -= value; }
        }

        Form IExpressionTextEditor.FindForm()
        {
            return base.FindForm();
        }

        Point IExpressionTextEditor.PointToScreen(Point point)
        {
            return base.PointToScreen(point);
        }

        Graphics IExpressionTextEditor.CreateGraphics()
        {
            return base.CreateGraphics();
        }

        void IExpressionTextEditor.Invalidate()
        {
            base.Invalidate();
        }

        #endregion
    }
}

/*
 * A multiline-capable text box for editing HTML markup by hand, with keyboard shortcuts that wrap
 * the selection in tags, build lists and make Enter insert markup suited to where the caret sits.
 * Each edit works on the current selection: a guard first checks whether the selection or caret
 * sits inside a tag, then replacement text is built and passed to SetTextWithPossibleUndo, which
 * swaps it in as an undoable edit. OnKeyDown records in _keyProcessed whether it consumed a key,
 * and OnKeyPress and OnKeyUp read that flag so the same keystroke does not also type a character.
 */
namespace C1.Win.C1SuperTooltip.Design
{
    using System;
    using System.Globalization;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Text;

    /// <summary>
    /// Hidden from the toolbox.
    /// </summary>
    [ToolboxItem(false)]
    internal class HtmlTextBox : TextBox
    {
        /// <summary>
        /// Set by OnKeyDown for each key press and read by OnKeyPress and OnKeyUp, so those
        /// handlers must run after OnKeyDown for the same key.
        /// </summary>
        private bool _keyProcessed;
        /// <summary>
        /// One static font instance shared by every HtmlTextBox, so markup columns line up.
        /// </summary>
        private static Font _monospaceFont = new Font(FontFamily.GenericMonospace, 8.25f);

        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, 
            [MarshalAs(UnmanagedType.LPWStr)]
            string lParam);

        public HtmlTextBox() : base()
        {
            Font = _monospaceFont;
            this.WordWrap = false;
        }

        /// <summary>
        /// The DefaultValue matches the false the constructor sets, so the designer does not write
        /// out an unchanged value.
        /// </summary>
        [DefaultValue(false)]
        public new bool WordWrap
        {
            get {return base.WordWrap;}
            set {base.WordWrap = value;}
        }

        /// <summary>
        /// Wraps each run of plain text in the selection with the tag, line by line, leaving
        /// existing tags and line breaks outside the new tags; afterwards only the first wrapped
        /// run is selected.
        /// </summary>
        public void InsertTag(string tag)
        {
            int newSelLength = 0;
            int selStart = SelectionStart;
            string sel = SelectedText;
            // A caret or tag-free selection inside an existing tag would produce nested angle
            // brackets.
            if (IsInTag(selStart, sel))
            {
                // skip formatting
                return;
            }

            int selLength = sel.Length;
            bool modified = false;
            if (selLength == 0)
            {
                // no selection - just add start and end tags
                sel = "<" + tag + "></" + tag + ">";
                // Puts the caret between the new tags, e.g. for "b" it moves 3 characters past
                // "<b>".
                selStart += tag.Length + 2;
                modified = true;
            }
            else
            {
                StringBuilder sb = new StringBuilder(selLength + 7);

                // find the first tag (if any)
                int firstElement = sel.IndexOf('<');
                // If a '>' comes before any '<', the selection begins inside the tail of a tag, so
                // the scan starts in tag mode and copies that tail through unchanged.
                int firstEOT = sel.IndexOf('>');
                if (firstElement < 0)
                {
                    firstElement = selLength;
                }
                bool inTag = firstEOT >= 0 && firstEOT < firstElement;
                bool isLineStart = true;
                for (int i = 0; i < selLength; i++)
                {
                    char c = sel[i];
                    if (inTag)
                    {
                        // we are between "<" and ">"
                        sb.Append(c);
                        if (c == '>')
                        {
                         // Text right after a tag starts a new run that gets its own opening tag.
                         isLineStart = true;
                            inTag = false;
                        }
                        continue;
                    }
                    if (c == '<')
                    {
                        if (!isLineStart)
                        {
                            // A tag interrupts the current text run, so that run is closed first.
                            InsertClosingTag(sb, tag, ref newSelLength);
                            modified = true;
                        }
                        sb.Append(c);
                        inTag = true;
                        continue;
                    }
                    // not in tag
                    if (!isLineStart && (c == '\r' || c == '\n'))
                    {
                        InsertClosingTag(sb, tag, ref newSelLength);
                        modified = true;
                        isLineStart = true;
                    }
                    if (isLineStart)
                    {
                        // Control characters at the start of a line, such as the LF after a CR,
                        // stay outside any tag.
                        if (char.IsControl(c))
                        {
                            sb.Append(c);
                            continue;
                        }
                        isLineStart = false;
                        sb.Append('<');
                        sb.Append(tag);
                        sb.Append('>');
                        if (!modified)
                        {
                            // Only the first opening tag moves the new selection start; sb.Length
                            // then covers everything before and including that tag, e.g. "<b>" on
                            // its own gives 3.
                            selStart += sb.Length;
                        }
                    }
                    sb.Append(c);
                    if (!modified)
                    {
                        // newSelLength counts only the characters of the first run, so the new
                        // selection covers that text alone.
                        newSelLength++;
                    }
                }
                // Closes a run still open at the end; e.g. "ab\r\ncd" with "b" becomes
                // "<b>ab</b>\r\n<b>cd</b>" with "ab" selected.
                if (!inTag && !isLineStart)
                {
                    InsertClosingTag(sb, tag, ref newSelLength);
                    modified = true;
                }
                sel = sb.ToString();
            }
            // If the selection held only tags or control characters, nothing is changed.
            if (modified)
            {
                SetTextWithPossibleUndo(sel);
                SelectionStart = selStart;
                SelectionLength = newSelLength;
            }
        }

        /// <summary>
        /// Wraps the selection in a one-item ordered or unordered list, using "item 1" when nothing
        /// is selected, and selects the item text.
        /// </summary>
        public void InsertList(bool ordered)
        {
            int selStart = SelectionStart;
            string sel = SelectedText;
            // Skipped when the selection has an unmatched '<' or '>' or the caret sits inside a
            // tag.
            if (ContainsTagFragments(selStart, sel))
            {
                // command is not applicable
                return;
            }
            if (sel.Length == 0)
            {
                sel = "item 1";
            }
            string tag = ordered ? "ol" : "ul";

            string newSel = String.Format("<{0}>\r\n<li>{1}</li>\r\n</{0}>", tag, sel);
            SetTextWithPossibleUndo(newSel);

            // Skips "<ul>" or "<ol>" (tag.Length + 2), CRLF (2) and "<li>" (4), so the selection
            // lands on the item text.
            SelectionStart = selStart + tag.Length + 8;
            SelectionLength = sel.Length;
        }

        public void InsertImage(string image)
        {
            if (ContainsTagFragments(SelectionStart, SelectedText))
            {
                // command is not applicable
                return;
            }
            string sel = String.Format("<img src='res://{0}'>", image);
            SetTextWithPossibleUndo(sel);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Claims Enter in multiline mode so it reaches OnKeyDown and is not taken by the form,
            // for example as an accept-button press.
            if (keyData == Keys.Enter && this.Multiline)
            {
                return true;
            }
            return base.IsInputKey (keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            _keyProcessed = false;
            if (!e.Handled && !IsDisposed)
            {
                // Matches Ctrl alone; with Shift or Alt also held, these shortcuts do not fire.
                if (e.Modifiers == Keys.Control)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.A:
                            e.Handled = true;
                            SelectAll();
                            break;

                        case Keys.B:
                            e.Handled = true;
                            InsertTag("b");
                            break;

                        case Keys.I:
                            e.Handled = true;
                            InsertTag("i");
                            break;

                        case Keys.U:
                            e.Handled = true;
                            InsertTag("u");
                            break;

                        case Keys.P:
                            e.Handled = true;
                            InsertTag("p");
                            break;

                        case Keys.L:
                            e.Handled = true;
                            InsertList(false);
                            break;

                        case Keys.N:
                            e.Handled = true;
                            InsertList(true);
                            break;
                    }
                }
                else if (e.KeyData == Keys.Enter && this.Multiline)
                {
                    e.Handled = true;

                    // Enter inserts markup that depends on the nearest tag before the caret on the
                    // current line.
                    ListPosition pos = GetListPosition();
                    switch (pos)
                    {
                        case  ListPosition.NotInList:
                            SetTextWithPossibleUndo("<br>\r\n");
                            break;

                        case ListPosition.InItem:
                            SetTextWithPossibleUndo("</li>\r\n<li>");
                            break;

                        case ListPosition.BetweenItems:
                            SetTextWithPossibleUndo("\r\n<li></li>");
                            // The caret ends after the inserted text, so moving back 5 characters
                            // over "</li>" places it inside the new empty item.
                            SelectionStart -= 5;
                            break;

                        case ListPosition.Paragraph:
                            SetTextWithPossibleUndo("\r\n");
                            break;
                    }
                }
                if (e.Handled)
                {
                    _keyProcessed = true;
                }
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!e.Handled)
            {
                // Stops the KeyPress of a key OnKeyDown consumed from inserting its character,
                // such as the newline from Enter.
                e.Handled = _keyProcessed;
            }
            base.OnKeyPress (e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = _keyProcessed;
            }
            base.OnKeyUp (e);
        }
        
        /// <summary>
        /// Puts the closing tag before any trailing control characters such as CR or LF and
        /// shortens newSelLength by one for each one skipped, so line breaks stay outside the tag.
        /// </summary>
        private static void InsertClosingTag(StringBuilder sb, string tag, ref int newSelLength)
        {
            int n = sb.Length;
            while (n > 0 && char.IsControl(sb[n - 1]))
            {
                n--;
                newSelLength--;
            }
            sb.Insert(n, "</" + tag + ">");
        }

        /// <summary>
        /// True only when the selection has no angle brackets and, scanning back from selStart, a
        /// '&lt;' is found before any '&gt;'.
        /// </summary>
        private bool IsInTag(int selStart, string sel)
        {
            for (int i = 0; i < sel.Length; i++)
            {
                char c = sel[i];
                if (c == '<' || c == '>')
                {
                    return false;
                }
            }
            string s = Text;
            for (int i = selStart - 1; i >= 0; i--)
            {
                char c = s[i];
                if (c == '>')
                {
                    return false;
                }
                if (c == '<')
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the selection has a '&gt;' with no '&lt;' before it, ends with a '&lt;' still
        /// open, or begins inside a tag found by scanning back from selStart.
        /// </summary>
        private bool ContainsTagFragments(int selStart, string sel)
        {
            bool inTag = false;
            for (int i = 0; i < sel.Length; i++)
            {
                char c = sel[i];
                if (c == '<')
                {
                    inTag = true;
                    continue;
                }
                if (c == '>')
                {
                    if (!inTag)
                    {
                        return true;
                    }
                    inTag = false;
                }
            }
            if (inTag)
            {
                return true;
            }
            string s = Text;
            for (int i = selStart - 1; i >= 0; i--)
            {
                char c = s[i];
                if (c == '>')
                {
                    break;
                }
                if (c == '<')
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans back from the caret and checks at each position whether a known tag begins there,
        /// case-insensitively. The nearest match wins; the scan stops at a line feed or any other
        /// '&lt;'. For example, "&lt;li&gt;abc" before the caret gives InItem and "&lt;/li&gt;"
        /// gives BetweenItems.
        /// </summary>
        private ListPosition GetListPosition()
        {
            string s = Text;
            CultureInfo ci = CultureInfo.CurrentCulture;
            for (int i = SelectionStart - 1; i >= 0; i--)
            {
                if (String.Compare(s, i, "</p>", 0, 4, true, ci) == 0)
                {
                    return ListPosition.Paragraph;
                }
                if (String.Compare(s, i, "<li>", 0, 4, true, ci) == 0)
                {
                    return ListPosition.InItem;
                }
                if (String.Compare(s, i, "<ul>", 0, 4, true, ci) == 0 ||
                    String.Compare(s, i, "<ol>", 0, 4, true, ci) == 0 ||
                    String.Compare(s, i, "</li>", 0, 5, true, ci) == 0)
                {
                    return ListPosition.BetweenItems;
                }
                if (s[i] == '\n' || s[i] == '<')
                {
                    break;
                }
            }
            return ListPosition.NotInList;
        }

        /// <summary>
        /// EM_REPLACESEL replaces the selection with the text and leaves the caret after it; the
        /// nonzero wParam makes the change undoable. Before the window handle exists, the call does
        /// nothing.
        /// </summary>
        private void SetTextWithPossibleUndo(string text)
        {
            if (IsHandleCreated)
            {
                const int EM_REPLACESEL = 0xC2;
                SendMessage(Handle, EM_REPLACESEL, new System.IntPtr(-1), text);
            }
        }

        private enum ListPosition
        {
            NotInList,
            InItem,
            BetweenItems,
            Paragraph
        }
    }
}

/*
 * Splits paragraph text into word-sized inline text items and lays them out as wrapped lines,
 * left-to-right or right-to-left. AddText uses FindWordBreak to cut text after spaces, hyphens and
 * newlines and, when wrapping is on, around CJK characters or after every non-Arabic character
 * under BreakAll; each piece becomes an item flagged as wrappable if a word starts there. Layout
 * places the visible children, starts a new line on a forced break or an overflow, and backs up to
 * the last wrappable item when the overflow falls inside a word. It records the first child index
 * of each line, and in RTL it merges same-style runs on a line into row elements. AlignChildren
 * then uses those line indices for horizontal, baseline and vertical alignment, while _softBreak
 * passes the overflow signal from BreakBefore or BreakBeforeRtl back to Layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using static C1.Framework.Html.Css;

namespace C1.Framework
{
    /// <summary>
    /// Represents a paragraph package, which can contain element text package.
    /// </summary>
    public class ParagraphElement : BasePanel
    {
        /// <summary>
        /// Sentinel width meaning no width limit; Layout assigns it when no parent width is usable
        /// and later shrinks the width to the laid-out content whenever Width still equals it.
        /// </summary>
        internal const int WIDTH_NOT_SET = 1000000;

        /// <summary>
        /// Set by BreakBefore or BreakBeforeRtl when a break is caused by overflow rather than a
        /// forced break; Layout clears it before each check and reads it right after.
        /// </summary>
        private bool _softBreak;
        /// <summary>
        /// Carries across AddText calls whether the next text item begins a new word; it stays true
        /// when the previous text ended exactly at a break character.
        /// </summary>
        private bool _nextWrappable;
        /// <summary>
        /// Starts at -1 and is raised to the widest dirty child met during a left-to-right layout;
        /// Layout never lowers it.
        /// </summary>
        private int _minWidth = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParagraphElement"/> class
        /// with a specified style and text.
        /// </summary>
        /// <param name="style">The style for the element.</param>
        /// <param name="text">The text contained in the element.</param>
        public ParagraphElement(Style style, string text)
        {
            // Style is assigned before AddText because AddText reads Style.WordWrap; WordBreak has
            // not been set yet, so constructor text is split with the enum's default value.
            Style = style;
            AddText(text);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParagraphElement"/> class
        /// with a specified style.
        /// </summary>
        /// <param name="style">The style for the element.</param>
        public ParagraphElement(Style style) : this(style, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParagraphElement"/> class
        /// with the specified text.
        /// </summary>
        /// <param name="text">The text contained in the element.</param>
        public ParagraphElement(string text) : this(null, text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParagraphElement"/> class.
        /// </summary>
        public ParagraphElement() : this(null, null)
        {
        }
        
        /// <summary>
        /// Read only while AddText splits text, so changing it does not re-split items that were
        /// already added.
        /// </summary>
        internal Html.Css.WordBreak WordBreak { get; set; }

        /// <summary>
        /// Lets callers set or read the wrappable flag that AddText will give to the first item of
        /// the next text.
        /// </summary>
        internal bool NextWrappable
        {
            get { return _nextWrappable; }
            set { _nextWrappable = value; }
        }

        /// <summary>
        /// The inequality test only skips assigning an equal value.
        /// </summary>
        internal int MinWidth
        {
            get { return _minWidth; }
            set
            {
                if (_minWidth != value)
                    _minWidth = value;
            }
        }


        /// <summary>
        /// Appends text to the content of the element.
        /// </summary>
        /// <param name="text">The text to append.</param>
        public void AddText(string text)
        {
            // A null style is passed down to each created item.
            AddText(text, null);
        }

        /// <summary>
        /// Appends text with a specified style as an inline element.
        /// </summary>
        /// <param name="text">The text to append.</param>
        /// <param name="s">The style applied to the text.</param>
        public void AddText(string text, Style s)
        {
            // Empty or null text adds nothing and leaves _nextWrappable unchanged.
            if (text == null || text.Length == 0) return;

            // With no Style at all, wrapping is treated as enabled; this uses Style, not
            // RenderStyle.
            bool wordWrap = Style == null || Style.WordWrap;
            int last = 0;

            while (true)
            {
                // n is the index of the last character of the next piece, so each piece ends with
                // its break character; for "ab cd" the first call returns 2 and yields "ab ".
                int n = FindWordBreak(text, last, wordWrap, WordBreak);

                // No further break: the rest becomes one item, or nothing when the text ended
                // right after a break.
                if (n < 0)
                {
                    if (last >= text.Length)
                        break;

                    // Continuing "ab cd", the remainder "cd" is added with wrappable true because
                    // a space preceded it, then the flag is cleared since no break follows it.
                    AddTextElement(s, text.Substring(last), _nextWrappable);
                    _nextWrappable = false;
                    break;
                }

                // The first piece takes the carried flag; every later piece follows a break and is
                // therefore wrappable.
                AddTextElement(s, text.Substring(last, n - last + 1), _nextWrappable);
                _nextWrappable = true;
                last = n + 1;
            }
        }

        /// <summary>
        /// When overridden in a derived class, adds an inline text element 
        /// to the panel's children according the specified style and text.
        /// </summary>
        /// <param name="style">The style applied on the element.</param>
        /// <param name="text">The text contained in the element.</param>
        /// <param name="wrappable">Whether the element can be wrapped into next line
        /// automatically as needed.</param>
        protected virtual void AddTextElement(Style style, string text, bool wrappable)
        {
            // Overridable hook so derived paragraphs can create a different item type for each
            // piece.
            Children.Add(new ItemTextElement(style, text, wrappable));
        }

        /// <summary>
        /// Returns the index after which text may be split, scanning from start, or -1 if no split
        /// point exists before the end.
        /// </summary>
        private static int FindWordBreak(string text, int start, bool wordWrap, Html.Css.WordBreak wordBreak)
        {
            for (int k = start; k < text.Length; k++)
            {
                char c = text[k];

                // next is '\0' at the last character, which the CJK test treats as end of text.
                char next = k < text.Length - 1 ? text[k + 1] : '\0';

                // Space, hyphen and newline split the text even when word wrap is off.
                if (_breakChars.IndexOf(c) > -1)
                    return k;

                if (wordWrap)
                {
                    // A CJK character on either side allows a break between c and next unless
                    // KeepAll is set, c is in the no-line-end table, or next is in the
                    // no-line-start table.
                    if (IsCJK(c) || IsCJK(next))
                    {
                        if (wordBreak != Html.Css.WordBreak.KeepAll &&
                            _badCharAtEnd.IndexOf(c) <= -1 &&
                            (next <= '\0' || _badCharAtStart.IndexOf(next) <= -1))
                            return k;
                    }
                    else if (wordBreak == Html.Css.WordBreak.BreakAll && !IsArabic(c))
                    {
                        // BreakAll with non-CJK text makes every non-Arabic character its own
                        // piece.
                        return k;
                    }
                }
            }

            return -1;
        }

        private static bool IsCJK(char c)
        {
            return
                (c >= 0x1100 && c <= 0x11FF) || // Hangul Jamo
                (c >= 0x2E80 && c <= 0xD7FF) || // Radicals, etc...
                (c >= 0xF900 && c <= 0xFAFF) || // CJK Compatibility Ideographs
                (c >= 0xFE30 && c <= 0xFE4F) || // CJK Compatibility Forms
                (c >= 0xFF00 && c <= 0xFFEF);   // Fullwidth Forms
        }

        private static bool IsArabic(char c)
        {
            return
                (c >= 0x0600 && c <= 0x06FF) || /* Arabic */
                (c >= 0x0750 && c <= 0x077F) || /* Arabic Supplement */
                (c >= 0xFB50 && c <= 0xFC3F) || /* Arabic Presentation Forms-A */
                (c >= 0xFE70 && c <= 0xFEFC);   /* Arabic Presentation Forms-B */
        }

        /// <summary>
        /// Gets whether the content should be breaked before the child element
        /// </summary>
        /// <param name="e">The child element</param>
        /// <param name="lineEnd">The current end position of line</param>
        /// <param name="width">The width of panel</param>
        /// <returns>true if content should be breaked before the child element,
        /// otherwise false</returns>
        protected virtual bool BreakBefore(Element e, int lineEnd, int width)
        {
            // A forced break before the element wins regardless of width or wrapping.
            if ((e.ForceLineBreak & Element.LineBreak.Before) != 0)
                return true;

            // Layout passes r.Right as width, so both sides are absolute x; with lineEnd 90,
            // e.Width 20 and width 100, 110 exceeds 100 and the element moves to a new line.
            if (RenderStyle.WordWrap && lineEnd + e.Width > width)
            {
                _softBreak = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets whether the content should be breaked before the child element in RTL
        /// </summary>
        /// <param name="e">The child element</param>
        /// <param name="lineStart">The current start position of line</param>
        /// <param name="start">The start position of panel</param>
        /// <returns>True if content should be breaked before the child element,
        /// otherwise false</returns>
        protected virtual bool BreakBeforeRtl(Element e, int lineStart, int start)
        {
            // Mirror of BreakBefore: lines grow leftward from lineStart, and Layout passes r.X as
            // start.
            if ((e.ForceLineBreak & Element.LineBreak.Before) != 0)
                return true;

            // With lineStart 30, e.Width 40 and start 0, the element would begin at -10, left of
            // the panel, so it wraps.
            if (RenderStyle.WordWrap && lineStart - e.Width < start)
            {
                _softBreak = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets whether the content should be breaked after the child element.
        /// </summary>
        /// <param name="e">The child element</param>
        /// <returns>True if content should be breaked after the child element,
        /// otherwise false</returns>
        protected virtual bool BreakAfter(Element e)
        {
            // Only a forced after-break counts; Layout stores the result and applies it to the
            // next visible child.
            return (e.ForceLineBreak & Element.LineBreak.After) != 0;
        }

        /// <summary>
        /// Gets whether there should be space between two child elements.
        /// </summary>
        /// <param name="above">The child element displayed above the second</param>
        /// <param name="below">The child element displayed below the first</param>
        /// <returns>The extra spacing between two elements</returns>
        protected virtual int GetExtraSpacing(Element above, Element below)
        {
            // Added to the vertical position between lines; above is null when no earlier visible
            // child with width exists.
            return 0;
        }

        /// <summary>
        /// Lays out the paragraph to a specified graphics object.
        /// </summary>
        /// <param name="g">The graphics object used for layout.</param>
        public override void Layout(Graphics g)
        {
            // A clean paragraph keeps its previous layout.
            if (!IsDirty)
                return;

            ElementList children = Children;

            // show the text items again and drop the rows merged by a previous RTL layout
            for (int k = children.Count - 1; k >= 0; k--)
            {
                // The loop runs backward so RemoveAt does not shift children that are still to be
                // visited.
                ItemTextElement textItem = children[k] as ItemTextElement;
                if (textItem != null)
                    textItem.SetFlags(ElementFlags.Visible, true);
                else if (children[k] is RowTextElement)
                    children.RemoveAt(k);
            }

            // With a usable parent width the paragraph wraps to the parent's content width;
            // otherwise it gets the sentinel and effectively never soft-wraps.
            if (AutoWidth)
            {
                int width = WIDTH_NOT_SET;
                if (Parent != null && Parent.Width != WIDTH_NOT_SET)
                {
                    if (Parent.ContentBounds.Width > 0)
                        width = Parent.ContentBounds.Width;
                }
                SetWidth(width);
            }

            Rectangle r = ContentBounds;
            Point p = r.Location;
            int ascent = 0;
            int descent = 0;
            Size size = new Size(r.Width, 0);
            List<int> lines = new List<int>();
            lines.Add(0);
            bool breakNext = false;
            bool lineStart = true;
            // wrapIndex and the wrap* values snapshot the position and line metrics just before
            // the last wrappable item on the current line, for backing up.
            int wrapIndex = -1;
            int wrapAscent = 0;
            int wrapDescent = 0;
            int wrapX = 0;

            if (!RightToLeft)
            {
                // The indent only affects the first line, because every break resets x to r.Left.
                p.X += RenderStyle.Indent;
                int right = r.X;
                int wrapRight = 0;

                for (int i = 0; i < children.Count; i++)
                {
                    Element e = children[i];
                    ItemTextElement item = e as ItemTextElement;

                    if (e.Visible)
                    {
                        if (e.IsDirty)
                        {
                            e.Layout(g);
                            MinWidth = Math.Max(MinWidth, e.Bounds.Width);
                        }

                        // Cleared so that _softBreak afterwards reflects only this element's
                        // BreakBefore call.
                        _softBreak = false;

                        // Overflow is not checked at line start, so an item wider than the line is
                        // placed alone rather than producing endless empty lines.
                        if (breakNext || !lineStart && BreakBefore(e, p.X, r.Right))
                        {
                            // a soft break inside a word - go back to the last wrappable element
                            if (_softBreak && item != null && !item.Wrappable && wrapIndex > 0)
                            {
                                // Example: items "ab " then "c" (wrappable) and "d" (not) form the
                                // word "cd"; if "d" overflows, layout resumes at "c" so the whole
                                // word moves down, and restoring ascent, descent and right removes
                                // the moved items from the finished line.
                                i = wrapIndex;
                                p.X = wrapX;
                                right = wrapRight;
                                ascent = wrapAscent;
                                descent = wrapDescent;
                                e = children[i];
                            }

                            // The new line starts at the left edge and below the finished line's
                            // ascent plus descent.
                            p.X = r.Left;
                            p.Y += ascent + descent;
                            p.Y += GetExtraSpacing(GetPreviousElement(i), e);
                            lineStart = true;
                            ascent = descent = 0;
                            wrapIndex = -1;
                            lines.Add(i);
                        }
                        else if (!lineStart && item != null && item.Wrappable)
                        {
                            // A line's first item is never snapshotted, since backing up to it
                            // would gain nothing.
                            wrapIndex = i;
                            wrapX = p.X;
                            wrapRight = right;
                            wrapAscent = ascent;
                            wrapDescent = descent;
                        }

                        // Elements with no size are not positioned and do not end the line start.
                        if (e.Width > 0 || e.Height > 0)
                        {
                            lineStart = false;
                            e.Location = p;
                            p.X += e.Width;
                            right = Math.Max(right, p.X);
                            int lineDescent = e.LineDescent;
                            // Ascent is the part above the baseline; items of height 20 with
                            // descent 4 and height 14 with descent 3 give ascent 16, descent 4 and
                            // a line height of 20.
                            ascent = Math.Max(ascent, e.Height - lineDescent);
                            descent = Math.Max(descent, lineDescent);
                        }

                        breakNext = BreakAfter(e);
                    }
                }

                // A line entry with no placed content, such as after a trailing forced break, is
                // dropped; an empty paragraph ends with no lines.
                if (lineStart)
                    lines.RemoveAt(lines.Count - 1);

                // Under the sentinel width, the paragraph shrinks to its widest line.
                if (Width == WIDTH_NOT_SET)
                    size.Width = right - r.X;
            }
            else
            {
                // RTL lines start at the right edge less the indent; each element's width is
                // subtracted before it is placed, so Location stays its left edge.
                p.X += r.Width - RenderStyle.Indent;
                int left = r.Right;
                int wrapLeft = 0;
                // Records whether any text item was placed; the run-merging step only runs when
                // one was.
                Element lastText = null;
                int index = 0;

                for (; index < children.Count; index++)
                {
                    Element e = children[index];
                    ItemTextElement item = e as ItemTextElement;

                    if (e.Visible)
                    {
                        if (e.IsDirty)
                            e.Layout(g);

                        _softBreak = false;

                        if (breakNext || !lineStart && BreakBeforeRtl(e, p.X, r.X))
                        {
                            // a soft break inside a word - go back to the last wrappable element
                            if (_softBreak && item != null && !item.Wrappable && wrapIndex > 0)
                            {
                                index = wrapIndex;
                                p.X = wrapX;
                                left = wrapLeft;
                                ascent = wrapAscent;
                                descent = wrapDescent;
                                e = children[index];
                            }

                            p.X = r.Right;
                            p.Y += ascent + descent;
                            p.Y += GetExtraSpacing(GetPreviousElement(index), e);
                            lineStart = true;
                            ascent = descent = 0;
                            wrapIndex = -1;
                            lines.Add(index);
                        }
                        else if (!lineStart && item != null && item.Wrappable)
                        {
                            wrapIndex = index;
                            wrapX = p.X;
                            wrapLeft = left;
                            wrapAscent = ascent;
                            wrapDescent = descent;
                        }

                        if (e.Width > 0 || e.Height > 0)
                        {
                            lineStart = false;
                            p.X -= e.Width;
                            e.Location = p;
                            left = Math.Min(left, p.X);
                            if (item != null)
                                lastText = e;
                            int lineDescent = e.LineDescent;
                            ascent = Math.Max(ascent, e.Height - lineDescent);
                            descent = Math.Max(descent, lineDescent);
                        }

                        breakNext = BreakAfter(e);
                    }
                }

                if (lineStart)
                    lines.RemoveAt(lines.Count - 1);

                if (Width == WIDTH_NOT_SET)
                {
                    // dx equals left minus r.X; for r.X 0, content width 1000000 and leftmost edge
                    // 999850, dx is 999850, the width becomes 150 and every visible child moves
                    // left by that much.
                    int dx = size.Width - r.Right + left;
                    size.Width -= dx;
                    foreach (Element child in children)
                    {
                        if (child.Visible)
                        {
                            p = child.Location;
                            p.X -= dx;
                            child.Location = p;
                        }
                    }
                }

                if (lastText != null)
                {
                    // merge runs of text items with the same style on each line into one row element
                    StringBuilder sb = new StringBuilder();
                    // lines[line] after the increment is the next line's first index, so end
                    // bounds the current line.
                    int line = 0;
                    index = 0;

                    while (line < lines.Count)
                    {
                        line++;
                        int end = line < lines.Count ? lines[line] : children.Count;

                        // Non-text children before the next text item are passed over.
                        while (index < end && !(children[index] is ItemTextElement))
                            index++;

                        while (index < end)
                        {
                            int first = index;
                            Element run = children[index];
                            Style runStyle = run.Style;
                            bool hitTestable = run.HitTestable;
                            int count = 1;
                            index++;

                            for (; index < end; index++)
                            {
                                run = children[index];
                                if (run is ItemTextElement)
                                {
                                    // Styles must be the same instance, not merely equal, and
                                    // hit-testability must match for items to share a run.
                                    if (!object.ReferenceEquals(runStyle, run.Style) || hitTestable != run.HitTestable)
                                        break;
                                    count++;
                                }
                                else if (run.Visible || run is Html.HyperlinkElement)
                                {
                                    break;
                                }
                            }

                            Rectangle bounds = Rectangle.Empty;
                            sb.Length = 0;

                            // A single-item run produces no row because sb stays empty.
                            if (count > 1)
                            {
                                for (int j = first; j < index; j++)
                                {
                                    ItemTextElement text = children[j] as ItemTextElement;
                                    if (text != null)
                                    {
                                        sb.Append(text.Text);
                                        if (text.Width > 0)
                                        {
                                            if (bounds.Width > 0)
                                                bounds = Rectangle.Union(bounds, text.Bounds);
                                            else
                                                bounds = text.Bounds;
                                        }
                                        // Merged source items are hidden; the start of the next
                                        // Layout shows them again.
                                        text.SetFlags(ElementFlags.Visible, false);
                                    }
                                }
                            }

                            if (sb.Length > 0)
                            {
                                RowTextElement row = new RowTextElement(runStyle, sb.ToString());
                                row.HitTestable = hitTestable;
                                // The row goes right after its run; it is laid out, then given the
                                // union of the source bounds as its bounds.
                                children.Insert(index, row);
                                row.Layout(g);
                                row.Bounds = bounds;
                                end++;
                                // The insertion shifts later children by one, so the current end
                                // and every later line start move up by one.
                                for (int j = line; j < lines.Count; j++)
                                    lines[j] += 1;
                                index++;
                            }

                            while (index < end && !(children[index] is ItemTextElement))
                                index++;
                        }
                    }
                }
            }

            // Height runs from the content top to the bottom of the last line.
            size.Height = p.Y + ascent + descent - r.Y;
            SizeToContent(g, true, size);

            if (Style != null && Style.DisplayBlock)
            {
                for (int i = 0; i < children.Count; i++)
                {
                    Element e = children[i];
                    // In block display each child's height is set to the last line's ascent.
                    e.Bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, ascent);
                }
            }

            // AlignChildren needs at least one line, since AlignVertically reads the last entry.
            if (lines.Count > 0)
                AlignChildren(lines);

            // Cleared last so later Layout calls return early until something marks the paragraph
            // dirty.
            SetDirty(false);
        }

        private Element GetPreviousElement(int index)
        {
            int i = index - 1;
            ElementList children = Children;

            // Skips hidden and zero-width children, the same ones Layout leaves unplaced or treats
            // as empty.
            while (i >= 0 && (!children[i].Visible || children[i].Width == 0))
                i--;

            return i >= 0 ? children[i] : null;
        }

        private void AlignChildren(List<int> lines)
        {
            Rectangle r = ContentBounds;
            Style s = RenderStyle;
            Alignment a = s.HorizontalAlignment;

            if (a != Alignment.Near_All && a != Alignment.Near)
            {
                // Spread is not applied at all in right-to-left paragraphs.
                if (a != Alignment.Spread || !RightToLeft)
                {
                    // the last line of a spread paragraph is not justified
                    int count = a == Alignment.Spread ? lines.Count - 1 : lines.Count;
                    for (int line = 0; line < count; line++)
                    {
                        int first = lines[line];
                        int end = line + 1 < lines.Count ? lines[line + 1] : Children.Count;
                        // With Spread, lines ending in a forced after-break are also left
                        // unjustified, like the last line.
                        if (a != Alignment.Spread || (Children[end - 1].ForceLineBreak & Element.LineBreak.After) == 0)
                            AlignHorizontally(r, a, first, end - first);
                    }
                }
            }

            for (int line = 0; line < lines.Count; line++)
            {
                int first = lines[line];
                int end = line + 1 < lines.Count ? lines[line + 1] : Children.Count;
                // Baselines are aligned for every line whatever the horizontal alignment.
                AlignBaseLine(first, end - first);
            }

            if (s.VerticalAlignment != Alignment.Near_All && s.VerticalAlignment != Alignment.Near)
                AlignVertically(r, s.VerticalAlignment, lines);
        }

        private void AlignBaseLine(int first, int count)
        {
            int baseLine = 0;
            for (int i = first; i < first + count; i++)
            {
                Element e = Children[i];
                // The line's baseline is its largest ascent; with ascents 16 and 11, the second
                // element moves down 5.
                baseLine = Math.Max(baseLine, e.Height - e.LineDescent);
            }

            for (int i = first; i < first + count; i++)
            {
                Element e = Children[i];
                int ascent = e.Height - e.LineDescent;
                e.Offset(0, baseLine - ascent);
            }
        }

        private void AlignVertically(Rectangle r, Alignment align, List<int> lines)
        {
            int bottom = 0;
            // Only the last line's children decide the content bottom.
            for (int i = lines[lines.Count - 1]; i < Children.Count; i++)
                bottom = Math.Max(bottom, Children[i].Bounds.Bottom);

            int space = r.Bottom - bottom;
            if (space <= 0)
                return;

            switch (align)
            {
                case Alignment.Far:
                    Children.Offset(0, space);
                    break;
                case Alignment.Center:
                    // Integer halving, so 7 spare pixels shift everything by 3.
                    Children.Offset(0, space / 2);
                    break;
                case Alignment.Spread:
                    for (int line = 0; line < lines.Count; line++)
                    {
                        int first = lines[line];
                        int end = line + 1 < lines.Count ? lines[line + 1] : Children.Count;
                        // Line k moves space*k/(count-1): with 30 spare pixels over 4 lines the
                        // shifts are 0, 10, 20 and 30; a single line stays put.
                        int dy = lines.Count > 1 ? space * line / (lines.Count - 1) : 0;
                        for (int i = first; i < end; i++)
                            Children[i].Offset(0, dy);
                    }
                    break;
            }
        }

        /// <summary>
        /// FindWordBreak splits after any of these characters.
        /// </summary>
        static string _breakChars = " -\n";
        /// <summary>
        /// FindWordBreak refuses a CJK break when the following character is listed here.
        /// </summary>
        static string _badCharAtStart=  "!%),.:;>?]}¢¨°·ˇˉ―‖’”„‟†‡›℃∶、。〃〆〈《「『〕〗〞︵︹︽︿﹃﹘﹚﹜！＂％＇），．：；？］｀｜｝～·–— ’”•‥„‧ †╴ 、。〆〈《「『〕〞︰︱︲︳︵︷︹︻︽︿﹁﹃﹏﹐﹑﹒\uFE53﹔﹕﹖﹘﹚﹜！），．：；？］｜｝､)]｝〕〉》」』】〙〗〟’”｠»ヽヾーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇺㇻㇼㇽㇾㇿ々〻‐゠–〜 ?!‼⁇⁈⁉・、:;,。.!%),.:;?]}¢°’”†‡℃〆〈《「『〕！％），．：；？］｝";
        /// <summary>
        /// FindWordBreak refuses a CJK break when the current character is listed here.
        /// </summary>
        static string _badCharAtEnd = "$(*,£¥·‘“〈《「『【〔〖〝﹗﹙﹛＄（．［｛￡￥([{£¥‘“‵々〇〉》」〔〝︴︶︸︺︼︾﹀﹂﹗﹙﹛（｛([｛〔〈《「『【〘〖〝‘“｟«—…‥〳〴〵漢字$([\\{£¥‘“々〇〉》」〔＄（［｛｠￥￦ #";

        /// <summary>
        /// Text piece created by AddText, carrying whether a word starts at it; EnforceRtl makes
        /// the style's direction override the inherited one.
        /// </summary>
        internal class ItemTextElement : TextElement
        {
            private bool _wrappable;

            public ItemTextElement(Style style, string text, bool wrappable)
                : base(style, text)
            {
                _wrappable = wrappable;

                if (style != null && style.EnforceRtl)
                    RightToLeft = style.RightToLeft;
            }

            internal bool Wrappable
            {
                get { return _wrappable; }
            }

            public override void Layout(Graphics g)
            {
                if (IsDirty)
                {
                    // Only auto-sized items are measured; the dirty flag is cleared either way.
                    if (AutoSize)
                    {
                        int cjk = 0;
                        object value = GetValue();

                        string t = value as string;

                        if (t != null)
                        {
                            for (int i = 0; i < t.Length; i++)
                            {
                                if (IsCJK(t[i]))
                                    cjk++;
                            }
                        }

                        Style s = RenderStyle;
                        Rectangle r = ContentBounds;
                        // -1 leaves width unconstrained for auto-width items; otherwise the text
                        // is measured within the current content width.
                        r.Size = Measure(s, g, value, AutoWidth ? -1 : r.Width);

                        // for CJK - compensate doubled light size
                        if (AutoWidth && cjk > 0)
                            r.Width += r.Height * cjk / 8 / t.Length;

                        // The measured rectangle passes through the style's Inflate before it
                        // becomes the element size.
                        r = s.Inflate(r);
                        SetSize(r.Size);
                    }

                    SetDirty(false);
                }
            }
        }

        /// <summary>
        /// Right-to-left row made by Layout from a merged run of same-style text items and removed
        /// at the start of the next Layout.
        /// </summary>
        private class RowTextElement : TextElement
        {
            public RowTextElement(Style style, string text)
                : base(style, text)
            {
                RightToLeft = true;
            }
        }
    }
}

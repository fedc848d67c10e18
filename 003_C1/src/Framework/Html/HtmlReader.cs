using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace C1.Framework.Html
{
    /// <summary>
    /// Partial HTML parser for extracting tags, their attributes, and
    /// the enclosed text.
    /// </summary>
    internal class HtmlReader
    {
        // HTML string being parsed.
        private string _html;
        // Tag of last element produced by Read.
        private string _tag;
        // Text of last element produced by Read.
        private string _text;
        // Current position in HTML string (scanning left to right).
        private int _position;
        // Hashtable of attributes for the most recent tag.
        private Hashtable _atts;

        static HtmlReader()
        {
            // Splits a tag body into the name and the rest. A tag with no whitespace does not
            // match, and ParseTag then uses the whole text as the name.
            _rxTag = new Regex(@"(\S+)\s+(.*)$", RegexOptions.Compiled | RegexOptions.Singleline);
            _rxWhiteSpace = new Regex(@"\s+", RegexOptions.Compiled | RegexOptions.Singleline);
            var rxAttPatns = new []
            {
                @"(\S+)\s*=\s*([^'"" ]+)",
                @"(\S+)\s*=\s*'([^']*)'",
                @"(\S+)\s*=\s*\""([^""]*)\""",
            };
            _rxAtt = new Regex[rxAttPatns.Length];
            for (var i = 0; i < rxAttPatns.Length; i++)
            {
                _rxAtt[i] = new Regex(rxAttPatns[i], RegexOptions.Compiled);
            }
        }
        public HtmlReader(string htmlString)
        {
            _html = htmlString;
            _position = 0;
            _atts = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
            ParseTag(string.Empty);
        }

        /// <summary>
        /// Extracts the next tag, its attributes, and the text that the tag encapsulates.
        /// Access this information through the Tag, Attributes, and Text properties.
        /// </summary>
        /// <returns><c>true</c> if successfully parsed a tag, or <c>false</c> if we're at the end of the string.</returns>
        public bool Read()
        {
            _text = string.Empty;
            ParseTag(string.Empty);

            // We've reached the end of the html string...
            if (_position >= _html.Length)
            {
                // Position int.MaxValue is the end-of-file marker that EndOfFile tests for.
                _position = int.MaxValue;
                return false;
            }

            // We're at a tag..
            if (_html[_position] == '<')
            {
                // Check whether we're in a comment element..
                bool inComment = _position + 3 < _html.Length && _html.Substring(_position + 1, 3) == "!--";
                // For a comment, pos lands on the final '>' of "-->". If either search fails, pos
                // stays at or before _position and the '<' is read as text.
                var pos = inComment ? _html.IndexOf(@"-->", _position + 1) + 2 : IndexOfUnquoted(_html, '>', _position + 1);
                if (_position < pos)
                {
                    var tag = _html.Substring(_position + 1, pos - _position - 1);
                    if (inComment && 5 <= tag.Length)
                    {
                        // The comment body drops the leading "!--" and the trailing "--", which
                        // are five characters in all.
                        var text = tag.Substring(3, tag.Length - 5);
                        SetText(text);
                        tag = "!--";
                    }

                    ParseTag(tag);
                    _position = pos + 1;
                    return true;
                }
            }

            // In some cases, e.g. <script> ... x > y...</script>, we may need to extend
            // the text to include subsequent tags. Subsequent processing should strip
            // any tags in the text.
            var nextPos = _html.IndexOf('<', _position + 1);
            if (nextPos < 0)
            {
                nextPos = _html.Length;
            }
            SetText(_html.Substring(_position, nextPos - _position));
            _position = nextPos;

            // Text runs are never empty here, so Read falls through to the next node instead of
            // returning an empty one.
            return (0 < _text.Length) || Read();
        }

        /// <summary>Gets the tag of the last element produced by Read.</summary>
        public string Tag
        {
            get { return _tag; }
        }

        /// <summary>Gets the attributes of the last tag found.</summary>
        public Hashtable Attributes
        {
            get { return _atts; }
        }

        /// <summary>Gets the text between the last tag found and the start of the next tag.</summary>
        public string Text
        {
            get { return _text; }
        }

        /// <summary>Gets the current position in HTML string (scanning left to right).</summary>
        public int Position
        {
            get { return _position; }
        }

        /// <summary>Determines whether the end of file is reached.</summary>
        /// <returns><c>true</c>, if the end of file is reached, <c>false</c> otherwise.</returns>
        public bool EndOfFile()
        {
            return _position == int.MaxValue;
        }

        /// <summary>Skips the tag.</summary>
        /// <returns><c>true</c> if the end of the tag was found.</returns>
        public bool SkipTag()
        {
            return SkipTag(null);
        }

        /// <summary>
        /// Skips the tag until the specified end of the tag.
        /// </summary>
        /// <param name="endTag">the end tag</param>
        /// <returns><c>true</c> if the end of the tag was found.</returns>
        public bool SkipTag(string endTag)
        {
            if (endTag == null)
            {
                // With no explicit end tag, the closing form of the current tag is used. For
                // example, "script" skips past "</script>", matched without regard to case.
                endTag = string.Format("</{0}>", Tag);
            }

            var len = endTag.Length;
            for (var i = _position; i < _html.Length; i++)
            {
                // The compare clamps to the end of the string, so a partial match at the tail
                // fails instead of throwing.
                if (string.Compare(endTag, 0, _html, i, len, true) == 0)
                {
                    _position = i + len;
                    return true;
                }
            }
            return false;
        }

        /// <summary>Skips the whitespace.</summary>
        /// <returns><c>true</c> if breaking whitespace was skipped.</returns>
        public bool SkipWhitespace()
        {
            var foundIt = false;
            while (_position < _html.Length)
            {
                // Space NBSP : nbsp is not whitespace..
                var c = _html[_position];
                if (!char.IsWhiteSpace(c))
                {
                    break;
                }

                // Non-breaking spaces are consumed but do not count as a breaking gap for the
                // return value.
                foundIt |= c != '\u00A0' && c != '\u202F';

                _position++;
            }
            return foundIt;
        }

        /// <summary>
        /// Decode the text taking into account line breaks and normal whitespace processing.
        /// </summary>
        /// <param name="preFormatted">true for line breaks.</param>
        /// <returns>A <see cref="string"/> that represents the current <see cref="HtmlReader"/>.</returns>
        public string DecodeText(bool preFormatted)
        {
            var text = string.Empty;
            if (_text.Length > 0)
            {
                text = _text;
                if (!preFormatted)
                {
                    // Compress whitespace to single spaces for non-preformatted text.
                    text = _rxWhiteSpace.Replace(text, " ");
                }
                else
                {
                    // Expand any tabs into spaces
                    text = ExpandTabs(text, 8);
                }

                // Entities are decoded after whitespace handling, so an encoded &nbsp; survives
                // the whitespace collapse.
                text = HttpUtility.HtmlDecode(text);
            }
            return text;
        }

        /// <summary>
        /// Converts the tabs into spaces in the specified text.
        /// </summary>
        /// <param name="text">The text to expand.</param>
        /// <param name="spacing">The expand depth.</param>
        /// <returns>The text with the tabs expanded.</returns>
        private string ExpandTabs(string text, int spacing)
        {
            if (text.IndexOf('\t') > -1)
            {
                // The text is decoded first so that each tab is counted against the visible
                // columns. DecodeText then decodes it again.
                text = HttpUtility.HtmlDecode(text);

                var sb = new StringBuilder();
                int position = 0;
                foreach (char ch in text)
                {
                    if (ch == '\t')
                    {
                        sb.Append(' ');
                        ++position;

                        // Padding reaches the next multiple of spacing. For example, with spacing
                        // 8, a tab at column 3 adds 5 spaces.
                        while ((position % spacing) != 0)
                        {
                            sb.Append(' ');
                            ++position;
                        }
                    }
                    else if (ch == '\r' || ch == '\n')
                    {
                        sb.Append(ch);
                        position = 0;
                    }
                    else
                    {
                        sb.Append(ch);
                        position++;
                    }
                }

                text = sb.ToString();
            }
            return text;
        }

        private void SetText(string value)
        {
            _text = value;
        }

        private static Regex _rxTag, _rxWhiteSpace;
        private static Regex[] _rxAtt;

        // Parse the tag and its attributes. Place the name of the tag into the
        // _tag property and place the attribute name:value pairs into the _atts
        // hashtable.
        private void ParseTag(string tag)
        {
            _tag = string.Empty;
            _atts.Clear();
            if (0 < tag.Length)
            {
                var match = _rxTag.Match(tag);
                // A name-only tag such as "br/" loses its trailing slash and is lower-cased.
                // Attribute names keep their case, but the table ignores case.
                _tag = match.Success ? match.Groups[1].Value.ToLower() : tag.ToLower().TrimEnd('/');
                if (match.Success && match.Groups.Count > 2)
                {
                    var body = match.Groups[2].Value.Trim();
                    ParseAttributes(body);
                }
            }
        }

        // Index of the specified character that exists outside a quoted string
        // within str, starting at the specified position.
        private static int IndexOfUnquoted(string str, char chrFind, int start)
        {
            // In a single string or double string.
            bool isInSingleQuotes = false;
            bool isInDoubleQuotes = false;
            for (var i = start; i < str.Length; i++)
            {
                if (str[i] == chrFind)
                {
                    // A quote character starts or ends quoting only when it is not the character
                    // being searched for, so '>' inside quoted attribute values is ignored.
                    if (!isInSingleQuotes && !isInDoubleQuotes)
                    {
                        return i;
                    }
                }
                else if (str[i] == '\'' && !isInDoubleQuotes)
                {
                    isInSingleQuotes = !isInSingleQuotes;
                }
                else if (str[i] == '"' && !isInSingleQuotes)
                {
                    isInDoubleQuotes = !isInDoubleQuotes;
                }
            }
            return -1;
        }

        // Index of the specified character that exists outside a quoted string
        // within str.
        private static int IndexOfUnquoted(string str, char chrFind)
        {
            return IndexOfUnquoted(str, chrFind, 0);
        }

        // Called by ParseTag to parse the attribute name:value pairs within the specified body.
        // Any attribute name:value (or name=value or name) pairs that are present are placed
        // into the internal _atts hashtable.
        private void ParseAttributes(string body)
        {
            var cr = new[] { ' ', '\t', '\n', '\r' };
            var crAndEq = new[] { ' ', '\t', '\n', '\r', '=' };
            var posWithin = 0;
            while (posWithin < body.Length)
            {
                // Skip any leading whitespace.
                while (posWithin < body.Length - 1 && char.IsWhiteSpace(body, posWithin))
                {
                    ++posWithin;
                }

                var posEquals = body.IndexOfAny(crAndEq, posWithin);
                if (posEquals < 0)
                {
                    posEquals = body.Length;
                }
                var att = body.Substring(posWithin, posEquals - posWithin);

                // Remove trailing '/' of '/tag'.
                att = att.TrimEnd('/');
                posWithin = posEquals;

                // Skip whitespace.
                while (posWithin < body.Length - 1 && char.IsWhiteSpace(body, posWithin))
                {
                    ++posWithin;
                }

                // Get attribute value.
                string val = null;
                // A name with no '=' is stored with a null value, which callers such as the border
                // handling read as present without a value.
                if (posWithin < body.Length && body[posWithin] == '=')
                {
                    ++posWithin;

                    // Skip whitespace
                    while (posWithin < body.Length - 1 && char.IsWhiteSpace(body, posWithin))
                    {
                        ++posWithin;
                    }

                    if (posWithin < body.Length)
                    {
                        char ch = body[posWithin];
                        if (ch == '\'' || ch == '\"')
                        {
                            posEquals = body.IndexOf(ch, posWithin + 1);
                            if (posEquals < 0)
                            {
                                posEquals = body.Length;
                            }
                            // An unclosed quote takes the value to the end of the body.
                            val = body.Substring(posWithin + 1, posEquals - posWithin - 1);
                        }
                        else
                        {
                            posEquals = body.IndexOfAny(cr, posWithin + 1);
                            if (posEquals < 0)
                            {
                                posEquals = body.Length;
                            }
                            val = body.Substring(posWithin, posEquals - posWithin);
                        }

                        // Remove trailing '/'. Like '/tag'.
                        val = val.TrimEnd('/');

                        // Skipping one past the closing quote or the delimiter keeps the outer
                        // loop moving forward on every pass.
                        posWithin = posEquals + 1;
                    }
                }

                // A repeated attribute name overwrites the earlier one, so the last occurrence
                // wins.
                _atts[att] = val;
            }
        }
    }
}

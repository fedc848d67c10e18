namespace C1.Framework.Html
{
    /// <summary>
    /// An inline run of content within a div.
    /// </summary>
    internal class HtmlSpan
    {
        protected Style _style;
        protected HtmlDiv _div;

        public HtmlSpan(HtmlDiv parent, Style style)
        {
            _div = parent;
            _style = style;
        }

        // Create the proper new HtmlSpan subclass (if tag is a defined tag).
        public static HtmlSpan CreateSpan(string tag, HtmlDiv parent, Style style)
        {
            switch (tag)
            {
                // Constraint: HtmlFont must be the base class of Font, Sub, Sup right now
                case "font" :
                case "sub" :
                case "sup" :
                    return new HtmlFont(parent, style);
                case "img":
                    return new HtmlImage(parent, style);
                case "a":
                    return new HtmlHyperlink(parent, style);
                case "em":
                    return new HtmlBlock(parent, style);
                default:
                    return new HtmlSpan(parent, style);
            }
        }

        // Parse the content of the current tag.
        public virtual void Parse(HtmlParser parser)
        {
            parser.StartBlock("span");
            // The baseline offset is saved here and restored at exit, so sub and sup shifts inside
            // this span do not leak to later content.
            var lineHeight = _div.CurrentBaseLineOffset;

            if (parser.IsSpanStart)
            {
                // At something like a regular <div>.
                ParseOpenTag(parser);
                parser.Read();
            }

            while (!parser.EndOfFile())
            {
                if (parser.Tag == string.Empty)
                {
                    // pure text
                    var preFormatted = (_div is HtmlRawParagraph || (_div.Style != null && !_div.Style.WordWrap));
                    var text = parser.DecodeText(preFormatted);
                    if (text.Length > 0)
                    {
                        _div.AddText(text, _style);
                    }
                    parser.Read();
                }
                else if (parser.Tag == "br")
                {
                    _div.AddText("\r\n");
                    parser.SkipWhitespace();
                    _div.NextWrappable = true;
                    parser.Read();
                }
                else if (parser.Tag == "hr")
                {
                    // Starting a new div...
                    // If current div contains other material then
                    // finish it and start a new one to hold the <hr>.
                    if (0 < _div.Children.Count && !(_div is HtmlCell))
                    {
                        var parent = _div.Parent;
                        HtmlParagraph div = new HtmlParagraph();
                        div.Style = parent.Style != null ? parent.Style.Clone() : null;
                        parent.Children.Add(div);
                        _div = div;
                        
                    }
                    // Append the <hr> to the current div.
                    _div.Children.Add(new HtmlHr(parser));
                    parser.SkipWhitespace();
                    _div.NextWrappable = true;
                    parser.Read();
                }
                else if (parser.IsSpanStart)
                {
                    CreateSpan(parser.Tag, _div, _style).Parse(parser);
                }
                else if (parser.IsSpanEnd)
                {
                    // Consume the end tag and stop span parsing.
                    parser.Read();
                    break;
                }
                else if (parser.IsDivStart || parser.IsDivEnd)
                {
                    // Exit span parsing on div start/end tags.
                    break;
                }
                else
                {
                    _div.NextWrappable |= parser.SkipWhitespace();
                    parser.Read();
                }
            }

            _div.CurrentBaseLineOffset = lineHeight;
            parser.FinishBlock("span");
        }

        protected virtual void ParseOpenTag(HtmlParser parser)
        {
            _style = parser.ParseTagStyle(_style, _div);
        }

        internal static string[] _tags = new[]
        {
            "span", // technically a block, but it should behave like a span with no forced CR/LF's.
            "font", "b", "i", "u", "em", "strong", "sub", "sup", "code", "tt", "small", "big", "s", "strike", "img", "a", "address",
            "q", "cite", "del", "ins", "dfn", "kbd", "samp", "var", "abbr", "acronym",
        };
    }

    internal class HtmlBlock : HtmlSpan
    {
        public HtmlBlock(HtmlDiv parent, Style style)
            : base(parent, style)
        {
        }
        public override void Parse(HtmlParser parser)
        {
            var count = _div.Children.Count;
            base.Parse(parser);
            var lastCount = _div.Children.Count;
            // Only a span that produced more than one child gets markers. Each piece is marked
            // first, middle or last so it can be hit-tested and drawn as one span.
            if (1 < lastCount - count)
            {
                for (int i = count; i < lastCount; i++)
                {
                    // Set the attributes of the inner element.
                    var el = _div.Children[i];
                    el.HitTestable = true;
                    if (i == count)
                    {
                        el.SpanPlace = SpanPlace.Fisrt;
                    }
                    else if (i == lastCount - 1)
                    {
                        el.SpanPlace = SpanPlace.Last;
                    }
                    else
                    {
                        el.SpanPlace = SpanPlace.Middle;
                    }
                }
            }
        }
    }
}

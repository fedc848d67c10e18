using System;
using System.Collections;
using System.Drawing;

namespace C1.Framework.Html
{
    /// <summary>
    /// A combined HtmlReader and Css parser that returns an HTML document
    /// as a series of Start_Tag, Text, End_Tag, and End_Doc nodes.
    /// </summary>
    public class HtmlParser
    {
        private HtmlReader _reader;
        private Css _css;

        /// <summary>
        /// Initialize a new instance of the <see cref="HtmlParser"/> class with the specified <see cref="HtmlElement"/>.
        /// </summary>
        /// <param name="owner">The <see cref="HtmlElement"/> object owning the <see cref="HtmlParser"/> object.</param>
        public HtmlParser(HtmlElement owner)
        {
            _css = new Css(owner.Url, owner.Connected);

            _reader = new HtmlReader(owner.Html);
        }

        /// <summary>Parses inline style attributes.</summary>
        /// <param name="baseStyle">The style to start from.</param>
        /// <param name="baseElement">The element the style applies to.</param>
        /// <param name="inlineAtts">The names of the attributes to consider.</param>
        /// <returns>The new style, or <paramref name="baseStyle"/> if nothing was changed.</returns>
        public Style ParseTagInlineStyle(Style baseStyle, Element baseElement, string[] inlineAtts)
        {
            var atts = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
            var bodyMarginIsParsed = false;

            // Inline style attributes
            var hspace = 0;
            var vspace = 0;
            foreach (string s in inlineAtts)
            {
                // A bare "border" attribute with no value is stored with a null value, so it is
                // treated as a one-pixel border; any other valueless attribute is skipped.
                var v = Attributes[s] as string;
                if (v == null && s == "border" && Attributes.Contains(s))
                {
                    v = "1";
                }
                if (v == null)
                {
                    continue;
                }
                switch (s)
                {
                    case "bgcolor":
                        atts[Css.StyleAttribute.BackBrush] = Css.ParseBrush(v);
                        break;
                    case "align":
                        atts[Css.StyleAttribute.HorizontalAlignment] = Css.ParseAlignment(v);
                        break;
                    case "border":
                        atts[Css.StyleAttribute.Border] = new Thickness(Css.ParseUnitPixels(v));
                        break;
                    case "bordercolor":
                        atts[Css.StyleAttribute.BorderBrush] = Css.ParseBrush(v);
                        break;
                    case "width":
                        if (v != "auto")
                        {
                            string[] pct;
                            int percent;
                            // Percent widths resolve against the nearest ancestor with a set
                            // width, or the parser Width if none has one. For example, width="50%"
                            // with an ancestor width of 400 and 20 pixels of margins and borders
                            // in between gives 190.
                            if (v.EndsWith("%") && int.TryParse((pct = v.Split('%'))[0], out percent))
                            {
                                // Calculate the total margins, padding, and border widths.
                                var parent = Width;
                                var excess = 0;
                                var p = baseElement;
                                while (p.Parent != null)
                                {
                                    p = p.Parent;

                                    // If parent width is set, take that width and we're done
                                    if (p.Width > 0)
                                    {
                                        parent = p.Width;
                                        break;
                                    }

                                    if (p.Style != null)
                                    {
                                        // Margins and doubled borders of every ancestor passed on
                                        // the way up are taken off the available width, since they
                                        // eat into the space the percentage applies to.
                                        excess += p.Style.Margins.Left + p.Style.Margins.Right;
                                        // Add double border width to excess
                                        excess += 2 * p.Style.Border.Width;
                                    }
                                }

                                // If the parent is positive, subtract the margin & border from it.
                                if ((parent -= excess) > 0)
                                {
                                    atts[Css.StyleAttribute.Width] = (int)Math.Round(parent * percent / (float)100);
                                }
                            }
                            else
                            {
                                atts[Css.StyleAttribute.Width] = Css.ParseUnitPixels(v);
                            }
                        }
                        break;
                    case "height":
                        atts[Css.StyleAttribute.Height] = Css.ParseUnitPixels(v);
                        break;
                    case "leftmargin":
                    case "topmargin":
                    case "rightmargin":
                    case "bottommargin":
                        // The flag makes the four body margin attributes parse together once,
                        // because ParseBodyMargins reads them all from the attribute table at
                        // once.
                        if (!bodyMarginIsParsed)
                        {
                            // IE only defines negative margins for the body element
                            Thickness padding = baseStyle != null ? baseStyle.Padding : new Thickness(0);
                            atts[Css.StyleAttribute.Padding] = Css.ParseBodyMargins(Attributes, padding);
                            bodyMarginIsParsed = true;
                        }
                        break;
                    // hspace and vspace share one Margin entry, so each rebuilds the whole
                    // Thickness from both current values. If vspace comes after hspace in
                    // inlineAtts, the later write keeps both.
                    case "hspace":  // for images only
                        hspace = Css.ParseUnitPixels(v);
                        atts[Css.StyleAttribute.Margin] = new Thickness(hspace, vspace, hspace, vspace);
                        break;
                    case "vspace":  // for images only
                        vspace = Css.ParseUnitPixels(v);
                        atts[Css.StyleAttribute.Margin] = new Thickness(hspace, vspace, hspace, vspace);
                        break;
                    case "dir":
                        // Values other than rtl or ltr leave the direction unchanged.
                        if (v.ToLower() == "rtl")
                        {
                            atts[Css.StyleAttribute.RightToLeft] = true;
                        }
                        else if (v.ToLower() == "ltr")
                        {
                            atts[Css.StyleAttribute.RightToLeft] = false;
                        }
                        break;
                }
            }
            // baseStyle is returned as is when no attribute applied, so callers may receive the
            // same instance they passed in.
            if (atts.Count > 0)
            {
                return Css.GetNewStyle(baseStyle, baseElement, atts);
            }
            return baseStyle;
        }

        /// <summary>Get the style of tag.</summary>
        /// <param name="baseStyle">The style to start from.</param>
        /// <param name="baseElement">The element the style applies to.</param>
        /// <returns>The style of the current tag.</returns>
        public Style ParseTagStyle(Style baseStyle, Element baseElement)
        {
            return ParseTagStyle(baseStyle, baseElement, Tag);
        }

        /// <summary>Get the style of tag.</summary>
        /// <param name="baseStyle">The style to start from.</param>
        /// <param name="baseElement">The element the style applies to.</param>
        /// <param name="tag">The tag name.</param>
        /// <returns>The style of the tag.</returns>
        public Style ParseTagStyle(Style baseStyle, Element baseElement, string tag)
        {
            // An element already displayed as a block passes its style to the child without border
            // or background, so those are not painted twice and the stylesheet lookup is skipped.
            if (baseElement != null && baseElement.Style != null && baseElement.Style.DisplayBlock)
            {
                var blockStyle = baseElement.Style.Clone();
                blockStyle.Border           = Thickness.Empty  ;
                blockStyle.BackColor        = Color.Transparent;
                blockStyle.BackImage        = null             ;
                return blockStyle;
            }

            // Class & ID sheet attributes
            var atts = _css.GetStyleAttributes(tag);

            // Parent-Child rules
            if (baseElement != null
                && baseElement.Parent != null
                && baseElement.Parent.Style != null
                && !string.IsNullOrEmpty(baseElement.Parent.Style.Name))
            {
                var parentClass = baseElement.Parent.Style.Name;
                var parentChildAtts = _css.GetStyleAttributes(string.Format(".{0} {1}", parentClass, tag));
                if (parentChildAtts != null && parentChildAtts.Count > 0)
                {
                    atts = AddAttributes(atts, parentChildAtts);
                }
            }

            // base-tag rules
            if (baseStyle != null && !string.IsNullOrEmpty(baseStyle.Name))
            {
                var classAtts = _css.GetStyleAttributes(string.Format(".{0} {1}", baseStyle.Name, tag));
                if (classAtts != null && classAtts.Count > 0)
                {
                    atts = AddAttributes(atts, classAtts);
                }
            }

            // Class
            var className = Attributes["class"] as string;
            if (!string.IsNullOrEmpty(className))
            {
                var classNames = className.Split(' ');
                foreach (var name in classNames)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        var classAtts = _css.GetStyleAttributes("." + name);
                        if (classAtts != null && classAtts.Count > 0)
                        {
                            atts = AddAttributes(atts, classAtts);
                        }
                    }
                }
            }

            // ID
            var id = Attributes["id"] as string;
            if (id != null && 0 < id.Length)
            {
                var idAtts = _css.GetStyleAttributes("#" + id);
                if (idAtts != null && idAtts.Count > 0)
                {
                    atts = AddAttributes(atts, idAtts);
                }
            }

            // Style Attribute
            var style = Attributes["style"] as string;
            if (style != null && style.Length > 0)
            {
                var styleAtts = Css.ParseStyle(style, Width);
                if (styleAtts != null && styleAtts.Count > 0)
                {
                    atts = AddAttributes(atts, styleAtts);
                }
            }

            // Fallback selector search runs only when nothing matched at all. Each class name
            // overwrites the result, so the last name decides.
            if (atts == null && !string.IsNullOrEmpty(className))
            {
                var names = className.Split(' ');
                foreach (var name in names)
                {
                    atts = _css.SearchAttributes(baseElement, tag + "." + name);
                }
            }

            // Build the style
            if (atts != null && atts.Count > 0)
            {
                baseStyle = Css.GetNewStyle(baseStyle, baseElement, atts);
            }

            // The class name is recorded on the style so descendants can match ".class tag" rules
            // through their parent's or base style's Name.
            if (baseStyle != null && string.IsNullOrEmpty(baseStyle.Name) && !string.IsNullOrEmpty(className))
            {
                baseStyle.Name = className;
            }

            return baseStyle;
        }

        // Add additional attributes to the atts
        private static Hashtable AddAttributes(Hashtable atts, Hashtable additionalAtts)
        {
            // The table is cloned before merging because it may be the instance owned by the Css
            // rule cache, which must not be changed.
            atts = atts == null ? new Hashtable(StringComparer.InvariantCultureIgnoreCase) : (Hashtable)atts.Clone();
            foreach (Css.StyleAttribute k in additionalAtts.Keys)
            {
                atts[k] = additionalAtts[k];
            }
            return atts;
        }

        /// <summary>Returns a new style that is the specified style modified
        /// by face, size, and color tag attributes.
        /// The base style passed in may be returned if there are no
        /// modifications.
        /// </summary>
        /// <param name="baseStyle">The style to start from.</param>
        /// <param name="baseElement">The element the style applies to.</param>
        /// <returns>The font style.</returns>
        public Style GetFontStyle(Style baseStyle, Element baseElement)
        {
            // Look for <font> tag properties
            var face = Attributes["face"] as string;
            var size = Attributes["size"] as string;
            var color = Attributes["color"] as string;
            if (face == null && size == null && color == null)
            {
                return baseStyle;
            }

            var atts = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
            if (face != null && face.Length > 0)
            {
                atts[Css.StyleAttribute.FontName] = Css.ParseFontName(face);
            }
            if (size != null && size.Length > 0)
            {
                var fontSize = Css.ParseFontSize(size, baseStyle, baseElement);
                // A size that does not parse to a positive value is dropped, so the base font size
                // stays in effect.
                if (fontSize > 0)
                {
                    atts[Css.StyleAttribute.FontSize] = fontSize;
                }
            }
            if (color != null && color.Length > 0)
            {
                var brush = Css.ParseBrush(color);
                if (brush != null)
                {
                    atts[Css.StyleAttribute.ForeBrush] = brush;
                }
            }

            // At least one of face, size or color was present here, so a new style is always
            // built, even if every value was rejected.
            return Css.GetNewStyle(baseStyle, baseElement, atts);
        }

        #region Internal/Public

        internal object GetStyleAttribute(string name, Css.StyleAttribute attribute)
        {
            var atts = _css.GetStyleAttributes(name);
            if (atts != null) if (atts.ContainsKey(attribute))
                {
                    return atts[attribute];
                }
            return null;
        }

        #endregion

        #region Reader

        /// <summary>Only this specific type of span should contain text or br/hr</summary>
        public bool IsSpanContent
        {
            // An empty Tag means the current node is plain text, not an element.
            get { return Tag == string.Empty || Tag == "br"; }
        }

        /// <summary>An Element could be the content of a span</summary>
        public bool IsContent
        {
            get { return Tag == string.Empty || Tag == "hr" || Tag == "br"; }
        }

        /// <summary>Only this element type should start a span</summary>
        public bool IsSpanStart
        {
            get { return ((IList)HtmlSpan._tags).IndexOf(Tag) > -1; }
        }

        /// <summary>Only this element type should start a div</summary>
        public bool IsDivStart
        {
            get { return ((IList)HtmlDiv._tags).IndexOf(Tag) > -1; }
        }

        /// <summary>This element type should end a span</summary>
        public bool IsSpanEnd
        {
            get { return Tag.StartsWith("/") && 0 <= ((IList)HtmlSpan._tags).IndexOf(Tag.Substring(1)); }
        }

        /// <summary>This element type should end a div</summary>
        public bool IsDivEnd
        {
            get { return Tag.StartsWith("/") && 0 <= ((IList)HtmlDiv._tags).IndexOf(Tag.Substring(1)); }
        }

        /// <summary>Reads the next element, processing style sheets and skipping non-visual tags.</summary>
        public bool Read()
        {
            if (!_reader.Read())
            {
                return false;
            }

            // Process <style>.
            if (_reader.Tag == "style")
            {
                // The reader moves onto the text inside <style>, parses it as a sheet, and then
                // skips to the closing tag. Width is passed so percentage values in the sheet can
                // resolve.
                _reader.Read();
                _css.ParseSheet(_reader.Text, Width);
                _reader.SkipTag("/style>");
                SkipWhitespace();
                // Non-visual tags are consumed recursively, so a caller's Read only ever stops on
                // content or structural tags. A long run of such tags deepens the recursion.
                return Read();
            }

            // Process <link rel=stylesheet type=text/css href='url'>.
            if (_reader.Tag == "link")
            {
                var link_rel = Attributes["rel"] as string;
                if (link_rel != null && string.Compare(link_rel, "stylesheet", true) == 0)
                {
                    var link_type = Attributes["type"] as string;
                    // A link without a type is assumed to be CSS; one with a type is accepted only
                    // if the type mentions css.
                    if (link_type == null || link_type.ToLower().IndexOf("css") > -1)
                    {
                        var link_href = Attributes["href"] as string;
                        _css.ParseSheetUrl(link_href);

                    }
                }
                return Read();
            }

            // Skip any <script> or <title>.
            if (_reader.Tag == "script" || _reader.Tag == "title")
            {
                _reader.SkipTag();
                return Read();
            }

            // Skip any <meta> and commented <!-- vml -->.
            if (_reader.Tag == "!--" || _reader.Tag == "meta")
            {
                // A comment or meta node is one Read unit already, so only the whitespace after it
                // is dropped.
                _reader.SkipWhitespace();
                return Read();
            }

            return true;
        }

        /// <summary>Gets the tag of the current element.</summary>
        public string Tag
        {
            get { return _reader.Tag; }
        }

        // The collection of attribute:value pairs.
        /// <summary>Gets the collection of attribute:value pairs.</summary>
        public Hashtable Attributes
        {
            get { return _reader.Attributes; }
        }

        /// <summary>Gets the raw text string of the current element.</summary>
        public string Text
        {
            get { return _reader.Text; }
        }

        // Get a decoded string
        /// <summary>Gets a decoded string.</summary>
        /// <param name="preformatted"><c>true</c> to keep the spaces, <c>false</c> otherwise.</param>
        /// <returns>The decoded text.</returns>
        public string DecodeText(bool preformatted)
        {
            return _reader.DecodeText(preformatted);
        }

        /// <summary>Gets the current position of the reader.</summary>
        public int Position
        {
            get { return _reader.Position; }
        }

        /// <summary>The width set from the outside.</summary>
        public float Width { get; set; }

        /// <summary>Determines that parsing is ended.</summary>
        /// <returns><c>true</c> if parsing is ended.</returns>
        public bool EndOfFile()
        {
            return _reader.EndOfFile();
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
            return _reader.SkipTag(endTag);
        }

        /// <summary>Skips the whitespace characters.</summary>
        /// <returns><c>true</c> if the whitespace characters were skiped, <c>false</c> otherwise.</returns>
        public bool SkipWhitespace()
        {
            return _reader.SkipWhitespace();
        }

        /// <summary>Debug : Indicates the start of parsing</summary>
        /// <param name="blockType">The type of the block.</param>
        public void StartBlock(string blockType)
        {
        }

        /// <summary>Debug : Indicates the end of parsing</summary>
        /// <param name="blockType">The type of the block.</param>
        public void FinishBlock(string blockType)
        {
        }
        #endregion

    }
}

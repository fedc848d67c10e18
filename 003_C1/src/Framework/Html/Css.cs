/*
 * Turns CSS text into per-selector tables of typed style values and applies those tables to Style
 * objects used when rendering HTML. The constructor seeds defaults for common tags. ParseSheet
 * strips comments, loads @import sheets through ParseSheetUrl, splits the text into rules and
 * merges each rule's ParseStyle result into the selector table, so a later rule overwrites only
 * the attributes it sets. ParseStyle hands every declaration to ParseAttribute, which converts it
 * with the static keyword tables and the unit helpers into brushes, Thickness values, pixel ints,
 * bools or font-size strings. Callers look tables up with GetStyleAttributes or SearchAttributes
 * and pass them to GetNewStyle or ModifyStyle, which copy the values onto a Style and assign at
 * most one new Font per call.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

namespace C1.Framework.Html
{
	// note: work in progress - it is generally far from being complete or even perfect;
	// most of the methods are meant to be used internally.
	internal class Css
	{
		//-----------------------------------------------------------------------
		#region ** static fields

		static Hashtable _htAlignment;
		/// <summary>
		/// Maps vertical-align keywords to Alignment. "text-top" and "text-bottom" fold into the
		/// same Near and Far values as "top" and "bottom".
		/// </summary>
		static Hashtable _htVAlignment;
		/// <summary>
		/// Maps CSS size keywords to fixed point sizes. "larger" and "smaller" are absolute here
		/// (24 and 10), not relative to the parent font.
		/// </summary>
		static Hashtable _htFontSizes;
		static Hashtable _htFontStyles;
		static Hashtable _htFontWeights;
		/// <summary>
		/// Maps HTML font sizes 1 to 7 to points. ParseSizeValue clamps its index into this range
		/// before the lookup.
		/// </summary>
		static Hashtable _htDigitFontSizes;
		/// <summary>
		/// Only the keys of this table are read (through Contains in ParseBorderBrush). The numbers
		/// stored with them are never used here.
		/// </summary>
		static Hashtable _htBorderStyles;
		/// <summary>
		/// The widths are stored as strings so that ParseThickness can put them in place of the
		/// text value and parse them like a typed number, e.g. "thin" becomes "2".
		/// </summary>
		static Hashtable _htBorderWidths;
		static Hashtable _htCursors;
		static Hashtable _htBorderCollapse;
		static Hashtable _htWordBreak;

		static Regex _rxComments = new Regex(@"/\*[\s\S]*?\*/", RegexOptions.Compiled);
		static Regex _rxImport = new Regex("@import\\s*(?:url\\(\\s*)?[\"']?([^\"');]+)[^;{]*;?", RegexOptions.Compiled);

		/// <summary>
		/// Created on first use in ParseBrush and then reused, so every "darker" or "lighter" value
		/// shares one brush instance.
		/// </summary>
		static Brush _brLighter;
		static Brush _brDarker;

		/// <summary>
		/// A single shared converter parses color names, #rrggbb values and comma-separated rgb
		/// components for ParseBrush.
		/// </summary>
		static ColorConverter _cc = new ColorConverter();

		#endregion

		//-----------------------------------------------------------------------
		#region ** fields

		Hashtable _htStyleAttributes;
		string _url;
		bool _connected;

		#endregion

		//-----------------------------------------------------------------------
		#region ** static ctor

		static Css()
		{
			// Every keyword table uses case-insensitive keys, so "Bold" and "bold" give the same
			// result. The digit table further down is keyed by boxed ints and uses default
			// equality.
			_htAlignment = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htAlignment["left"] = Alignment.Near;
			_htAlignment["center"] = Alignment.Center;
			_htAlignment["middle"] = Alignment.Center;
			_htAlignment["right"] = Alignment.Far;
			_htAlignment["justify"] = Alignment.Spread;

			_htVAlignment = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htVAlignment["middle"] = Alignment.Center;
			_htVAlignment["top"] = Alignment.Near;
			_htVAlignment["bottom"] = Alignment.Far;
			_htVAlignment["text-top"] = Alignment.Near;
			_htVAlignment["text-bottom"] = Alignment.Far;

			_htFontSizes = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htFontSizes["xx-small"] = 8f;
			_htFontSizes["x-small"] = 10f;
			_htFontSizes["small"] = 12f;
			_htFontSizes["medium"] = 14f;
			_htFontSizes["large"] = 18f;
			_htFontSizes["x-large"] = 24f;
			_htFontSizes["xx-large"] = 36f;
			_htFontSizes["larger"] = 24f;
			_htFontSizes["smaller"] = 10f;

			_htFontStyles = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htFontStyles["normal"] = false;
			_htFontStyles["oblique"] = true;
			_htFontStyles["italic"] = true;

			_htFontWeights = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htFontWeights["normal"] = false;
			_htFontWeights["bold"] = true;
			_htFontWeights["bolder"] = true;
			_htFontWeights["lighter"] = false;

			// ParseSizeValue looks this table up with an int, so the keys must stay int and not
			// another numeric type, or the lookup returns null.
			_htDigitFontSizes = new Hashtable();
			_htDigitFontSizes[1] = 8f;
			_htDigitFontSizes[2] = 10f;
			_htDigitFontSizes[3] = 12f;
			_htDigitFontSizes[4] = 14f;
			_htDigitFontSizes[5] = 18f;
			_htDigitFontSizes[6] = 24f;
			_htDigitFontSizes[7] = 36f;

			_htBorderStyles = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htBorderStyles["dashed"] = 0;
			_htBorderStyles["dotted"] = 1;
			_htBorderStyles["double"] = 2;
			_htBorderStyles["groove"] = 3;
			_htBorderStyles["hidden"] = 4;
			_htBorderStyles["inset"] = 5;
			_htBorderStyles["none"] = 6;
			_htBorderStyles["outset"] = 7;
			_htBorderStyles["ridge"] = 8;
			_htBorderStyles["solid"] = 9;
			_htBorderStyles["inherit"] = 10;

			_htBorderWidths = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htBorderWidths["thin"] = "2";
			_htBorderWidths["medium"] = "4";
			_htBorderWidths["thick"] = "6";
			_htBorderWidths["inherit"] = "1";

			_htCursors = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			// Several CSS names share one Windows Forms cursor, e.g. "pointer" and "hand" both
			// give Cursors.Hand. Names not listed here make ParseCursor return null.
			_htCursors["all-scroll"] = Cursors.NoMove2D;
			_htCursors["col-resize"] = Cursors.VSplit;
			_htCursors["crosshair"] = Cursors.Cross;
			_htCursors["default"] = Cursors.Default;
			_htCursors["e-resize"] = Cursors.SizeWE;
			_htCursors["hand"] = Cursors.Hand;
			_htCursors["help"] = Cursors.Help;
			_htCursors["move"] = Cursors.SizeAll;
			_htCursors["n-resize"] = Cursors.SizeNS;
			_htCursors["ne-resize"] = Cursors.SizeNESW;
			_htCursors["no-drop"] = Cursors.No;
			_htCursors["not-allowed"] = Cursors.No;
			_htCursors["nw-resize"] = Cursors.SizeNWSE;
			_htCursors["pointer"] = Cursors.Hand;
			_htCursors["progress"] = Cursors.WaitCursor;
			_htCursors["row-resize"] = Cursors.HSplit;
			_htCursors["s-resize"] = Cursors.SizeNS;
			_htCursors["se-resize"] = Cursors.SizeNWSE;
			_htCursors["sw-resize"] = Cursors.SizeNESW;
			_htCursors["text"] = Cursors.IBeam;
			_htCursors["vertical-text"] = Cursors.IBeam;
			_htCursors["w-resize"] = Cursors.SizeWE;
			_htCursors["wait"] = Cursors.WaitCursor;

			_htBorderCollapse = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htBorderCollapse["separate"] = BorderCollapse.Separate;
			_htBorderCollapse["collapse"] = BorderCollapse.Collapse;
			_htBorderCollapse["inherit"] = BorderCollapse.Inherit;

			_htWordBreak = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			_htWordBreak["normal"] = WordBreak.Normal;
			_htWordBreak["break-all"] = WordBreak.BreakAll;
			// The style model has no separate break-word value, so "break-word" is treated the
			// same as "break-all".
			_htWordBreak["break-word"] = WordBreak.BreakAll;
			_htWordBreak["keep-all"] = WordBreak.KeepAll;
		}

		#endregion

		//-----------------------------------------------------------------------
		#region ** object model

		public Css(string url, bool connected)
		{
			_url = url;
			_connected = connected;
			// Keyed by lowercased selector text and compared case-insensitively. Each value is a
			// Hashtable from StyleAttribute to a typed value. These defaults exist before any
			// sheet is parsed, so sheet rules are merged into them rather than replacing them.
			_htStyleAttributes = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

			// typical default stylesheet settings
			_htStyleAttributes["h1"] = new Hashtable()
			{	[StyleAttribute.FontSize] = 24f, [StyleAttribute.FontBold] = true};
			_htStyleAttributes["h2"] = new Hashtable()
			{	[StyleAttribute.FontSize] = 18f, [StyleAttribute.FontBold] = true};
			_htStyleAttributes["h3"] = new Hashtable()
			{	[StyleAttribute.FontSize] = 14f, [StyleAttribute.FontBold] = true};
			_htStyleAttributes["h4"] = new Hashtable()
			{	[StyleAttribute.FontSize] = 12f, [StyleAttribute.FontBold] = true};
			_htStyleAttributes["h5"] = new Hashtable()
			{	[StyleAttribute.FontSize] = 10f, [StyleAttribute.FontBold] = true};
			_htStyleAttributes["h6"] = new Hashtable()
			{	[StyleAttribute.FontSize] = 8f, [StyleAttribute.FontBold] = true};
			_htStyleAttributes["big"] = new Hashtable()
			{ [StyleAttribute.FontSize] = 14f };
			_htStyleAttributes["small"] = new Hashtable()
			{ [StyleAttribute.FontSize] = 8f };
			_htStyleAttributes["pre"] = new Hashtable()
			{ [StyleAttribute.FontName] = "Courier New", [StyleAttribute.WordWrap] = false };
			_htStyleAttributes["xmp"] = new Hashtable()
			{ [StyleAttribute.FontName] = "Courier New", [StyleAttribute.WordWrap] = false };
			_htStyleAttributes["listing"] = new Hashtable()
			{ [StyleAttribute.FontSize] = 8f,
				[StyleAttribute.FontName] = "Courier New", [StyleAttribute.WordWrap] = false };
			_htStyleAttributes["center"] = new Hashtable()
			{ [StyleAttribute.HorizontalAlignment] = Alignment.Center };
            _htStyleAttributes["blockquote"] = new Hashtable()
            { [StyleAttribute.Margin] = new Thickness(40, 0, 27, 0) };
            _htStyleAttributes["ol"] = new Hashtable()
            { [StyleAttribute.Margin] = new Thickness(35, 0, 4, 0) };
            _htStyleAttributes["ul"] = new Hashtable()
            { [StyleAttribute.Margin] = new Thickness(35, 0, 4, 0) };
            _htStyleAttributes["dir"] = new Hashtable()
            { [StyleAttribute.Margin] = new Thickness(35, 0, 4, 0) };
            _htStyleAttributes["menu"] = new Hashtable()
            { [StyleAttribute.Margin] = new Thickness(35, 0, 4, 0) };
			// Each Css instance builds its own blue brush for links. A sheet rule for "a" that
			// sets color replaces this brush in the table but keeps the underline and the cursor.
			_htStyleAttributes["a"] = new Hashtable()
			{ [StyleAttribute.Cursor] = Cursors.Hand, [StyleAttribute.ForeBrush] = new SolidBrush(Color.Blue),
				[StyleAttribute.FontUnderline] = true };
			_htStyleAttributes["dt"] = new Hashtable()
			{ [StyleAttribute.Margin] = new Thickness(0) };
			_htStyleAttributes["dd"] = new Hashtable()
			{ [StyleAttribute.Margin] = new Thickness(40, 0, 0, 0) };
			_htStyleAttributes["b"] = new Hashtable()
			{ [StyleAttribute.FontBold] = true };
			_htStyleAttributes["strong"] = new Hashtable()
			{ [StyleAttribute.FontBold] = true };
			_htStyleAttributes["i"] = new Hashtable()
			{ [StyleAttribute.FontItalic] = true };
			_htStyleAttributes["em"] = new Hashtable()
			{ [StyleAttribute.FontItalic] = true };
			_htStyleAttributes["address"] = new Hashtable()
			{ [StyleAttribute.FontItalic] = true };
			_htStyleAttributes["cite"] = new Hashtable()
			{ [StyleAttribute.FontItalic] = true };
			_htStyleAttributes["dfn"] = new Hashtable()
			{ [StyleAttribute.FontItalic] = true };
			_htStyleAttributes["var"] = new Hashtable()
			{ [StyleAttribute.FontItalic] = true };
			_htStyleAttributes["u"] = new Hashtable()
			{ [StyleAttribute.FontUnderline] = true };
			_htStyleAttributes["ins"] = new Hashtable()
			{ [StyleAttribute.FontUnderline] = true };
			_htStyleAttributes["s"] = new Hashtable()
			{ [StyleAttribute.FontStrikeout] = true };
			_htStyleAttributes["strike"] = new Hashtable()
			{ [StyleAttribute.FontStrikeout] = true };
			_htStyleAttributes["del"] = new Hashtable()
			{ [StyleAttribute.FontStrikeout] = true };
			_htStyleAttributes["code"] = new Hashtable()
			{ [StyleAttribute.FontName] = "Courier New" };
			_htStyleAttributes["tt"] = new Hashtable()
			{ [StyleAttribute.FontName] = "Courier New" };
			_htStyleAttributes["kbd"] = new Hashtable()
			{ [StyleAttribute.FontName] = "Courier New" };
			_htStyleAttributes["samp"] = new Hashtable()
			{ [StyleAttribute.FontName] = "Courier New" };
		}

		/// <summary>
		/// Exact, case-insensitive lookup that returns the live table, so any change a caller makes
		/// to it shows up in later lookups. Returns null for an unknown tag.
		/// </summary>
		public Hashtable GetStyleAttributes(string tagName)
		{
			return _htStyleAttributes[tagName] as Hashtable;
		}

		/// <summary>
		/// An exact key wins. Otherwise the first key that ends with the tag name is returned, e.g.
		/// a rule stored as "div p" answers a search for "p".
		/// </summary>
		public Hashtable SearchAttributes(Element baseElement, string tagName)
		{
			if (_htStyleAttributes.ContainsKey(tagName))
			{
				return _htStyleAttributes[tagName] as Hashtable;
			}

			// Hashtable enumeration order is not defined, so when several contextual keys end with
			// the same tag, which one is returned is not fixed.
			foreach (string key in _htStyleAttributes.Keys)
			{
				if (key.EndsWith(tagName)) // contextual style
				{
					return _htStyleAttributes[key] as Hashtable;
				}
			}

			return null;
		}

		/// <summary>
		/// Every style built here starts with clipping turned off.
		/// </summary>
		public static Style CreateNewStyle()
		{
			return new Style() { Clip = false };
		}

		/// <summary>
		/// Clones the parent style when there is one, so the parent is never changed, and then
		/// applies the attributes to the copy.
		/// </summary>
		public static Style GetNewStyle(Style s, Element e, Hashtable atts)
		{
			Style cs = (s != null) ? (Style)s.Clone() : CreateNewStyle();
			ModifyStyle(cs, e, atts);
			return cs;
		}

		/// <summary>
		/// Copies each attribute onto the style by casting its value. Values therefore need the
		/// runtime types ParseAttribute or the constructor store (bool, int, Thickness, Brush,
		/// Alignment, Cursor, WordBreak), or the cast throws.
		/// </summary>
		public static void ModifyStyle(Style s, Element e, Hashtable atts)
		{
			if (atts != null)
			{
				bool changeFont = false;
				// Font changes are built up on a local font and written to the style once at the
				// end. With no font on the style, the element's inherited font is the starting
				// point.
				Font font = s.Font;
				if (font == null)
					font = C1.Framework.Element.GetFont(e);
				// Base for percentage font sizes. For example, with a default of 8 points, "150%"
				// gives 12 points.
				float defaultFontSize = Style.DefaultStyle.Font.Size;
				// Hashtable order is not defined, but each font case keeps the name, size and
				// style bits it does not change, so the end result does not depend on the order.
				foreach (StyleAttribute sa in atts.Keys)
				{
					object val = atts[sa];
					if (val != null)
						switch (sa)
						{
							// Border collapse is stored in the tables but is not a Style property,
							// so it is skipped here.
							case StyleAttribute.BorderCollapse:
								continue;
							case StyleAttribute.FontName:
								changeFont = true;
								font = new Font((string)val, font.Size, font.Style);
								break;
							case StyleAttribute.FontSize:
								changeFont = true;
								// The value may be a float from the default tables or a string
								// from a sheet. ToString lets both go through ParseUnitPoints, and
								// a result of -1 (failed parse) leaves the size as it was.
								float size = ParseUnitPoints((string)val.ToString(), defaultFontSize);
								if (size > 0)
									font = new Font(font.Name, size, font.Style);
								break;
							case StyleAttribute.FontBold:
								changeFont = true;
								font = ChangeFontStyle(font, FontStyle.Bold, (bool)val);
								break;
							case StyleAttribute.FontItalic:
								changeFont = true;
								font = ChangeFontStyle(font, FontStyle.Italic, (bool)val);
								break;
							case StyleAttribute.FontUnderline:
								changeFont = true;
								font = ChangeFontStyle(font, FontStyle.Underline, (bool)val);
								break;
							case StyleAttribute.FontStrikeout:
								changeFont = true;
								font = ChangeFontStyle(font, FontStyle.Strikeout, (bool)val);
								break;
							case StyleAttribute.BackBrush:
								s.BackBrush = (Brush)val;
								break;
							case StyleAttribute.ForeBrush:
								s.ForeBrush = (Brush)val;
								break;
							case StyleAttribute.HorizontalAlignment:
								s.HorizontalAlignment = (Alignment)val;
								// Moves the image's horizontal part to match the text alignment
								// and keeps its vertical part.
								s.ImageAlignment = GetHorizontalImageAligment(s.ImageAlignment, (Alignment)val);
								break;
							case StyleAttribute.VerticalAlignment:
								s.VerticalAlignment = (Alignment)val;
								s.ImageAlignment = GetVerticalImageAligment(s.ImageAlignment, (Alignment)val);
								break;
							case StyleAttribute.Indent:
								s.Indent = (int)val;
								break;
							case StyleAttribute.Width:
								s.Width = (int)val;
								break;
							case StyleAttribute.Height:
								s.Height = (int)val;
								break;
							case StyleAttribute.BorderBrush:
								s.BorderBrush = (Brush)val;
								break;
							case StyleAttribute.Border:
								s.Border = (Thickness)val;
								break;
							case StyleAttribute.Margin:
								s.Margins = (Thickness)val;
								break;
							case StyleAttribute.Padding:
								s.Padding = (Thickness)val;
								break;
							case StyleAttribute.DisplayBlock:
								s.DisplayBlock = (bool)val;
								break;
							case StyleAttribute.Cursor:
								s.Cursor = (Cursor)val;
								break;
							case StyleAttribute.LineHeight:
								// Line height becomes vertical spacing between children, with zero
								// horizontal spacing.
								s.ChildSpacing = new Size(0, (int)val);
								break;
							case StyleAttribute.PageBreakBefore:
								// Page-break flags are only ever set here. A false value does not
								// clear a flag already on the style.
								if ((bool)val)
									s.Flags |= StyleFlags.PageBreakBefore;
								break;
							case StyleAttribute.PageBreakAfter:
								if ((bool)val)
									s.Flags |= StyleFlags.PageBreakAfter;
								break;
							case StyleAttribute.RightToLeft:
								s.RightToLeft = (bool)val;
								// Marks the direction as stated explicitly, for both rtl and ltr.
								s.EnforceRtl = true;
								break;
							case StyleAttribute.WordBreak:
								WordBreak wb = (WordBreak)val;
								// Word break goes onto the paragraph element instead of the style.
								// For any other element type the value is dropped.
								if (e is C1.Framework.ParagraphElement)
								{
									var paragraphElement = e as ParagraphElement;
									paragraphElement.WordBreak = wb;
								}
								break;
							case StyleAttribute.WordWrap:
								s.WordWrap = (bool)val;
								break;
						}
				}
				// The style's font is only replaced when a font attribute was present.
				// ChangeFontStyle may hand back the same instance when nothing changed.
				if (changeFont)
					s.Font = font;
			}
		}

		/// <summary>
		/// Keeps the vertical part of the image alignment and replaces its horizontal part, e.g.
		/// RightBottom with Center gives CenterBottom. Values already in the requested column, and
		/// Alignment values not handled here, come back unchanged.
		/// </summary>
		private static ImageAlignment GetHorizontalImageAligment(ImageAlignment ia, Alignment ha)
		{
			switch (ha)
			{
				case Alignment.Near:
					switch (ia)
					{
						case ImageAlignment.CenterTop:
						case ImageAlignment.RightTop:
							return ImageAlignment.LeftTop;
						case ImageAlignment.CenterCenter:
						case ImageAlignment.RightCenter:
							return ImageAlignment.LeftCenter;
						case ImageAlignment.CenterBottom:
						case ImageAlignment.RightBottom:
							return ImageAlignment.LeftBottom;
					}
					break;
				case Alignment.Center:
					switch (ia)
					{
						case ImageAlignment.LeftTop:
						case ImageAlignment.RightTop:
							return ImageAlignment.CenterTop;
						case ImageAlignment.LeftCenter:
						case ImageAlignment.RightCenter:
							return ImageAlignment.CenterCenter;
						case ImageAlignment.LeftBottom:
						case ImageAlignment.RightBottom:
							return ImageAlignment.CenterBottom;
					}
					break;
				case Alignment.Far:
					switch (ia)
					{
						case ImageAlignment.LeftTop:
						case ImageAlignment.CenterTop:
							return ImageAlignment.RightTop;
						case ImageAlignment.LeftCenter:
						case ImageAlignment.CenterCenter:
							return ImageAlignment.RightCenter;
						case ImageAlignment.LeftBottom:
						case ImageAlignment.CenterBottom:
							return ImageAlignment.RightBottom;
					}
					break;
			}
			return ia;
		}

		/// <summary>
		/// Keeps the horizontal part and replaces the vertical part, e.g. LeftTop with Far gives
		/// LeftBottom. All other combinations return the input unchanged.
		/// </summary>
		private static ImageAlignment GetVerticalImageAligment(ImageAlignment ia, Alignment va)
		{
			switch (va)
			{
				case Alignment.Near:
					switch (ia)
					{
						case ImageAlignment.LeftCenter:
						case ImageAlignment.LeftBottom:
							return ImageAlignment.LeftTop;
						case ImageAlignment.CenterCenter:
						case ImageAlignment.CenterBottom:
							return ImageAlignment.CenterTop;
						case ImageAlignment.RightCenter:
						case ImageAlignment.RightBottom:
							return ImageAlignment.RightTop;
					}
					break;
				case Alignment.Center:
					switch (ia)
					{
						case ImageAlignment.LeftTop:
						case ImageAlignment.LeftBottom:
							return ImageAlignment.LeftCenter;
						case ImageAlignment.CenterTop:
						case ImageAlignment.CenterBottom:
							return ImageAlignment.CenterCenter;
						case ImageAlignment.RightTop:
						case ImageAlignment.RightBottom:
							return ImageAlignment.RightCenter;
					}
					break;
				case Alignment.Far:
					switch (ia)
					{
						case ImageAlignment.LeftTop:
						case ImageAlignment.LeftCenter:
							return ImageAlignment.LeftBottom;
						case ImageAlignment.CenterTop:
						case ImageAlignment.CenterCenter:
							return ImageAlignment.CenterBottom;
						case ImageAlignment.RightTop:
						case ImageAlignment.RightCenter:
							return ImageAlignment.RightBottom;
					}
					break;
			}
			return ia;
		}

		/// <summary>
		/// Width is the available width in pixels for percentage "width" values. A value of -1
		/// turns that conversion off. Null or empty text leaves the tables as they are.
		/// </summary>
		public void ParseSheet(string styleSheet, float width = -1)
		{
			if (styleSheet == null || styleSheet.Length == 0)
				return;

			// strip comments
			styleSheet = _rxComments.Replace(styleSheet, string.Empty);

			// look for @import statements, load and parse imported sheets
			if (styleSheet.IndexOf("@import") > -1)
			{
				// Imported sheets are parsed before this sheet's own rules, so for the same
				// selector and attribute this sheet's declarations overwrite the imported ones.
				MatchCollection mc = _rxImport.Matches(styleSheet);
				foreach (Match m in mc)
				{
					string url = m.Groups[1].Value.Trim();
					ParseSheetUrl(url);
				}
				// The @import statements are removed so that the rule loop below does not read
				// them as part of a selector.
				styleSheet = _rxImport.Replace(styleSheet, string.Empty);
			}

			// iterate over stylesheet content
			for (int pos = 0; pos < styleSheet.Length; )
			{
				// get selector
				int iEnd = styleSheet.IndexOf('{', pos);
				if (iEnd < 0) break;
				// A rule with comma-separated selectors gives its declarations to each of them.
				// Lowercasing matches the keys created by the constructor.
				string[] selectors = styleSheet.Substring(pos, iEnd - pos).Split(',');
				for (int i = 0; i < selectors.Length; i++)
					selectors[i] = selectors[i].Trim().ToLower();
				pos = iEnd + 1;

				// get attributes
				iEnd = styleSheet.IndexOf('}', pos);
				if (iEnd < 0)
					break;
				Hashtable atts = ParseStyle(styleSheet.Substring(pos, iEnd - pos), width);

				// assign atts to selectors
				foreach (string sel in selectors)
				{
					// The loop stops at the first selector without a closing brace or at text
					// after the last rule.
					Hashtable overlap = _htStyleAttributes[sel] as Hashtable;
					if (overlap == null)
					{
						// Each new selector gets its own copy of the table, so a later merge into
						// one selector does not change the others from the same rule. The values
						// themselves, such as brushes, are still shared.
						_htStyleAttributes[sel] = (Hashtable)atts.Clone();
					}
					else
					{
						// Merging key by key keeps the attributes this rule does not set, e.g. an
						// h1 rule that only sets color keeps the default bold and size.
						foreach (StyleAttribute sa in atts.Keys)
						{
							overlap[sa] = atts[sa];
						}
					}
				}
				pos = iEnd + 1;
			}
		}

		/// <summary>
		/// Imported sheets are parsed with no available width, so percentage widths in them go
		/// through ParseUnitPixels instead.
		/// </summary>
		public void ParseSheetUrl(string url)
		{
			// Any failure while loading or parsing is swallowed, and the import then adds nothing.
			try
			{
				// load stylesheet
				String ss = HtmlLoader.GetText(_url, url, _connected);

				// parse it
				ParseSheet(ss, -1);
			}
			catch (Exception)
			{
				// could not load stylesheet...
				// nothing we can do, and not important enough to throw.
			}
		}

		/// <summary>
		/// Parses a declaration block such as "color: red; font-size: 12px" into a new
		/// case-insensitive table keyed by StyleAttribute. It serves both sheet rules and inline
		/// style text.
		/// </summary>
		public static Hashtable ParseStyle(string styleDefinition, float width = -1)
		{
			// create hashtable
			Hashtable ht = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

			// iterate over style declaration
			for (int pos = 0; pos < styleDefinition.Length; )
			{
				// get attribute name
				int iColon = styleDefinition.IndexOf(':', pos);
				if (iColon < 0) break;
				// The value runs to the next semicolon after the colon. When the last declaration
				// has no semicolon, it runs to the end of the text.
				int iSemi = styleDefinition.IndexOf(';', iColon);
				if (iSemi < 0)
					iSemi = styleDefinition.Length;
				string name = styleDefinition.Substring(pos, iColon - pos).Trim().ToLower();
				string val = styleDefinition.Substring(iColon + 1, iSemi - iColon - 1).Trim();
				// Strips one pair of matching outer quotes, so font-family: 'Arial' gives Arial. A
				// value with mismatched quotes is kept as written.
				if (val.Length > 1)
				{
					if (val[0] == '"' || val[0] == '\'')
					{
						if (val[0] == val[val.Length - 1])
						{
							val = val.Substring(1, val.Length - 2).Trim();
						}
					}
				}

				ParseAttribute(ht, name, val, width);
				// Declaration names that are not recognized fall through ParseAttribute without
				// adding anything.
				pos = iSemi + 1;
			}
			return ht;
		}

		/// <summary>
		/// Dispatches on the lowercased property name. Several shorthand and longhand names share
		/// one case and read the current table entry, so that the sides set by earlier declarations
		/// in the same block are kept.
		/// </summary>
		private static void ParseAttribute(Hashtable ht, string name, string value, float width = -1)
		{
			switch (name)
			{
				case "font":
					ParseFont(ht, value);
					break;
				case "font-family":
					ht[StyleAttribute.FontName] = ParseFontName(value);
					break;
				case "font-size":
					string s = ParseFontSize(value);
					if (!string.IsNullOrEmpty(s))
					{
						ht[StyleAttribute.FontSize] = s;
					}
					break;
				case "font-style":
					ht[StyleAttribute.FontItalic] = ParseFontItalic(value);
					break;
				case "font-weight":
					ht[StyleAttribute.FontBold] = ParseFontBold(value);
					break;
				// "underline line-through" sets both flags. "none" clears both, and a value that
				// matches neither leaves the table unchanged.
				case "text-decoration":
					if (ParseFontUnderline(value))
						ht[StyleAttribute.FontUnderline] = true;
					if (ParseFontStrikeout(value))
						ht[StyleAttribute.FontStrikeout] = true;
					if (ParseFontNone(value))
						ht[StyleAttribute.FontUnderline] = ht[StyleAttribute.FontStrikeout] = false;
					break;
				case "color":
					Brush br = ParseBrush(value);
					if (br != null)
						ht[StyleAttribute.ForeBrush] = br;
					break;
				case "background":
				case "background-color":
					br = ParseBrush(value);
					if (br != null)
						ht[StyleAttribute.BackBrush] = br;
					break;
				case "text-align":
					object align = ParseAlignment(value);
					if (align != null)
						ht[StyleAttribute.HorizontalAlignment] = align;
					break;
				case "vertical-align":
					align = ParseVerticalAlignment(value);
					if (align != null)
						ht[StyleAttribute.VerticalAlignment] = align;
					break;
				case "white-space":
					ht[StyleAttribute.WordWrap] = ParseWordWrap(value);
					break;
				case "word-wrap":				
				case "word-break":	
					ht[StyleAttribute.WordBreak] = ParseWordBreak(value);
					break;				
				case "margin":
				case "margin-left":
				case "margin-right":
				case "margin-top":
				case "margin-bottom":
					// Starts from the margin collected so far in this block, so "margin: 5px;
					// margin-left: 0" keeps 5 on the top, right and bottom sides.
					object thk = ht[StyleAttribute.Margin];
					if (thk == null)
						thk = Thickness.Empty;
					ht[StyleAttribute.Margin] = ParseThickness(name, value, thk);
					break;
				case "padding":
				case "padding-left":
				case "padding-right":
				case "padding-top":
				case "padding-bottom":
					thk = ht[StyleAttribute.Padding];
					if (thk == null)
						thk = new Thickness(0);
					ht[StyleAttribute.Padding] = ParseThickness(name, value, thk);
					break;
				case "border":
				case "border-left":
				case "border-right":
				case "border-top":
				case "border-bottom":
					thk = ht[StyleAttribute.Border];
					if (thk == null)
						thk = new Thickness(0);
					ht[StyleAttribute.Border] = ParseThickness(name, value, thk);
					br = ParseBorderBrush(value);
					if (br != null)
						ht[StyleAttribute.BorderBrush] = br;
					break;
				case "border-width":
				case "border-left-width":
				case "border-right-width":
				case "border-top-width":
				case "border-bottom-width":
					// There is no default here, and ParseThickness then starts from an empty
					// Thickness when no border was set earlier in the block.
					thk = ht[StyleAttribute.Border];
					ht[StyleAttribute.Border] = ParseThickness(name, value, thk);
					break;
				case "border-color":
				case "border-left-color":
				case "border-right-color":
				case "border-top-color":
				case "border-bottom-color":
					br = ParseBorderBrush(value);
					if (br != null)
						ht[StyleAttribute.BorderBrush] = br;
					break;
				case "text-indent":
					ht[StyleAttribute.Indent] = ParseUnitPixels(value);
					break;
				case "width":
					// With a positive available width, a whole-number percentage is taken from it:
					// 50% of 400 gives 200. Any other value, including a fractional percentage,
					// goes through ParseUnitPixels.
					if (value != "auto")
					{
						int percent;
						if (width > 0 && value.EndsWith("%") && int.TryParse(value.Split('%')[0], out percent))
							ht[StyleAttribute.Width] = (int)Math.Round(width * percent / 100);
						else
							ht[StyleAttribute.Width] = ParseUnitPixels(value);
					}
					break;
				case "height":
					if (value != "auto")
						ht[StyleAttribute.Height] = ParseUnitPixels(value);
					break;
				case "cursor":
					object cursor = ParseCursor(value);
					if (cursor != null)
						ht[StyleAttribute.Cursor] = cursor;
					break;
				case "line-height":
					if (value != "auto")
						ht[StyleAttribute.LineHeight] = ParseUnitPixels(value);
					break;
				// Only the exact value "always" sets a break. Other values leave the attribute
				// unset rather than false.
				case "page-break-before":
					if (value == "always")
						ht[StyleAttribute.PageBreakBefore] = true;
					break;
				case "page-break-after":
					if (value == "always")
						ht[StyleAttribute.PageBreakAfter] = true;
					break;
				case "direction":
					if (value.ToLower() == "rtl")
						ht[StyleAttribute.RightToLeft] = true;
					else if (value.ToLower() == "ltr")
						ht[StyleAttribute.RightToLeft] = false;
					break;
				// Horizontal floats reuse the text-align mapping and vertical ones reuse
				// vertical-align. Other values are ignored.
				case "float":
					if (value == "left" || value == "center" || value == "right")
					{
						ht[StyleAttribute.HorizontalAlignment] = ParseAlignment(value);
					}

					else if (value == "top" || value == "middle" || value == "bottom")
					{
						ht[StyleAttribute.VerticalAlignment] = ParseVerticalAlignment(value);
					}
					break;
				case "display":
					if (value == "block")
					{
						ht[StyleAttribute.DisplayBlock] = true;
					}

					else if (value == "inline")
					{
						ht[StyleAttribute.DisplayBlock] = false;
					}
					break;
				case "border-collapse":
					ht[StyleAttribute.BorderCollapse] = ParseBorderCollapse(value);
					break;
			}
		}

		/// <summary>
		/// Handles the font shorthand. Style and weight keywords are taken at most once each, and
		/// the first digit-led part that is not a plain integer is treated as the size, with
		/// everything after it as the family.
		/// </summary>
		private static void ParseFont(Hashtable ht, string value)
		{
			bool setStyle = false;
			bool setWeight = false;
			// [ <‘font-style’> || <‘font-variant’> || <‘font-weight’> ]? <‘font-size’> [ / <‘line-height’> ]? <‘font-family’>
			// see: http://www.w3.org/TR/REC-CSS1#font
			foreach (string part in value.Split(' ', '\t', '\n', '\r'))
			{
				// Empty parts from repeated whitespace and "small-caps" are skipped. Other
				// unrecognized words, including size keywords such as "large", are ignored.
				if (part.Length >= 1 && string.Compare(part, "small-caps", true) != 0)
				{
					// The style table is checked first, so in "normal bold" the first word sets
					// italic to false and the second sets bold to true.
					object val = _htFontStyles[part];
					if (val != null && !setStyle)
					{
						ht[StyleAttribute.FontItalic] = (bool)val;
						setStyle = true;
						continue;
					}

					val = _htFontWeights[part];
					if (val != null && !setWeight)
					{
						ht[StyleAttribute.FontBold] = (bool)val;
						setWeight = true;
						continue;
					}

					if (char.IsDigit(part[0]))
					{
						double weight = 0;
						// A plain integer is read as a numeric weight, with 700 or more meaning
						// bold. A size therefore needs a unit or other suffix to reach the branch
						// below, e.g. "12px".
						if (double.TryParse(part, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out weight))
						{
							ht[StyleAttribute.FontBold] = (weight >= 700);
							setWeight = true;
							continue;
						}
						else
						{
							// Example: "italic bold 12px/30px Georgia, serif" stores italic, bold,
							// size "12px" (line height removed) and font name Georgia.
							string s = ParseFontSize(part); // returns font size relative to default font size
							if (!string.IsNullOrEmpty(s))
							{
								ht[StyleAttribute.FontSize] = s;
							}
							// The family is the text after the first occurrence of the size part
							// in the original value, so multi-word family names keep their spaces.
							int ind = value.IndexOf(part);
							value = value.Substring(ind + part.Length);
							ht[StyleAttribute.FontName] = ParseFontName(value.Trim());
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Pulls a color out of a border shorthand. A "none" style gives a transparent brush, style
		/// and width keywords and digit-led parts are skipped, and the first remaining part decides
		/// the result, even when ParseBrush gives null for it.
		/// </summary>
		private static Brush ParseBorderBrush(string value)
		{
			if (value.IndexOf(' ') > -1) // some combination
			{
				foreach (string part in value.Split(' '))
				{
					// contains directive
					if (_htBorderStyles.Contains(part))
					{
						if (part == "none")
							return Brushes.Transparent;
					}
					// contains width directive
					else if (_htBorderWidths.Contains(part))
					{
					}
					// no digits
					else if (part.Length == 0 || char.IsDigit(part, 0) == false)
					{
						// Example: "1px solid red" skips "1px" and "solid" and returns a red
						// brush.
						return ParseBrush(part);
					}
				}
				return null;
			}
			else // brush
			{
				return ParseBrush(value);
			}
		}

		/// <summary>
		/// Reads pixel sides from a margin, padding or border value, starting from defVal.
		/// Shorthand names set all sides, and names containing left, top, right or bottom set only
		/// that side.
		/// </summary>
		internal static Thickness ParseThickness(string name, string value, object defVal)
		{
			Thickness th = (defVal != null) ? (Thickness)defVal : new Thickness();
			string[] dims = value.Split(' ');
			// Counts the space-separated parts that start with a digit. When every part does, the
			// value is treated as a list of sizes.
			int dn = 0;
			foreach (string s in dims)
			{
				if (s.Length > 0 && char.IsDigit(s, 0))
					dn++;
			}
			// A border value that mixes widths with styles or colors is reduced to its first
			// digit-led part or width keyword, e.g. "1px solid red" gives "1px", and "thin solid"
			// gives "2".
			if (name.IndexOf("border") > -1 && dn != dims.Length)
			{
				// default border width
				if (value.IndexOf(' ') > -1)
				{
					foreach (string part in dims)
					{
						if (part.Length > 0 && char.IsDigit(part, 0))
						{
							value = part;
							break;
						}
						if (_htBorderWidths.Contains(part))
						{
							value = (string)_htBorderWidths[part];
							break;
						}
					}
				}
				// Here a value that is only a width keyword yields equal widths on every side,
				// even for a single-side name. Anything else that is not digit-led leaves the
				// starting thickness unchanged.
				if (value.Length == 0 || char.IsDigit(value, 0) == false)
				{
					if (_htBorderWidths.Contains(value))
					{
						int borderW = int.Parse((string)_htBorderWidths[value]);
						return new Thickness(borderW);
					}
					return th;
				}
			}
			// Example: "10px 20px" gives top and bottom 10 and left and right 20. A side that
			// fails to parse falls back to the side already parsed, as the default arguments below
			// show.
			if (value.IndexOf(' ') > -1 && dn == dims.Length)
			{
				int nDims = dims.Length;
				switch (nDims)
				{
					case 1:
						th = new Thickness(ParseUnitPixels(dims[0], 0));
						break;
					case 2:
						th.Top = th.Bottom = ParseUnitPixels(dims[0], 0);
						th.Right = th.Left = ParseUnitPixels(dims[1], th.Top);
						break;
					case 3:
						// With three values, the first is used for top and bottom, the second for
						// right and the third for left, which defaults to the right value.
						th.Top = th.Bottom = ParseUnitPixels(dims[0], 0);
						th.Right = ParseUnitPixels(dims[1], th.Top);
						th.Left = ParseUnitPixels(dims[2], th.Right);
						break;
					case 4:
						// Four values are read as top, right, bottom, left.
						th.Top = ParseUnitPixels(dims[0], 0);
						th.Right = ParseUnitPixels(dims[1], th.Top);
						th.Bottom = ParseUnitPixels(dims[2], th.Top);
						th.Left = ParseUnitPixels(dims[3], th.Right);
						break;
				}
			}
			else
			{
				// Single values and mixed lists end up here. ParseUnitPixels reads only the first
				// token, so "10px auto" sets 10 on every side for a shorthand name.
				int n = ParseUnitPixels(value);
				if (name.IndexOf("left") > -1) th.Left = n;
				else if (name.IndexOf("top") > -1) th.Top = n;
				else if (name.IndexOf("right") > -1) th.Right = n;
				else if (name.IndexOf("bottom") > -1) th.Bottom = n;
				else th = new Thickness(n);
			}
			return th;
		}

		internal static object ParseAlignment(string value)
		{
			return _htAlignment[value];
		}

		internal static object ParseVerticalAlignment(string value)
		{
			return _htVAlignment[value];
		}

		/// <summary>
		/// Keeps only the first family in the list and removes all quotes, e.g. "\"Times New
		/// Roman\", serif" gives Times New Roman.
		/// </summary>
		internal static string ParseFontName(string value)
		{
			// if the string contains a comma, use the FIRST font only.
			int i = value.IndexOf(',');
			if (i > -1)
				value = value.Substring(0, i);
			i = value.IndexOf('"');
			if (i > -1 || value.IndexOf('\'') > -1)
			{
				value = value.Replace("\"", string.Empty).Replace("'", string.Empty);
			}
			return value.Trim();
		}

		/// <summary>
		/// Gives points for a size keyword, or for an HTML-style size from 1 to 7 whose relative
		/// forms are measured from 3. For example, "+2" gives 5 and 18 points, "-1" gives 2 and 10
		/// points, and "9" is clamped to 7 and 36 points.
		/// </summary>
		private static float ParseSizeValue(string value)
		{
			object val = _htFontSizes[value];
			if (val != null) // size keyword
			{
				return (float)val;
			}
			// relative size
			char prefix = ' ';
			// Collects the leading digits as a number. A sign counts only as the first character,
			// and reading stops at the first other character, so text with no digits gives 0 and
			// then 1 after clamping.
			int sign = 0;
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (char.IsDigit(c))
					sign = 10 * sign + (c - '0');
				else if (i == 0 && (c == '+' || c == '-'))
					prefix = c;
				else
					break;
			}
			if (prefix == '+')
				sign = 3 + sign;
			else if (prefix == '-')
				sign = 3 - sign;	
			if (sign < 1) 
				sign = 1;
			if (sign > 7) 
				sign = 7;
			return (float)_htDigitFontSizes[sign];
		}
		/// <summary>
		/// Returns the font size in points.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="baseStyle"></param>
		/// <param name="baseElement"></param>
		/// <returns></returns>
		internal static float ParseFontSize(string value, Style baseStyle, Element baseElement)
		{
			if (value == null || value.Length == 0)
				return -1;

			// size keyword
			float fontSize = ParseSizeValue(value);

			Font baseFont = null;
			if (baseStyle != null)
				baseFont = baseStyle.Font;
			if (baseFont == null)
				baseFont = Element.GetFont(baseElement);
			// Scales the size by the base font relative to 12 points, adds 3 and clamps the result
			// to the range 4 to 48. For example, size "3" (12 points) on a 9-point base gives 12 *
			// 9 / 12 + 3 = 12.
			fontSize = fontSize * baseFont.Size / 12 + 3f;
			fontSize = Math.Max(4f, Math.Min(48f, fontSize));

			return fontSize;
		}
		/// <summary>
		/// Returns the size of the font. Units must be either points (the default) or
		/// multipliers from the default font size, as in 1.2, 2.0, etc.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string ParseFontSize(string value)
		{
			object val = _htFontSizes[value];
			if (val != null) // size keyword
			{
				return ((float)val).ToString();
			}
			// line-height override
			int offset = value.IndexOf('/');
			// "12px/1.5" keeps only "12px". The line-height part is dropped.
			if (offset > -1)
				value = value.Substring(0, offset);
			// An empty result tells ParseAttribute not to store a size, so the inherited size
			// stays. Any other text is returned as it is and is only checked later by
			// ParseUnitPoints.
			if (value.Equals("inherit"))
				return string.Empty;
			return value;
		}

		private static bool ParseFontBold(string value)
		{
			// Numeric weights are judged by their first digit only, so "700" is bold and "600" is
			// not.
			if (SameString(value, "bold") || SameString(value, "bolder")
				|| (value.Length > 0 && char.IsDigit(value, 0) && value[0] >= '7'))
				return true;
			return false;
		}

		private static bool ParseFontItalic(string value)
		{
			return (SameString(value, "italic") || SameString(value, "oblique"));
		}

		private static bool ParseFontUnderline(string value)
		{
			return value.IndexOf("underline", StringComparison.OrdinalIgnoreCase) > -1;
		}

		private static bool ParseFontStrikeout(string value)
		{
			return value.IndexOf("line-through", StringComparison.OrdinalIgnoreCase) > -1;
		}

		private static bool ParseFontNone(string value)
		{
			return value.Equals("none", StringComparison.OrdinalIgnoreCase);
		}

		private static bool ParseWordWrap(string value)
		{
            //normal | pre | nowrap | pre-wrap | pre-line | -moz-pre-wrap | -o-pre-wrap | 
            //inherit
            if (SameString(value, "pre") || SameString(value, "nowrap"))
				return false;
			// Only "pre" and "nowrap" turn wrapping off. Every other white-space value, including
			// unknown ones, leaves wrapping on.
			return true;
		}

        /// <summary>
        /// Returns null for values not in the table, such as "inherit". ModifyStyle skips null
        /// values, so these have no effect.
        /// </summary>
        private static object ParseWordBreak(string value)
        {
            //normal | break-all | break-word | keep-all | inherit
            //Specifies how to break words when an element’s content is too wide to fit in its content area.
            return _htWordBreak[value];
        }

        /// <summary>
        /// Applies legacy body margin attributes to the given default one side at a time. Sides
        /// without an attribute keep their default, and each value must be a string.
        /// </summary>
        internal static Thickness ParseBodyMargins(Hashtable atts, Thickness defVal)
		{
			string s = (string)atts["leftmargin"];
			if (s != null)
				defVal.Left = ParseUnitPixels(s);
			s = (string)atts["topmargin"];
			if (s != null)
				defVal.Top = ParseUnitPixels(s);
			s = (string)atts["rightmargin"];
			if (s != null)
				defVal.Right = ParseUnitPixels(s);
			s = (string)atts["bottommargin"];
			if (s != null)
				defVal.Bottom = ParseUnitPixels(s);
			return defVal;
		}

		internal static object ParseBorderCollapse(string value)
		{
			// value
			//separate | collapse | inherit
			//Initial:				separate
			//Applies to:			“table” elements
			//Inherited:			yes
			//Percentages:			N/A
			//Media:				visual
			//Computed value:		as specified

			return _htBorderCollapse[value];
		}

		/// <summary>
		/// Stored for border-collapse declarations but skipped by ModifyStyle.
		/// </summary>
		internal enum BorderCollapse
		{
			Separate = 0,
			Collapse = 1,
			Inherit = 2
		}

		/// <summary>
		/// Keys of the per-selector tables. Each key's value type is fixed by the cast in
		/// ModifyStyle. FontSize is the exception and may hold either a float or a string.
		/// </summary>
		internal enum StyleAttribute
		{
			FontName = 0,
			FontSize = 1,
			FontItalic = 2,
			FontBold = 3,
			FontUnderline = 4,
			FontStrikeout = 5,
			LineHeight = 6,
			ForeBrush = 7,
			BackBrush = 8,
			BackImage = 9,
			BorderBrush = 10,
			Border = 11,
			Margin = 12,
			Padding = 13,
			ListStyleType = 14,
			ListStylePosition = 15,
			Cursor = 16,
			HorizontalAlignment = 17,
			VerticalAlignment = 18,
			WordWrap = 19,
			Indent = 20,
			Width = 21,
			Height = 22,
			PageBreakBefore = 23,
			PageBreakAfter = 24,
			RightToLeft = 25,
			WordBreak = 26,
			DisplayBlock = 27,
			BorderCollapse = 28
		}

		internal enum WordBreak
		{
			Normal = 0,
			BreakAll = 1,
			KeepAll = 2
		}

		/// <summary>
		/// Returns null for null, empty or "none" input and for anything ColorConverter rejects, so
		/// callers only store a brush when one was produced.
		/// </summary>
		internal static Brush ParseBrush(string value)
		{
			if (value != null && value.Length > 0 && value != "none")
			{
				if (SameString(value, "grey"))
				{
					return Brushes.Gray;
				}
				if (SameString(value, "darker"))
				{
					// Translucent black and white overlays are built lazily once and then shared
					// by every later call.
					if (_brDarker == null)
					{
						_brDarker = new SolidBrush(Color.FromArgb(80, Color.Black));
					}
					return _brDarker;
				}
				if (SameString(value, "lighter"))
				{
					if (_brLighter == null)
					{
						_brLighter = new SolidBrush(Color.FromArgb(80, Color.White));
					}
					return _brLighter;
				}
				// "rgb(255, 0, 0)" is reduced to "255, 0, 0", which the converter reads as
				// comma-separated components. If that fails, the inner text falls through to the
				// general attempt below.
				if (value.StartsWith("rgb(", StringComparison.InvariantCultureIgnoreCase) && value.EndsWith(")"))
				{
					value = value.Substring(4, value.Length - 5);
					try
					{
						return new SolidBrush((Color)_cc.ConvertFromInvariantString(value));
					}
					catch
					{
					}
				}
				if (value.Length == 4 && value[0] == '#')
				{
					// Short hex is expanded by doubling each digit, so "#f80" becomes "#ff8800".
					value = string.Format("#{0}{0}{1}{1}{2}{2}", value[1], value[2], value[3]);
				}
				try
				{
					return new SolidBrush((Color)_cc.ConvertFromInvariantString(value));
				}
				catch
				{
				}
			}
			return null;
		}

		/// <summary>
		/// Case-insensitive lookup in the cursor table. Unknown names give null and are not stored.
		/// </summary>
		public static Cursor ParseCursor(string value)
		{
			return _htCursors[value] as Cursor;
		}

		/// <summary>
		/// Uses -1 as the fallback, so a caller can tell a failed or "auto" value from a real size.
		/// </summary>
		public static int ParseUnitPixels(string value)
		{
			return Css.ParseUnitPixels(value, -1);
		}

		/// <summary>
		/// Null, empty and "auto" give defVal, as does any value that Unit.Parse rejects.
		/// </summary>
		public static int ParseUnitPixels(string value, int defVal)
		{
			if (value != null && value.Length > 0 && value != "auto")
			{
				// Only the first space-separated token is parsed, so "10px 20px" gives 10.
				int ind = value.IndexOf(' ');
				
				if (ind > 0)
				{
				  value = value.Substring(0, ind);
				}

				try
				{
					return UnitToPixels(Unit.Parse(value, CultureInfo.InvariantCulture), defVal);
				}
				catch
				{
				}
			}
			return defVal;
		}

		// return points (as floats) instead of px
		public static float ParseUnitPoints(string value, float defaultValue)
		{
			// A failure returns -1, not defaultValue. Here defaultValue only serves as the base
			// for percentages.
			if (value != null && value.Length > 0)
			{
				try
				{
					int ind = value.IndexOf(' ');
					if (ind > 0)
					{
						value = value.Substring(0, ind);
					}
					return UnitToPoints(Unit.Parse(value, CultureInfo.InvariantCulture), defaultValue);
				}
				catch
				{
				}
			}
			return -1;
		}

		/// <summary>
		/// Converts to points. Unit types not listed here return their raw value.
		/// </summary>
		private static float UnitToPoints(Unit unit, float defaultValue)
		{
			switch (unit.Type)
			{
				case UnitType.Point:
					return (float)unit.Value;
				case UnitType.Inch:
					return (float)(unit.Value * 72.0);
				case UnitType.Cm:
					// Divides by centimetres per inch, so 2.54cm gives about 72 points.
					return (float)(unit.Value * 72.0 / 2.5399999618530273);
				case UnitType.Mm:
					return (float)(unit.Value * 72.0 / 25.399999618530273);
				case UnitType.Pica:
					return (float)(unit.Value * 72.0 / 12.0);
				case UnitType.Em:
					// Em and ex are fixed at 10 points per unit and do not depend on any font, so
					// 1.5em gives 15.
					return (float)(unit.Value * 10.0);
				case UnitType.Ex:
					return (float)(unit.Value * 10.0);
				case UnitType.Pixel:
					// At 96 pixels per 72 points, 16px gives 12 points.
					return (float)(unit.Value * 72.0 / 96.0);
				case UnitType.Percentage:
					return (float)(unit.Value * defaultValue / 100.0);
			}
			return (float)unit.Value;
		}
		/// <summary>
		/// Pixel values are truncated as they are. Other units go through points and are rounded to
		/// the nearest pixel, e.g. 12pt gives 12 * 96 / 72 + 0.5 = 16.5, which becomes 16.
		/// </summary>
		private static int UnitToPixels(Unit unit, int defaultValue)
		{
			switch (unit.Type)
			{
				case UnitType.Pixel:
					return (int)unit.Value;
				case UnitType.Percentage:
					// With no base (-1), a percentage cannot be resolved and -1 is returned.
					if (defaultValue == -1)
						return defaultValue;
					break;
			}
			// The pixel default is changed to points so it can serve as the percentage base. For
			// example, with a default of 20 pixels (15 points), 50% gives 7.5 points, which
			// becomes 10 pixels.
			return (int)(Css.UnitToPoints(unit, defaultValue * 72f / 96f) * 96f / 72f + 0.5f);
		}
		/// <summary>
		/// Sets or clears one style bit. The same Font instance comes back when the bit already has
		/// the requested state, which saves building a new font.
		/// </summary>
		private static Font ChangeFontStyle(Font baseFont, FontStyle fontStyle, bool set)
		{
			FontStyle style = set
				? (FontStyle)(baseFont.Style | fontStyle)
				: (FontStyle)(baseFont.Style & ~fontStyle);
			if (style == baseFont.Style) return baseFont;
			return new Font(baseFont, style);
		}
		/// <summary>
		/// Compares without regard to case. s1 must not be null, because its length is read first.
		/// </summary>
		private static bool SameString(string s1, string s2)
		{
			if (s1.Length != s2.Length)
				return false;
			return string.Compare(s1, s2, true) == 0; // ignore case
		}
		#endregion
	}
}

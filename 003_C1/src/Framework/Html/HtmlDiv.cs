using System;

namespace C1.Framework.Html
{
	/// <summary>
	/// A block of HTML (div, p, h1..h6, li, table, ...): a paragraph that holds the text and inline
	/// elements of the block and the blocks nested in it, and that starts and ends its own line.
	/// </summary>
	public class HtmlDiv : ParagraphElement
	{
		private static readonly string[] _defaultInlineAtts = new[] { "align", "dir", "bgcolor" };
		private static readonly string[] _tableParts = new[] { "caption", "thead", "tbody", "tfoot", "tr", "td", "th" };

		/// <summary>The tags that start a block.</summary>
		internal static string[] _tags = new[]
		{
			"div", "p", "center", "pre", "blockquote", "h1", "h2", "h3", "h4", "h5", "h6",
			"table", "caption", "thead", "tbody", "tfoot", "tr", "td", "th",
			"ul", "ol", "dl", "menu", "dir", "li", "dt", "dd",
			"form", "input", "select", "textarea",
		};

		/// <summary>
		/// Creates the block for a tag: a table, list, list item, form field or paragraph; a plain
		/// paragraph holds text that stands outside any block.
		/// </summary>
		/// <param name="tag">The tag that opens the block, or the tag of the content that starts it.</param>
		/// <param name="generatePdfTags">Whether the block keeps the structure tags of a PDF export.</param>
		internal static HtmlDiv CreateDiv(string tag, bool generatePdfTags)
		{
			HtmlDiv div;
			switch (tag)
			{
				case "table": div = new HtmlTable(); break;
				case "ul":
				case "ol":
				case "dl":
				case "menu":
				case "dir": div = new HtmlList(); break;
				case "li":
				case "dt":
				case "dd": div = new HtmlListItem(); break;
				case "form": div = new HtmlForm(); break;
				case "input": div = new HtmlInput(); break;
				case "select": div = new HtmlSelect(); break;
				case "textarea": div = new HtmlTextArea(); break;
				case "pre": div = new HtmlRawParagraph(); break;
				case "div":
				case "blockquote": div = new HtmlDiv(); break;
				default: div = new HtmlParagraph(); break;
			}
			div.OriginalTag = tag;
			div.GeneratePdfTags = generatePdfTags;
			return div;
		}

		/// <summary>
		/// Gets the tag of the block.
		/// </summary>
		public virtual string Tag
		{
			get { return string.IsNullOrEmpty(OriginalTag) ? "div" : OriginalTag; }
		}

		/// <summary>
		/// Gets or sets the tag the block was created for (p, h1, center, ...), empty for text outside any block.
		/// </summary>
		internal string OriginalTag { get; set; }

		/// <summary>
		/// Gets or sets whether the block keeps the structure tags of a PDF export.
		/// </summary>
		public bool GeneratePdfTags { get; set; }

		/// <summary>
		/// Gets or sets the vertical offset of the text now read (lowered by sub, raised by sup).
		/// </summary>
		internal int CurrentBaseLineOffset { get; set; }

		/// <summary>
		/// Gets the attributes of the opening tag that set the style of the block.
		/// </summary>
		protected virtual string[] InlineAttributes
		{
			get { return _defaultInlineAtts; }
		}

		/// <summary>
		/// A block stands on lines of its own.
		/// </summary>
		public override LineBreak ForceLineBreak
		{
			get { return LineBreak.Before | LineBreak.After; }
		}

		/// <summary>
		/// Gets whether a block of the given tag may stand inside this one; when not, this block ends there.
		/// The parts of a table (rows, cells, caption) stand only in their table, which places them itself.
		/// </summary>
		public virtual bool CanNestDiv(string nestedDivTag)
		{
			return Array.IndexOf(_tableParts, nestedDivTag) < 0;
		}

		/// <summary>
		/// Gets the block that takes this new block when it is found inside <paramref name="parent"/>.
		/// </summary>
		public virtual HtmlDiv Nesting(HtmlDiv parent)
		{
			return parent;
		}

		/// <summary>
		/// Reads the block: its opening tag, then text, inline elements and nested blocks up to its closing
		/// tag or to a tag that ends it.
		/// </summary>
		public virtual void Parse(HtmlParser parser)
		{
			parser.StartBlock(Tag);
			if (parser.IsDivStart)
			{
				ParseOpenTag(parser);
				parser.Read();
			}

			while (!parser.EndOfFile())
			{
				if (parser.IsContent || parser.IsSpanStart)
				{
					// Text, line breaks and inline tags are read by a span of the block, which
					// stops at the next block tag.
					HtmlSpan.CreateSpan(parser.IsSpanStart ? parser.Tag : string.Empty, this, null).Parse(parser);
				}
				else if (parser.IsDivStart)
				{
					if (!CanNestDiv(parser.Tag))
						break;
					HtmlDiv div = CreateDiv(parser.Tag, GeneratePdfTags);
					div.Nesting(this).Children.Add(div);
					div.Parse(parser);
					NextWrappable = true;
				}
				else if (parser.IsDivEnd)
				{
					// The block's own closing tag is consumed; another one is left to the block it closes.
					if (string.Compare(parser.Tag.Substring(1), OriginalTag ?? Tag, StringComparison.OrdinalIgnoreCase) == 0)
						parser.Read();
					break;
				}
				else
				{
					NextWrappable |= parser.SkipWhitespace();
					parser.Read();
				}
			}
			parser.FinishBlock(Tag);
		}

		/// <summary>
		/// Reads the style of the block from the attributes of its opening tag and the style sheet.
		/// </summary>
		protected virtual void ParseOpenTag(HtmlParser parser)
		{
			Style = parser.ParseTagInlineStyle(Style, this, InlineAttributes);
			Style = parser.ParseTagStyle(Style, this);
			if (Style != null && Style.EnforceRtl)
				RightToLeft = Style.RightToLeft;
		}
	}
}

/*
 * Represents a select list. Parse walks the tokens up to the closing select tag, creating an
 * HtmlSelectOption child for each option and giving it the text that follows as its caption.
 * Layout sizes the box from the longest option text, and for multiple selects with a size, from
 * that many font lines. RenderChildren draws every visible option and leaves positioning to the
 * options.
 */
#nullable disable
using System;
using System.Collections;
using System.Drawing;

namespace C1.Framework.Html
{
	// corresponds to select, with optional HtmlSelectOption children
    internal class HtmlSelect : HtmlDiv
    {
        #region Overrides

        /// <summary>
        /// No clip or visibility test is applied here; each option decides in its own RenderContent
        /// whether and where to draw.
        /// </summary>
        public override void RenderChildren(Graphics g, Rectangle renderRectangle)
        {
            if (HasChildren)
            {
                for (int i = 0; i < Children.Count; i++)
                {
                    Element element = Children[i];
                    if (element.Visible)
                    {
                        Rectangle rect = element.Bounds;
                        rect.Offset(renderRectangle.Location);
                        element.Render(g, rect);
                    }
                }
            }
        }

        public override void Layout(Graphics g)
        {
            base.Layout(g);

            // A multiple select with size n is n lines of the style font high; e.g. size 4 with
            // 15-pixel lines gives 60.
            if (this.Multiple && this.SelectedSize > 0)
            {
                SetHeight((int)Math.Round(this.SelectedSize * this.Style.Font.GetHeight(g)));
            }

            if (this.Multiple && this.SelectedSize > 0)
            {
                SetHeight((int)Math.Round(this.SelectedSize * this.Style.Font.GetHeight(g)));
            }

            // The width fits the longest option text, at least ten 'X' characters, plus 12 pixels.
            string strWidth = new string('X', 10);
            foreach (HtmlSelectOption o in this.Children)
            {
                if (o.Text.Length > strWidth.Length)
                {
                    strWidth = o.Text;
                }
            }
            SetWidth(Measure(this.Style, g, strWidth).Width + 12);
            SetDirty(false);
        }

        override protected void ParseOpenTag(HtmlParser parser)
        {
            base.ParseOpenTag(parser);

            Hashtable attrs = parser.Attributes;
            // multiple counts by presence alone; size is taken only if it parses as an integer.
            Multiple = attrs.ContainsKey("multiple");
            string value = attrs["size"] as string;
            int nValue;
            if (value != null && Int32.TryParse(value, out nValue))
            {
                SelectedSize = nValue;
            }
            this.Name = attrs["name"] as string;

			if (this.Style == null)
			{
				this.Style = new Style();
				this.Style.Font = HtmlForm.GetTextFont();
				this.Style.Border = new Thickness(1);
			}
		}

		public override void Parse(HtmlParser parser)
		{
			// StartBlock and FinishBlock bracket the loop. ParseOpenTag runs while the parser
			// still sits on the select tag, before the first Read.
			parser.StartBlock("select");

			// init with parser.Tag begin
			this.ParseOpenTag(parser);

			// read from next
			parser.Read();

            HtmlSelectOption selectOption = null;
			while (!parser.EndOfFile())
			{
                if (parser.Tag == string.Empty) // Optional : with value same with inner text
				{
					string value = parser.DecodeText(false);

                    // A text token fills only the latest option, and only while its caption is
                    // empty; text before the first option, and any later text runs, are dropped.
                    if (null != selectOption && selectOption.Text.Length == 0)
                    {
                        selectOption.Text = value;
                    }

					parser.Read();
					continue;
				}
				else if (parser.Tag == "/option")
				{
					// A closing option tag is skipped together with any whitespace after it.
					parser.Read();
					parser.SkipWhitespace();
					continue;
				}
				else if (parser.Tag == "option")
				{
					selectOption = new HtmlSelectOption();
					selectOption.Parse(parser);

					Children.Add(selectOption);
				}

				// Any block end tag stops the loop. The parser moves past it only when it is this
				// select's own closing tag, so another block's end tag is left for the caller.
				if (parser.IsDivEnd)
				{
					if (string.Compare(parser.Tag, 1, this.Tag, 0, this.Tag.Length, true) != 0)
					{
						break;
					}

					parser.Read();

					break;
				}
				else
				{
					parser.Read();
				}
			}

			parser.FinishBlock("select");
        }

        public bool Multiple { get; set; }
        public int SelectedSize { get; set; }
        public string Name { get; set; }
        internal int StartX { get; set; }
		public override string Tag
        {
            get { return "select"; }
        }
        #endregion
    }
}

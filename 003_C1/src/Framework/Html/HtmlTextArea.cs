/*
 * Sizes a textarea from its rows and cols attributes. ParseOpenTag stores them and sets a bordered
 * default style with the form font. Layout then replaces the base size with rows lines of font
 * height and the width of cols 'X' characters.
 */
#nullable disable
using System;
using System.Collections;
using System.Drawing;

namespace C1.Framework.Html
{
	// corresponds to textarea tag
    internal class HtmlTextArea : HtmlDiv
    {
        #region Overrides

        public override void Layout(Graphics g)
        {
            base.Layout(g);

            // Zero or unparsed rows or cols keep the size from the base layout; e.g. rows=3 with
            // 15-pixel lines gives 45.
            if (this.RowSpan > 0)
            {
                SetHeight((int)Math.Round(this.RowSpan * this.Style.Font.GetHeight(g)));
            }

            if (this.ColumnSpan > 0)
            {
                SetWidth(Measure(this.Style, g, new string('X', this.ColumnSpan)).Width);
            }
            SetDirty(false);
        }

        override protected void ParseOpenTag(HtmlParser parser)
        {
            base.ParseOpenTag(parser);

            Hashtable attrs = parser.Attributes;
            int nValue = 0;
            string value = attrs["rows"] as string;
            if (value != null && Int32.TryParse(value, out nValue))
            {
                RowSpan = nValue;
            }
            value = attrs["cols"] as string;
            if (value != null && Int32.TryParse(value, out nValue))
            {
                ColumnSpan = nValue;
            }
            this.Name = attrs["name"] as string;

			// Only an element that has no style after the base parse gets the default.
			if (this.Style == null)
			{
				this.Style = new Style();
				this.Style.Font = HtmlForm.GetTextFont();
				this.Style.Border = new Thickness(1);
			}
		}

        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
        public string Name { get; set; }

        public override string Tag
        {
            get { return "textarea"; }
        }
        #endregion
    }
}

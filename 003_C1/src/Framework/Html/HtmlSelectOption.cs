/*
 * Draws one option of a select. In a multiple select, each option is drawn at the x of the first
 * option and shifted down one font line per index. In a single select only the selected option is
 * drawn, over a transparent background.
 */
#nullable disable
using System;
using System.Collections;
using System.Drawing;

namespace C1.Framework.Html
{
	// corresponds to option tag, typically used within a select tag
    internal class HtmlSelectOption : TextElement
    {
        #region Overrides

        public override void RenderContent(Graphics g, Rectangle renderRectangle)
        {
            //Hack style for select option
            Style ownerStyle = RenderStyle.Clone();

            var owner = this.Parent as HtmlSelect;
            if (null != owner)
            {
                if (owner.Multiple || this.Selected)
                {
                    if (owner.Multiple)
                    {
                        int i = owner.Children.IndexOf(this);
                        // Options at or past the size value, when one is set, are not drawn in a multiple select.
                        if (owner.SelectedSize > 0 && i >= owner.SelectedSize)
                        {
                            return;
                        }

                        if (i == 0)
                        {
                            owner.StartX = renderRectangle.X;
                        }
                        float height = owner.Style.Font.GetHeight(g);
                        renderRectangle.X = owner.StartX;
                        // E.g. the third option (index 2) with 15-pixel lines is drawn 30 pixels
                        // below its rectangle's top.
                        renderRectangle.Y += (int)Math.Round(i * height);
                    }
                    else
                    {
                        ownerStyle.BackColor = Color.Transparent;
                    }

                    this.RenderContent(ownerStyle, g, this.Text, renderRectangle);
                }
            }
        }

        public void Parse(HtmlParser parser)
        {
            Hashtable attrs = parser.Attributes;
            // selected counts by presence alone.
            Selected = attrs.ContainsKey("selected");

			// Only a selected option without a style gets the default: the form font and a light
			// blue background. The background shows only in a multiple select, because single
			// selects set it to transparent when drawing.
			if (this.Style == null && Selected)
			{
				this.Style = new Style();
				this.Style.Font = HtmlForm.GetTextFont();
				this.Style.BackColor = Color.LightBlue;
			}
		}

        public bool Selected { get; set; }
        #endregion
    }
}

/*
 * Draws an HTML input as a static picture. ParseOpenTag reads the type, size, maxlength, src,
 * checked, value and name attributes into properties. Layout then sizes the element, and for check
 * boxes, radio buttons and submit or reset buttons it builds the image to draw. Render paints that
 * image, the text children, or both. Layout has to run before Render for those types, because
 * their Image is assigned there.
 */
#nullable disable
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace C1.Framework.Html
{
	// corresponds to input tag
    internal class HtmlInput : HtmlDiv
    {
        #region Overrides

        /// <summary>
        /// Picks what to draw by Type. Image, submit and reset draw only the prepared Image,
        /// clipped at the top-left. Text and password go through the base block rendering. Check
        /// box and radio draw the glyph first and then the label children. Hidden inputs match no
        /// case and draw nothing.
        /// </summary>
        public override void Render(Graphics g, Rectangle r)
        {
            switch (this.Type)
            {
                case HtmlInputType.Image:
                    {
                        RenderImage(g, this.Image, r, ImageScaling.Clip, ImageAlignment.LeftTop, false, false, false);
                        break;
                    }
                case HtmlInputType.Submit:
                case HtmlInputType.Reset:
                    {
                        RenderImage(g, this.Image, r, ImageScaling.Clip, ImageAlignment.LeftTop, false, false, false);
                        break;
                    }
                case HtmlInputType.Text:
                case HtmlInputType.Password:
                    {
                        base.Render(g, r);
                        break;
                    }
                case HtmlInputType.Checkbox:
                case HtmlInputType.Radio:
                    {
                        RenderImage(g, this.Image, r, ImageScaling.Clip, ImageAlignment.LeftTop, false, false, false);
                        base.Render(g, r);
                        break;
                    }
            }
            if (this.IsDirty)
            {
                this.SetDirty(false);
            }
        }

        /// <summary>
        /// Draws visible children at their layout bounds, shifted by the render origin, and skips
        /// any whose rectangle is outside the current clip.
        /// </summary>
        public override void RenderChildren(Graphics g, Rectangle renderRectangle)
        {
            if (HasChildren)
            {
				// The clip is saved before it is narrowed to the deflated content area (only when
				// the style asks for clipping) and is restored after the loop.
				Region region = g.Clip;
				if (this.RenderStyle.Clip)
				{
					g.IntersectClip(this.RenderStyle.Deflate(renderRectangle));
				}
                for (int i = 0; i < Children.Count; i++)
                {
                    Element element = Children[i];
                    if (element.Visible)
                    {
                        Rectangle rect = element.Bounds;
                        // Label text of a check box or radio is pushed right by the glyph width
                        // plus a 2-pixel gap, which matches the width Layout added; e.g. a
                        // 13-pixel glyph moves the text 15 pixels.
                        if (element is ParagraphElement.ItemTextElement && 
                            (this.Type == HtmlInputType.Checkbox || this.Type == HtmlInputType.Radio))
                        {
                           rect.X += this.Image.Width + 2;
                        }
                        rect.Offset(renderRectangle.Location);
                        if (g.IsVisible(rect))
                        {
                            element.Render(g, rect);
                        }
                    }
                }
                g.Clip = region;
            }
        }

        /// <summary>
        /// Runs the block layout first, then overrides the size according to the input type.
        /// </summary>
        public override void Layout(Graphics g)
        {
            base.Layout(g);

            switch (this.Type)
            {
                case HtmlInputType.Checkbox:
                    // Check box and radio widen the laid-out content by the glyph width plus 2
                    // pixels and take the taller of glyph and content as the height.
                    this.Image = CheckButtonElement.GetCheckedImage(this.Checked);
                    SetSize(Width + this.Image.Width + 2, Math.Max(this.Image.Height, Height));
                    break;
                case HtmlInputType.Radio:
                    this.Image = RadioButtonElement.GetRadioImage(this.Checked);
                    SetSize(Width + this.Image.Width + 2, Math.Max(this.Image.Height, Height));
                    break;
                case HtmlInputType.Hidden:
                    // A hidden input takes no space.
                    SetSize(0, 0);
                    break;
                case HtmlInputType.Image:
                    // Without an image, the size from the block layout stays.
                    if (this.Image != null)
                        SetSize(this.Image.Width, this.Image.Height);
                    break;
                case HtmlInputType.Submit:
                case HtmlInputType.Reset:
                    // A submit or reset with a src image wraps that image in a push-button face.
                    // Otherwise the face is built around the measured Value text, which falls back
                    // to the default captions in the Value getter. The element then takes exactly
                    // the button image size.
                    this.Image = this.Image != null ? 
                        ButtonElement.GetPushImage(this.Image, false, PushButtonState.Default) :
                        ButtonElement.GetPushImage(Measure(this.Style, g, this.Value), this.Value, this.Style.Font, false, PushButtonState.Default);
                    SetSize(this.Image.Width, this.Image.Height);
                    break;
                case HtmlInputType.Password:
                case HtmlInputType.Text:
                    // size counts characters: the width becomes the measured width of that many
                    // 'X' characters, so size=5 measures "XXXXX". Without size, the block layout
                    // width stays.
                    if (CharSize > 0)
                    {
                        SetWidth(Measure(this.Style, g, new string('X', CharSize)).Width);
                    }
                    if (this.Style != null && this.Style.Font != null)
                    {
                        // The height becomes one line of the style font, rounded to whole pixels.
                        SetHeight((int)Math.Round(this.Style.Font.GetHeight(g)));
                    }
                    break;
            }
            SetDirty(false);
        }

        /// <summary>
        /// Reads the input attributes after the base class has parsed the common ones. Type is
        /// assigned before the default Style is built so the border choice can see it.
        /// </summary>
        override protected void ParseOpenTag(HtmlParser parser)
        {
            base.ParseOpenTag(parser);

            Hashtable attrs = parser.Attributes;
            int nValue = 0;
            // A missing or unrecognised type attribute leaves the input as Text. Matching ignores
            // case.
            HtmlInputType type = HtmlInputType.Text;
            string value = attrs["type"] as string;
            if (!string.IsNullOrEmpty(value))
            {
                switch (value.ToLower())
                {
                    case "checkbox":
                        type = HtmlInputType.Checkbox;
                        break;
                    case "hidden":
                        type = HtmlInputType.Hidden;
                        break;
                    case "image":
                        type = HtmlInputType.Image;
                        break;
                    case "password":
                        type = HtmlInputType.Password;
                        break;
                    case "radio":
                        type = HtmlInputType.Radio;
                        break;
                    case "reset":
                        type = HtmlInputType.Reset;
                        break;
                    case "submit":
                        type = HtmlInputType.Submit;
                        break;
                    case "text":
                        type = HtmlInputType.Text;
                        break;
                }
            }
            value = attrs["size"] as string;
            // size and maxlength are taken only when they parse as integers; otherwise the
            // previous values, zero by default, stay.
            if (value != null && Int32.TryParse(value, out nValue))
            {
                CharSize = nValue;
            }

            value = attrs["maxlength"] as string;
            if (value != null && Int32.TryParse(value, out nValue))
            {
                MaxLength = nValue;
            }

            // A src that fails to load is ignored and leaves Image unset. Image inputs then get
            // the placeholder below, and buttons are drawn from their text.
            Source = attrs["src"] as string;
            if (!string.IsNullOrWhiteSpace(Source))
            {
                 try
                 {
					this.Image = HtmlLoader.GetImage(Source, true);
				 }
				 catch (Exception)
				 {
					 //do nothing
                 }
            }

            // checked is a boolean attribute: its presence alone sets Checked, whatever its value.
            Checked = attrs.ContainsKey("checked");
            this.Value = attrs["value"] as string;
            this.Name = attrs["name"] as string;
            this.Type = type;

			// Only an input that has no style after the base parse gets the default form font.
			// Text and password inputs also get a 1-pixel border.
			if (this.Style == null)
			{
				this.Style = new Style();
				this.Style.Font = HtmlForm.GetTextFont();

				if (this.Type == HtmlInputType.Password || this.Type == HtmlInputType.Text)
				{
					this.Style.Border = new Thickness(1);
				}
			}
            // An image input whose src is missing or failed to load gets a disabled mixed-state
            // check glyph, so Layout and Render still have an image to use.
            if (type == HtmlInputType.Image && this.Image == null)
            {
                this.Image = CheckButtonElement.GetImage(CheckBoxState.MixedDisabled);
            }
        }

        #endregion

        /// <summary>
        /// A null or empty value reads as the default caption for submit and reset, and as an empty
        /// string otherwise, so the getter never returns null.
        /// </summary>
        public string Value
        {
            get
            {
                if(string.IsNullOrEmpty(this._value))
                {
                    switch (this.Type)
                    {
                        case HtmlInputType.Submit:
                            return "Submit Query";
                        case HtmlInputType.Reset:
                            return "Reset";
                        default:
                            return string.Empty;
                    }
                }
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }
        public HtmlInputType Type { get; set; }
        public int CharSize { get; set; }
        public int MaxLength { get; set; }
        public bool Checked { get; set; }
        public string Name { get; set; }
        public string Source { get; set; }
        public Image Image { get; internal set; }
        private string _value;
        public override string Tag
        {
            get { return "input"; }
        }
    }
}

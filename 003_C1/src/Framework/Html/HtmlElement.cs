using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Design;
using System.Runtime.Versioning;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.Design.Behavior;
using System.Xml;

using XmlConvert = System.Xml.XmlConvert;

#pragma warning disable CA1416

namespace C1.Framework.Html
{
	/// <summary>Represents a rootlevel Html element.</summary>
	public class HtmlElement : HtmlDiv
	{
		private string _url;
		private string _html;
        private bool _showHotKeys;
		private Style _defaultStyle;
		private bool _connected;
		private IDictionary _imageDictionary;
		private ArrayList _animatedImages;

		private static Style _hotKeyStyle;
		private static Style _htmlStyle;

		static HtmlElement()
		{
			_htmlStyle = Css.CreateNewStyle();
			_htmlStyle.Font = new Font("Times New Roman", 12);
			_htmlStyle.Padding = new Thickness(12);
			_htmlStyle.Locked = true;

			_hotKeyStyle = new Style();
			_hotKeyStyle.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
		}

		/// <summary>Creates a new Html element.</summary>
		/// <param name="style">A <see cref="Style"/> object which describes the style.</param>
		/// <param name="html">The Html content of this <see cref="HtmlElement"/>.</param>
		/// <param name="rtl">Indicates whether or not this item should use right to left support.</param>
		/// <param name="width">The <see cref="Element.Width"/> of this <see cref="HtmlElement"/>.</param>
		public HtmlElement(Style style, string html, bool rtl, int width)
		{
			this.Style = style;
			this.RightToLeft = rtl;
			this.Width = width;
			// A null style falls back to a clone of the shared locked page style, so Clear can
			// reset to it without altering the static instance.
			_defaultStyle = style != null ? style : _htmlStyle.Clone();
			_animatedImages = new ArrayList();
			
			// Assigned last because the Html setter parses immediately and reads Width,
			// _defaultStyle and _animatedImages.
			this.Html = html;
		}

		/// <summary>Creates a new Html element.</summary>
		/// <param name="style">A <see cref="Style"/> object which describes the style.</param>
		/// <param name="html">The Html content of this <see cref="HtmlElement"/>.</param>
		/// <param name="rtl">Indicates whether or not this item should use right to left support.</param>
		public HtmlElement(Style style, string html, bool rtl)
			: this(style, html, rtl, -1)
		{
		}

		/// <summary>Creates a new Html element.</summary>
		/// <param name="html">The Html content of this <see cref="HtmlElement"/>.</param>
		/// <param name="rtl">Indicates whether or not this item should use right to left support.</param>
		public HtmlElement(string html, bool rtl)
			: this(null, html, rtl, -1)
		{
		}

		/// <summary>Creates a new Html element.</summary>
		/// <param name="style">A <see cref="Style"/> object which describes the style.</param>
		/// <param name="rtl">Indicates whether or not this item should use right to left support.</param>
		public HtmlElement(Style style, bool rtl)
			: this(style, null, rtl, -1)
		{
		}

		/// <summary>Creates a new Html element.</summary>
		/// <param name="rtl">Indicates whether or not this item should use right to left support.</param>
		public HtmlElement(bool rtl)
			: this(null, null, rtl, -1)
		{
		}

		/// <summary>Gets or sets the URL of the document to display.</summary>
		public string Url
		{
			get
			{
				if (_url == null)
				{
					return string.Empty;
				}
				else
				{
					return _url;
				}
			}
			set
			{
				if (_url != value)
				{
					_url = value;
					// With Connected set, HtmlLoader receives true; the fetched text replaces any
					// Html set directly.
					Html = HtmlLoader.GetText(value, _connected);
				}
			}
		}

		/// <summary>Gets or sets the HTML of the document to display.</summary>
		public string Html
		{
			get { return _html; }
			set
			{
				// Assigning the same string does nothing; ShowHotKeys and ImageDictionary null or
				// empty the field first to force a reparse.
				if (value != _html)
				{
					_html = value;

					// Clear existing content
					Clear();

					// Null or empty HTML leaves the element cleared: no children, default style,
					// height -1.
					if (_html != null && _html.Length > 0)
					{
						HtmlParser parser = new HtmlParser(this);
                        parser.SkipWhitespace();
                        // The parser takes the width before Read so the first content is measured
                        // against it.
                        parser.Width = this.Width;
                        parser.Read();
						Parse(parser);
						// Collected after parsing so AnimateImages only sees images present in the
						// new tree.
						GetAnimatedImages(_animatedImages, this);

						// Applied after parsing because it walks the finished tree and changes
						// every element's style.
						if (_showHotKeys)
						{
							ShowHotKeyPrefix(this);
						}
					}

					Invalidate();
				}
			}
		}

        /// <summary>Clears <see cref="Url"/> and <see cref="Html"/> properties and all child elements of this instance.</summary>
        public void Clear()
        {
            _animatedImages.Clear();
            this.Children.Clear();
            this.Style = _defaultStyle;
            // Height -1 asks the next layout to measure again instead of keeping the old content's
            // height.
            this.Height = -1;
        }

        /// <summary>Gets or sets whether this <see cref="HtmlElement"/> should display hotkey prefixes.</summary>
        public bool ShowHotKeys
		{
			get { return _showHotKeys; }
			set
			{
				if (value != _showHotKeys)
				{
					_showHotKeys = value;
					// The cached text is nulled so the Html setter's equality check does not skip
					// the reparse.
					if (_html != null && _html.Length > 0)
					{
						string html = _html;
						_html = null;
						Html = html;
					}
				}
			}
		}

		/// <summary>Gets or sets whether the Http connections are threaded or sequential</summary>
		public bool Connected
		{
			get { return _connected; }
			set
			{
				_connected = value;
			}
		}

		/// <summary>Defines a dictionary of images passed on to the loader which has priority over the direct image access of the loader. </summary>
		public IDictionary ImageDictionary
		{
			get { return _imageDictionary; }
			set 
			{
				// The text is emptied before the dictionary changes, so the reparse under the new
				// dictionary always runs and image lookups use it.
				if (_imageDictionary != value)
				{
					string html = this.Html;
					this.Html = string.Empty;
					_imageDictionary = value;
					this.Html = html;
				}
			}
		}

		/// <summary>Gets a value indicating whether this <see cref="HtmlElement"/> has animated images.</summary>
		public bool HasAnimatedImages
		{
			get { return _animatedImages.Count > 0; }
		}

		/// <summary>Animates all the images of this <see cref="HtmlElement"/> to the given frame.</summary>
		public void AnimateImages(int frameIndex)
		{
			foreach (System.Drawing.Image image in _animatedImages)
			{
				System.Drawing.Imaging.FrameDimension dimension = new System.Drawing.Imaging.FrameDimension(image.FrameDimensionsList[0]);
				int count = image.GetFrameCount(dimension);
				// The modulo wraps one shared frame counter per image; with 3 frames, index 7
				// selects frame 1.
				image.SelectActiveFrame(dimension, frameIndex % count);
			}
		}

		/// <summary>Renders this element into a <see cref="System.Drawing.Graphics"/> object.</summary>
		/// <param name="g">The <see cref="System.Drawing.Graphics"/> object onto which to render this element.</param>
		/// <param name="r">The bounds of this element.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			base.Render(g, r);
			if (this.IsDirty)
			{
				this.SetDirty(false);
			}
		}

		/// <summary>Performs the layout for this element.</summary>
		/// <param name="g">The <see cref="System.Drawing.Graphics"/> object used to layout this element.</param>
		public override void Layout(System.Drawing.Graphics g)
		{
			base.Layout(g);
			// The first pass finds the content width; a second pass with AutoWidth off aligns
			// centred or right content against it, and the flag is then restored.
			if (this.AutoWidth)
			{
				// Layout a second time to fix alignment after determining actual width
				SetFlags(ElementFlags.AutoWidth, false);
				SetDirty(true);
				base.Layout(g);
				SetFlags(ElementFlags.AutoWidth, true);
			}
		}

		/// <summary>Parses the specified <see cref="HtmlParser"/>.</summary>
		/// <param name="parser">The <see cref="HtmlParser"/> to parse.</param>
		public override void Parse(HtmlParser parser)
		{
			while(!parser.EndOfFile())
			{
				// body and html tags only set the root style; no child element is created for
				// them.
				if (parser.Tag == "body" ||
					parser.Tag == "html")
				{
					// Parse root node
					ParseOpenTag(parser);
					parser.Read();
				}
				else if (parser.IsDivStart || parser.IsSpanStart)
				{
					HtmlDiv div = HtmlDiv.CreateDiv(parser.Tag, GeneratePdfTags);
					Children.Add(div);
					div.Parse(parser);
				}
				else if (parser.IsContent && (parser.Tag.Length > 0 || parser.Text.Trim().Length > 0))
				{
					HtmlDiv div = HtmlDiv.CreateDiv(parser.Tag, GeneratePdfTags);
					Children.Add(div);
					div.Parse(parser);
				}
				else
				{
					parser.Read();
				}
			}
		}

		/// <summary>Parses the opening tag and sets style of this instance.</summary>
		/// <param name="parser">The <see cref="HtmlParser"/> to parse.</param>
		protected override void ParseOpenTag(HtmlParser parser)
		{
			string[] inlineAtts = new string[] { "bgcolor", "leftmargin", "topmargin", "rightmargin", "bottommargin", "dir" };

			this.Style = parser.ParseTagInlineStyle(this.Style, this, inlineAtts);
			this.Style = parser.ParseTagStyle(this.Style, this);
			// The direction set on the constructor is kept unless the style enforces its own.
			if (this.Style != null && this.Style.EnforceRtl)
			{
				this.RightToLeft = this.Style.RightToLeft;
			}
			parser.SkipWhitespace();
		}

		private void ShowHotKeyPrefix(Element e)
		{
			if (e != null)
			{
				if (e.Style == null)
				{
					// Elements without a style share one static style, so all of them share a
					// single instance.
					e.Style = _hotKeyStyle;
				}
				else if (e.Style == _defaultStyle)
				{
					e.Style = _defaultStyle.Clone();
				}
				e.Style.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				if (e.HasChildren)
				{
					foreach (Element ch in e.Children)
					{
						ShowHotKeyPrefix(ch);
					}
				}
			}
		}

		private static void GetAnimatedImages(ArrayList list, Element e)
		{
			ImageElement img = e as ImageElement;
			if (img != null && img.Image != null)
			{
				System.Drawing.Imaging.FrameDimension dimension = new System.Drawing.Imaging.FrameDimension(((System.Drawing.Image)img.Image).FrameDimensionsList[0]);
				int frameCount = ((System.Drawing.Image)img.Image).GetFrameCount(dimension);
				// Only images with more than one frame are kept, each once even if several
				// elements show it.
				if (frameCount > 1 && !list.Contains(img.Image))
				{
					list.Add(img.Image);
				}
			}
			if (e != null && e.HasChildren)
			{
				foreach (Element child in e.Children)
				{
					GetAnimatedImages(list, child);
				}
			}
		}
	}
}

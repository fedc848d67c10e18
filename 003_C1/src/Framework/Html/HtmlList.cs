/*
 * Lays out an ordered or unordered list. ParseOpenTag picks the bullet style from the tag name and
 * type attribute and reads start. Layout makes sure there is one generated HtmlBullet child per
 * HtmlListItem, lays the items out through the base class, and then places each bullet beside the
 * item with the same index. The bullets are extra children of the list itself; they are hidden
 * while the base pass runs and shown once positioned.
 */
#nullable disable
using System;
using System.Drawing;
using System.Text;

namespace C1.Framework.Html
{
	// corresponds to ul/ol tag
	internal class HtmlList : HtmlDiv
	{
		public HtmlList(BulletStyle listStyle)
		{
			_bulletStyle = listStyle;
		}
		public HtmlList()
			: this(BulletStyle.Disc)
		{
		}

		public BulletStyle BulletStyle
		{
			get { return _bulletStyle; }
			set
			{
				// Setting the same style again does nothing; a different one marks the list dirty.
				if (_bulletStyle != value)
				{
					_bulletStyle = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Order matters. PreProcess syncs and hides the bullets before the base layout, and only
		/// afterwards are the bullets laid out and moved next to the item positions.
		/// </summary>
		public override void Layout(Graphics g)
		{
			int cCount = PreProcess();

			// larger margin for Roman list, to give more room to bullet
			if (this.Style != null && this.Style.Margins.Left < ROMANMARGIN && cCount >= 18)
			{
				// This applies only with 18 or more items; e.g. the 18th Roman label is "xviii.".
				if (_bulletStyle == BulletStyle.UpperRoman || _bulletStyle == BulletStyle.LowerRoman)
				{
					// Margins is read into a local, changed and assigned back as a whole.
					var t = this.Style.Margins;
					t.Left = ROMANMARGIN;
					this.Style.Margins = t;
				}
			}

			base.Layout(g);

			for (int i = 0; i < cCount; i++)
			{
				// Bullet i pairs with the i-th list item in child order, wherever the bullets sit
				// among the children.
				HtmlDiv dLI = this.GetItem(i);
				HtmlBullet bullet = this.GetBullet(i);
				bullet.Layout(g);

				// stretch the bullet
				if (this.RightToLeft)
				{
					// Right to left: the bullet starts SPACING pixels past the item's right edge.
					bullet.Left = dLI.Left + dLI.Width + SPACING;
				}
				else
				{
					// Left to right: the bullet is widened to at least the item's left offset
					// minus SPACING. With its far alignment the label then ends 8 pixels before
					// the item; e.g. an item at x=40 gives a bullet at least 32 wide.
					bullet.Width = Math.Max(bullet.Width, dLI.Left - SPACING);
				}
				bullet.Top = dLI.Top;
				// Bullets become visible only here, once they have positions.
				bullet.SetFlags(ElementFlags.Visible, true);
				bullet.Visible = true;
				bullet.SetDirty(false);
			}

			this.SetDirty(false);
		}

		/// <summary>
		/// Clips to the list rectangle, draws each visible child offset by the render origin, and
		/// restores the previous clip afterwards.
		/// </summary>
		public override void RenderChildren(Graphics g, Rectangle renderRectangle)
		{
			if (HasChildren)
			{
				Region region = g.Clip;
				g.IntersectClip(renderRectangle);

				for (int i = 0; i < Children.Count; i++)
				{
					Element element = Children[i];
					if (element.Visible)
					{
						Rectangle rect = element.Bounds;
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

		override protected void ParseOpenTag(HtmlParser parser)
		{
			base.ParseOpenTag(parser);

			// A direction the style enforces overrides the list's RightToLeft.
			if (this.Style != null && this.Style.EnforceRtl)
			{
				this.RightToLeft = this.Style.RightToLeft;
			}

			//default bullet style by tag name. 
			_bulletStyle = parser.Tag == "ol" ? BulletStyle.Numbered : BulletStyle.Square;

			//override first from type attribute.
			string type = parser.Attributes["type"] as string;
			if (null != type)
			{
				string lowerType = type.ToLower();
				if (lowerType == "circle")
				{
					_bulletStyle = BulletStyle.Circle;
				}
				else if (lowerType == "square")
				{
					_bulletStyle = BulletStyle.Square;
				}
				else if (lowerType == "disc")
				{
					_bulletStyle = BulletStyle.Disc;
				}
				else if (type == "1")
				{
					_bulletStyle = BulletStyle.Numbered;
				}
				else if (type == "A")
				{
					_bulletStyle = BulletStyle.UpperAlpha;
				}
				else if (type == "a")
				{
					_bulletStyle = BulletStyle.LowerAlpha;
				}
				else if (type == "I")
				{
					_bulletStyle = BulletStyle.UpperRoman;
				}
				else if (type == "i")
				{
					_bulletStyle = BulletStyle.LowerRoman;
				}
			}

			string start = parser.Attributes["start"] as string;
			// start is parsed only if it begins with a digit, so negative values are ignored. A
			// value that still fails, such as one that overflows, keeps the previous start, which
			// is 1 by default.
			if (null != start && start.Length > 0 && char.IsDigit(start, 0))
			{
				try
				{
					_start = Int32.Parse(start);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Counts the items and bullets and hides every existing bullet. If the counts differ, all
		/// bullets are removed and a new one is appended per item, numbered from _start; e.g.
		/// start=3 with three items gives bullets 3, 4 and 5. Returns the item count.
		/// </summary>
		private int PreProcess()
		{
			int nLi = 0;
			int nBullet = 0;
			foreach (Element element in this.Children)
			{
				if (element is HtmlBullet)
				{
					element.SetFlags(ElementFlags.Visible, false);
					nBullet++;
				}
				else if (element is HtmlListItem)
				{
					nLi++;
				}
			}
			if (nBullet != nLi)
			{
				for (int i = 0; i < Children.Count && nBullet > 0; i++)
				{
					if (Children[i] is HtmlBullet)
					{
						Children.RemoveAt(i);
						// Step back so the element that shifted into slot i is checked too.
						i--;
						nBullet--;
					}
				}
				for (int i = 0; i < nLi; i++)
				{
					HtmlBullet bullet = new HtmlBullet(this, _start + i);
					bullet.SetFlags(ElementFlags.Visible, false);
					Children.Add(bullet);
				}
			}
			return nLi;
		}

		/// <summary>
		/// Returns the index-th HtmlListItem among the children, or null when there are fewer.
		/// </summary>
		private HtmlListItem GetItem(int index)
		{
			for (int i = 0; i < Children.Count; i++)
			{
				HtmlListItem dLI = Children[i] as HtmlListItem;
				if (dLI != null)
				{
					if (index == 0)
					{
						return dLI;
					}
					index--;
				}
			}
			return null;
		}
		/// <summary>
		/// Counts the same way as GetItem, over the bullets.
		/// </summary>
		private HtmlBullet GetBullet(int index)
		{
			for (int i = 0; i < Children.Count; i++)
			{
				Element element = Children[i];
				if (element is HtmlBullet)
				{
					if (index == 0)
					{
						return element as HtmlBullet;
					}
					index--;
				}
			}
			return null;
		}

		#region Roman number convert

		/// <summary>
		/// Row d-1 holds the numeral for digit d, and the columns are thousands, hundreds, tens and
		/// units. Thousands go only up to 5, which is why IntToRoman rejects 6000 and above.
		/// </summary>
		static private string[,] _romanDigits = new string[,]
			{
				{"M",     "C",    "X",    "I"   },
				{"MM",    "CC",   "XX",   "II"  },
				{"MMM",   "CCC",  "XXX",  "III" },
				{"MMMM",  "CD",   "XL",   "IV"  },
				{"MMMMM", "D",    "L",    "V"   },
				{null,    "DC",   "LX",   "VI"  },
				{null,    "DCC",  "LXX",  "VII" },
				{null,    "DCCC", "LXXX", "VIII"},
				{null,    "CM",   "XC",   "IX"  }
			};
		// convert an integer value to a roman numeral
		static private string IntToRoman(int value)
		{
			// Zero, negative and out-of-range values fall back to plain decimal text.
			if (value < 1 || value >= 6000)
			{
				return value.ToString();
			}

			StringBuilder sbRoman = new StringBuilder(15);
			// Peels off digits from the thousands down; e.g. 1994 yields M, CM, XC and IV, giving
			// MCMXCIV.
			for (int col = 0; col < 4; col++)
			{
				int power = (int)Math.Pow(10, (3 - col));
				int digit = value / power;
				value -= digit * power;
				if (digit > 0)
				{
					sbRoman.Append(_romanDigits[digit - 1, col]);
				}
			}
			return sbRoman.ToString();
		}

		#endregion

		#region Inner Class HtmlBullet

		/// <summary>
		/// Text element holding one item's label. The text is fixed at construction from the list's
		/// current bullet style and the item number.
		/// </summary>
		class HtmlBullet : TextElement
		{
			/// <summary>
			/// Character codes drawn in the symbol font set up below for the disc, square and
			/// circle styles.
			/// </summary>
			const string DISC = "\x6c";
			const string SQUARE = "\x6e";
			const string CIRCLE = "\xa1";

			static private Style _symbolStyle;
			static private Style _normalStyle;
			/// <summary>
			/// Both shared styles align the text to the far side. The symbol style also uses a
			/// 6-point symbol font aligned to the bottom.
			/// </summary>
			static HtmlBullet()
			{
				_normalStyle = Css.CreateNewStyle();
				_normalStyle.HorizontalAlignment = Alignment.Far;

				_symbolStyle = _normalStyle.Clone();
				_symbolStyle.Font = new Font("Wingdings", 6);
				_symbolStyle.VerticalAlignment = Alignment.Far;
			}

			public HtmlBullet(HtmlList list, int index)
			{
				bool symbol = false;
				switch (list.BulletStyle)
				{
					case BulletStyle.NotSet:
						this.Text = null;
						break;

					case BulletStyle.Square:
						symbol = true;
						this.Text = SQUARE;
						break;

					case BulletStyle.Circle:
						symbol = true;
						this.Text = CIRCLE;
						break;

					case BulletStyle.Disc:
						symbol = true;
						this.Text = DISC;
						break;

					case BulletStyle.Numbered:
						// Index 3 gives "3.".
						this.Text = string.Format("{0}.", index);
						break;

					case BulletStyle.LowerAlpha:
						// The index is added to the letter before 'a', so 1 gives "a." and 2 gives
						// "b.".
						this.Text = string.Format("{0}.", (char)(index + 'a' - 1));
						break;

					case BulletStyle.UpperAlpha:
						this.Text = string.Format("{0}.", (char)(index + 'A' - 1));
						break;

					case BulletStyle.LowerRoman:
						this.Text = string.Format("{0}.", IntToRoman(index).ToLower());
						break;

					case BulletStyle.UpperRoman:
						this.Text = string.Format("{0}.", IntToRoman(index));
						break;
				}

				if (symbol)
				{
					// Symbol bullets are 4 pixels shorter than the list's font height.
					this.Height = Element.GetFont(list).Height - 4;
					this.Style = _symbolStyle;
				}
				else
				{
					this.Style = _normalStyle;
				}
			}
		}
		#endregion

		#region Fields

		/// <summary>
		/// SPACING is the pixel gap between a bullet and its item; ROMANMARGIN is the left margin
		/// forced on long Roman lists.
		/// </summary>
		private const int SPACING = 8;
		private const int ROMANMARGIN = 60;

		private BulletStyle _bulletStyle = BulletStyle.Square;
		private int _start = 1;
		#endregion
	}
}

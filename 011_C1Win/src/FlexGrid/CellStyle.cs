using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using C1.Win.FlexGrid.Util.Styles;
using Style = C1.Win.FlexGrid.Util.Styles.Style;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A style of the grid's cells. It wraps one style of the grid's style context: what it does not
	/// set, it takes from its parent (in the end from the Normal style).
	/// </summary>
	public class CellStyle
	{
		internal Style _style;

		/// <summary>Initializes a style of a name that belongs to no collection yet.</summary>
		public CellStyle(string name) : this(new Style(name))
		{
		}

		internal CellStyle(Style style)
		{
			_style = style;
		}

		/// <summary>Gets or sets the name of the style.</summary>
		public string Name
		{
			get { return _style.GetName(); }
			set
			{
				if (!_style.GetContext().RenameStyle(_style, value))
					throw new ArgumentException(RuntimeStrings.Errors.StyleNotDefined, value);
			}
		}

		/// <summary>Gets the underlying style (for owner-draw code).</summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Style Style
		{
			get { return _style; }
		}

		/// <summary>Gets or sets the background colour.</summary>
		public Color BackColor
		{
			get { return BrushColor(_style.GetAttribute("BackColor")); }
			set { _style.SetAttribute("BackColor", new SolidBrush(value)); }
		}

		/// <summary>Gets or sets the foreground colour.</summary>
		public Color ForeColor
		{
			get { return BrushColor(_style.GetAttribute("ForeColor")); }
			set { _style.SetAttribute("ForeColor", new SolidBrush(value)); }
		}

		/// <summary>Gets or sets the background colour of text found by a search.</summary>
		public Color SearchBackColor
		{
			get { return BrushColor(_style.GetAttribute("SearchBackColor")); }
			set { _style.SetAttribute("SearchBackColor", new SolidBrush(value)); }
		}

		/// <summary>Gets the brush that paints the background.</summary>
		[Browsable(false)]
		public Brush BackColorBrush
		{
			get { return _style.GetAttribute("BackColor") as Brush; }
		}

		/// <summary>Gets the brush that paints the border, or null when the style draws no border.</summary>
		[Browsable(false)]
		public Brush BorderBrush
		{
			get
			{
				Border b = _style.GetAttribute("Border") as Border;
				if (b == null || b.Style == BorderStyleEnum.None || b.Width == 0)
					return null;
				return new SolidBrush(b.Color);
			}
		}

		/// <summary>Gets or sets the font; null takes the parent's.</summary>
		public Font Font
		{
			get { return _style.GetAttribute("Font") as Font; }
			set { _style.SetAttribute("Font", value); }
		}

		/// <summary>Makes the style take its font from its parent.</summary>
		public void ResetFont()
		{
			if (_style.HasAttribute("Font") && _style.GetContext().GetBaseStyle() != _style)
				_style.RemoveAttribute("Font");
		}

		/// <summary>Gets the border of the style; changing it changes this style only.</summary>
		public Border Border
		{
			get
			{
				if (!_style._atts.ContainsKey("Border"))
				{
					Border b = _style.GetAttribute("Border") as Border;
					_style.SetAttribute("Border", b != null ? b.Clone() : new Border());
				}
				return (Border)_style.GetAttribute("Border");
			}
		}

		/// <summary>Gets or sets the alignment of the text.</summary>
		public TextAlignEnum TextAlign
		{
			get
			{
				int h;
				switch ((AlignHorzEnum)_style.GetAttribute("AlignHorz"))
				{
					case AlignHorzEnum.Near: h = 0; break;
					case AlignHorzEnum.Center: h = 1; break;
					case AlignHorzEnum.Far: h = 2; break;
					default: h = 3; break;
				}
				return (TextAlignEnum)(h * 3 + (int)(AlignVertEnum)_style.GetAttribute("AlignVert"));
			}
			set
			{
				int h = (int)value / 3;
				_style.SetAttribute("AlignHorz", h == 0 ? AlignHorzEnum.Near : h == 1 ? AlignHorzEnum.Center : h == 2 ? AlignHorzEnum.Far : AlignHorzEnum.General);
				_style.SetAttribute("AlignVert", (AlignVertEnum)((int)value % 3));
			}
		}

		/// <summary>Gets or sets the direction of the text.</summary>
		public TextDirectionEnum TextDirection
		{
			get { return (TextDirectionEnum)(TextDirEnum)_style.GetAttribute("Direction"); }
			set { _style.SetAttribute("Direction", (TextDirEnum)value); }
		}

		/// <summary>Gets or sets the 3D effect of the text.</summary>
		public TextEffectEnum TextEffect
		{
			get { return (TextEffectEnum)_style.GetAttribute("TextEffect"); }
			set { _style.SetAttribute("TextEffect", value); }
		}

		/// <summary>Gets or sets how text that does not fit is trimmed.</summary>
		public StringTrimming Trimming
		{
			get { return (StringTrimming)_style.GetAttribute("Trimming"); }
			set { _style.SetAttribute("Trimming", value); }
		}

		/// <summary>Gets or sets whether long text wraps.</summary>
		public bool WordWrap
		{
			get { return (bool)_style.GetAttribute("Wrap"); }
			set { _style.SetAttribute("Wrap", value); }
		}

		/// <summary>Gets or sets how text and image are shown.</summary>
		public DisplayEnum Display
		{
			get { return (DisplayEnum)_style.GetAttribute("Display"); }
			set { _style.SetAttribute("Display", value); }
		}

		/// <summary>Gets or sets where the image goes.</summary>
		public ImageAlignEnum ImageAlign
		{
			get { return (ImageAlignEnum)(AlignImageEnum)_style.GetAttribute("AlignImage"); }
			set { _style.SetAttribute("AlignImage", (AlignImageEnum)value); }
		}

		/// <summary>Gets or sets the room between image and text.</summary>
		public int ImageSpacing
		{
			get { return (int)_style.GetAttribute("Spacing"); }
			set { _style.SetAttribute("Spacing", value); }
		}

		/// <summary>Gets or sets the background image.</summary>
		public Image BackgroundImage
		{
			get { return _style.GetAttribute("BackImage") as Image; }
			set { _style.SetAttribute("BackImage", value); }
		}

		/// <summary>Gets or sets how the background image is laid out.</summary>
		public ImageAlignEnum BackgroundImageLayout
		{
			get { return (ImageAlignEnum)(AlignImageEnum)_style.GetAttribute("BackImageLayout"); }
			set { _style.SetAttribute("BackImageLayout", (AlignImageEnum)value); }
		}

		/// <summary>Gets or sets the room around the cell's border.</summary>
		public Margins Margins
		{
			get { return _style.GetAttribute("Margins") as Margins; }
			set { _style.SetAttribute("Margins", value); }
		}

		/// <summary>Gets or sets the data type of the cells.</summary>
		public Type DataType
		{
			get { return _style.GetAttribute("DataType") as Type; }
			set { _style.SetAttribute("DataType", value); }
		}

		/// <summary>Gets or sets the format of the cells' values.</summary>
		public string Format
		{
			get { return _style.GetAttribute("Format") as string; }
			set { _style.SetAttribute("Format", value); }
		}

		/// <summary>Gets or sets the list of choices of the cells' editor.</summary>
		public string ComboList
		{
			get { return _style.GetAttribute("ComboList") as string; }
			set { _style.SetAttribute("ComboList", value); }
		}

		/// <summary>Gets or sets the map from values to displayed values.</summary>
		public IDictionary DataMap
		{
			get { return _style.GetAttribute("DataMap") as IDictionary; }
			set { _style.SetAttribute("DataMap", value); }
		}

		/// <summary>
		/// Gets the attributes the style sets itself.
		/// </summary>
		[Browsable(false)]
		public DefinedElement DefinedElements
		{
			get
			{
				DefinedElement d = DefinedElement.None;
				foreach (object key in _style.GetAttributeHashTable().Keys)
				{
					switch ((string)key)
					{
						case "BackColor": d |= DefinedElement.BackColor; break;
						case "ForeColor": d |= DefinedElement.ForeColor; break;
						case "Font": d |= DefinedElement.Font; break;
						case "Border": d |= DefinedElement.Border; break;
						case "Margins": d |= DefinedElement.Margins; break;
						case "AlignHorz": case "AlignVert": d |= DefinedElement.TextAlign; break;
						case "TextEffect": d |= DefinedElement.TextEffect; break;
						case "AlignImage": d |= DefinedElement.ImageAlign; break;
						case "Display": d |= DefinedElement.Display; break;
						case "Format": d |= DefinedElement.Format; break;
						case "BackImage": d |= DefinedElement.BackgroundImage; break;
					}
				}
				return d;
			}
		}

		/// <summary>
		/// Draws a cell with the style.
		/// </summary>
		public void Render(Graphics g, Rectangle rc, string str)
		{
			_style.Render(g, rc, str);
		}

		/// <summary>
		/// Gets the rectangle the content takes inside a cell rectangle.
		/// </summary>
		public Rectangle GetContentRectangle(Rectangle rc)
		{
			return _style.GetContentRectangle(rc);
		}

		/// <summary>
		/// Gets a copy of the style with its own attributes.
		/// </summary>
		internal CellStyle Clone()
		{
			return new CellStyle(_style.DeepClone());
		}

		/// <summary>
		/// Copies the attributes another style sets (not those it inherits) to this style.
		/// </summary>
		internal void MergeWith(CellStyle sourceStyle)
		{
			_style.MergeWith(sourceStyle._style);
		}

		private static Color BrushColor(object brush)
		{
			SolidBrush sb = brush as SolidBrush;
			return sb != null ? sb.Color : Color.Empty;
		}
	}
}

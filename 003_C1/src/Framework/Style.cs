using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Holds the appearance of an <see cref="Element"/>: font, brushes, margins, border, padding,
	/// alignment, background image and the styles used in the hot, pressed and disabled states.
	/// A property left unset (null font or brush) is taken from the parent element.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Style : IDisposable
	{
		#region Fields

		private static Style _defaultStyle;

		private string _name = string.Empty;
		private Font _font;
		private Brush _foreBrush;
		private Brush _borderBrush;
		private BackgroundBrushProvider _backBrushProvider = new BackgroundBrushProvider();
		private BorderEdges _borderEdges;
		private Thickness _margins;
		private Thickness _border;
		private Thickness _padding;
		private Thickness _backImagePadding;
		private Corners _corners;
		private Size _childSpacing;
		private Alignment _horizontalAlignment = Alignment.Near;
		private Alignment _verticalAlignment = Alignment.Near;
		private ImageAlignment _imageAlignment = ImageAlignment.LeftCenter;
		private ImageScaling _imageScaling = ImageScaling.Clip;
		private ImageAlignment _backImageAlignment = ImageAlignment.LeftTop;
		private ImageScaling _backImageScaling = ImageScaling.Clip;
		private Image _backImage;
		private TextDirection _textDirection = TextDirection.Normal;
		private HotkeyPrefix _hotkeyPrefix = HotkeyPrefix.None;
		private bool _wordWrap = true;
		private bool _clip = true;
		private int _width = -1;
		private int _height = -1;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="Style"/> class with no values set.
		/// </summary>
		public Style()
		{
		}

		/// <summary>
		/// Initializes a new named style.
		/// </summary>
		public Style(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Initializes a new style whose dynamic values the owner computes (see <see cref="Owner"/>).
		/// </summary>
		public Style(object owner)
		{
			Owner = owner;
		}

		/// <summary>
		/// Gets the style used where an element has none: the default control font and text color.
		/// </summary>
		public static Style DefaultStyle
		{
			get
			{
				if (_defaultStyle == null)
				{
					var s = new Style();
					s.Name = "Default";
					s.Font = Control.DefaultFont;
					s.ForeBrush = SystemBrushes.ControlText;
					_defaultStyle = s;
				}
				return _defaultStyle;
			}
		}

		/// <summary>
		/// Creates an unlocked copy of this style; the state styles are copied as well.
		/// </summary>
		public Style Clone()
		{
			var s = (Style)MemberwiseClone();
			s.Locked = false;
			s.FrozenDS = null;
			s._backBrushProvider = _backBrushProvider.Clone();
			if (_borderEdges != null)
			{
				s._borderEdges = _borderEdges.Clone();
				s._borderEdges.Style = s;
			}
			if (Hot != null) s.Hot = Hot.Clone();
			if (Pressed != null) s.Pressed = Pressed.Clone();
			if (HotPressed != null) s.HotPressed = HotPressed.Clone();
			if (Disabled != null) s.Disabled = Disabled.Clone();
			return s;
		}

		/// <summary>
		/// Releases the state styles and the dynamic values of the style; fonts and brushes may be shared
		/// with other styles and stay.
		/// </summary>
		public void Dispose()
		{
			foreach (var state in new[] { Hot, Pressed, HotPressed, Disabled })
				if (state != null && state != this)
					state.Dispose();
			Hot = Pressed = HotPressed = Disabled = null;
			Owner = null;
			FrozenDS = null;
		}

		#endregion

		#region Identity and state

		/// <summary>Gets or sets the name of the style (its key in a <see cref="Theme"/>).</summary>
		[DefaultValue("")]
		public string Name
		{
			get { return _name; }
			set { _name = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets whether the style is shared and must be cloned before it is changed.
		/// </summary>
		[DefaultValue(false)]
		public bool Locked { get; set; }

		/// <summary>
		/// Gets or sets the object that computes this style's dynamic values (see <see cref="DynamicStyle"/>);
		/// null for a plain style.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Owner { get; set; }

		/// <summary>
		/// Gets or sets a computed <see cref="DynamicStyle"/> kept for an owned style; null to compute it on each paint.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DynamicStyle FrozenDS { get; set; }

		/// <summary>Gets or sets the style used while the element is hot (under the mouse).</summary>
		[DefaultValue(null)]
		public Style Hot { get; set; }

		/// <summary>Gets or sets the style used while the element is pressed.</summary>
		[DefaultValue(null)]
		public Style Pressed { get; set; }

		/// <summary>Gets or sets the style used while the element is hot and pressed.</summary>
		[DefaultValue(null)]
		public Style HotPressed { get; set; }

		/// <summary>Gets or sets the style used while the element is disabled.</summary>
		[DefaultValue(null)]
		public Style Disabled { get; set; }

		/// <summary>Gets or sets CSS flags that are not inherited (page breaks).</summary>
		[DefaultValue(StyleFlags.None)]
		public StyleFlags Flags { get; set; }

		/// <summary>
		/// Gets or sets whether the element is laid out right to left; elements set it on their render style.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RightToLeft { get; set; }

		/// <summary>Gets or sets whether <see cref="RightToLeft"/> overrides the direction of the element.</summary>
		[DefaultValue(false)]
		public bool EnforceRtl { get; set; }

		#endregion

		#region Text

		/// <summary>Gets or sets the font; null takes the font of the parent element.</summary>
		[DefaultValue(null)]
		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		/// <summary>Gets the descent of <see cref="Font"/> in pixels.</summary>
		public int FontDescent
		{
			get
			{
				Font f = _font ?? DefaultStyle.Font;
				FontFamily ff = f.FontFamily;
				int lineSpacing = ff.GetLineSpacing(f.Style);
				return lineSpacing == 0 ? 0 : (int)Math.Ceiling(f.GetHeight(96f) * ff.GetCellDescent(f.Style) / lineSpacing);
			}
		}

		/// <summary>Gets or sets the text brush; null takes the parent's.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Brush ForeBrush
		{
			get { return _foreBrush; }
			set { _foreBrush = value; }
		}

		/// <summary>Gets or sets the text color (the color of <see cref="ForeBrush"/>).</summary>
		public Color ForeColor
		{
			get { return ColorFromBrush(_foreBrush); }
			set { _foreBrush = BrushFromColor(value); }
		}

		/// <summary>Gets or sets the horizontal alignment of the content.</summary>
		[DefaultValue(Alignment.Near)]
		public Alignment HorizontalAlignment
		{
			get { return _horizontalAlignment; }
			set { _horizontalAlignment = value; }
		}

		/// <summary>Gets or sets the vertical alignment of the content.</summary>
		[DefaultValue(Alignment.Near)]
		public Alignment VerticalAlignment
		{
			get { return _verticalAlignment; }
			set { _verticalAlignment = value; }
		}

		/// <summary>Gets or sets whether text wraps at the element's width.</summary>
		[DefaultValue(true)]
		public bool WordWrap
		{
			get { return _wordWrap; }
			set { _wordWrap = value; }
		}

		/// <summary>Gets or sets the direction text is drawn in.</summary>
		[DefaultValue(TextDirection.Normal)]
		public TextDirection TextDirection
		{
			get { return _textDirection; }
			set { _textDirection = value; }
		}

		/// <summary>Gets or sets how an ampersand in the text is shown.</summary>
		[DefaultValue(HotkeyPrefix.None)]
		public HotkeyPrefix HotkeyPrefix
		{
			get { return _hotkeyPrefix; }
			set { _hotkeyPrefix = value; }
		}

		/// <summary>Gets or sets how text that does not fit is cut.</summary>
		[DefaultValue(StringTrimming.None)]
		public StringTrimming Trimming { get; set; }

		/// <summary>Gets or sets the format string of the values shown with this style (set by the theme loaders).</summary>
		[DefaultValue(null)]
		public string Format { get; set; }

		/// <summary>Gets or sets whether text keeps the font's padding around it (no <see cref="TextFormatFlags.NoPadding"/>).</summary>
		[DefaultValue(false)]
		public bool FontPadding { get; set; }

		/// <summary>Gets or sets the indent of the first line of a paragraph, in pixels.</summary>
		[DefaultValue(0)]
		public int Indent { get; set; }

		/// <summary>Gets or sets whether the children of a paragraph are laid out as a block.</summary>
		[DefaultValue(false)]
		public bool DisplayBlock { get; set; }

		/// <summary>Gets the <see cref="TextRenderer"/> flags that draw text in this style.</summary>
		public TextFormatFlags TFormatFlags
		{
			get
			{
				TextFormatFlags f = FontPadding ? TextFormatFlags.Default : TextFormatFlags.NoPadding;
				switch (_horizontalAlignment)
				{
					case Alignment.Center: f |= TextFormatFlags.HorizontalCenter; break;
					case Alignment.Far: f |= TextFormatFlags.Right; break;
				}
				switch (_verticalAlignment)
				{
					case Alignment.Center: f |= TextFormatFlags.VerticalCenter; break;
					case Alignment.Far: f |= TextFormatFlags.Bottom; break;
				}
				f |= _wordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
				if (_hotkeyPrefix == HotkeyPrefix.None) f |= TextFormatFlags.NoPrefix;
				else if (_hotkeyPrefix == HotkeyPrefix.Hide) f |= TextFormatFlags.HidePrefix;
				if (RightToLeft) f |= TextFormatFlags.RightToLeft;
				if (Trimming == StringTrimming.EllipsisCharacter || Trimming == StringTrimming.EllipsisWord) f |= TextFormatFlags.EndEllipsis;
				else if (Trimming == StringTrimming.EllipsisPath) f |= TextFormatFlags.PathEllipsis;
				return f;
			}
		}

		/// <summary>Gets a new <see cref="StringFormat"/> that draws text in this style; the caller disposes it.</summary>
		public StringFormat SFormatFlags
		{
			get
			{
				var sf = new StringFormat(StringFormat.GenericTypographic);
				sf.Alignment = ToStringAlignment(_horizontalAlignment);
				sf.LineAlignment = ToStringAlignment(_verticalAlignment);
				sf.HotkeyPrefix = _hotkeyPrefix;
				sf.Trimming = Trimming;
				StringFormatFlags flags = sf.FormatFlags;
				if (!_wordWrap) flags |= StringFormatFlags.NoWrap;
				if (RightToLeft) flags |= StringFormatFlags.DirectionRightToLeft;
				sf.FormatFlags = flags;
				return sf;
			}
		}

		/// <summary>Gets the text an element shows for a value.</summary>
		public string FormatValue(object value)
		{
			if (value == null || value == DBNull.Value)
				return string.Empty;
			return value as string ?? value.ToString();
		}

		#endregion

		#region Box

		/// <summary>Gets or sets the fixed width of the element; -1 for automatic.</summary>
		[DefaultValue(-1)]
		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>Gets or sets the fixed height of the element; -1 for automatic.</summary>
		[DefaultValue(-1)]
		public int Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>Gets or sets the space outside the border.</summary>
		public Thickness Margins
		{
			get { return _margins; }
			set { _margins = value; }
		}

		/// <summary>Gets or sets the width of the border.</summary>
		public Thickness Border
		{
			get { return _border; }
			set { _border = value; }
		}

		/// <summary>Gets or sets the space between the border and the content.</summary>
		public Thickness Padding
		{
			get { return _padding; }
			set { _padding = value; }
		}

		/// <summary>Gets <see cref="Margins"/> mirrored when the style is right to left.</summary>
		public Thickness MarginsRtl
		{
			get { return Mirror(_margins); }
		}

		/// <summary>Gets <see cref="Padding"/> mirrored when the style is right to left.</summary>
		public Thickness PaddingRtl
		{
			get { return Mirror(_padding); }
		}

		/// <summary>Gets or sets the radius of the rounded corners.</summary>
		public Corners Corners
		{
			get { return _corners; }
			set { _corners = value; }
		}

		/// <summary>Gets or sets whether the element is drawn as an ellipse.</summary>
		[DefaultValue(false)]
		public bool Ellipse { get; set; }

		/// <summary>Gets or sets whether the element casts a shadow.</summary>
		[DefaultValue(false)]
		public bool Shadow { get; set; }

		/// <summary>Gets whether the element draws a shadow.</summary>
		public bool HasShadow()
		{
			return Shadow;
		}

		/// <summary>Gets or sets the space between the children of a panel.</summary>
		public Size ChildSpacing
		{
			get { return _childSpacing; }
			set { _childSpacing = value; }
		}

		/// <summary>Gets or sets whether children are clipped to the content area.</summary>
		[DefaultValue(true)]
		public bool Clip
		{
			get { return _clip; }
			set { _clip = value; }
		}

		/// <summary>Gets or sets the cursor shown over the element; null for the host's.</summary>
		[DefaultValue(null)]
		public Cursor Cursor { get; set; }

		/// <summary>
		/// Removes the margins, border and padding from a rectangle, giving the content area.
		/// </summary>
		public Rectangle Deflate(Rectangle r)
		{
			r = MarginsRtl.Deflate(r);
			r = _border.Deflate(r);
			return PaddingRtl.Deflate(r);
		}

		/// <summary>
		/// Adds the margins, border and padding to a content rectangle, giving the element's bounds.
		/// </summary>
		public Rectangle Inflate(Rectangle r)
		{
			r = PaddingRtl.Inflate(r);
			r = _border.Inflate(r);
			return MarginsRtl.Inflate(r);
		}

		#endregion

		#region Border and background

		/// <summary>Gets or sets the border brush.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Brush BorderBrush
		{
			get { return _borderBrush; }
			set { _borderBrush = value; }
		}

		/// <summary>Gets or sets the border color (the color of <see cref="BorderBrush"/>).</summary>
		public Color BorderColor
		{
			get { return ColorFromBrush(_borderBrush); }
			set { _borderBrush = BrushFromColor(value); }
		}

		/// <summary>Gets or sets colors of single border edges; null when the edges use <see cref="BorderBrush"/>.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BorderEdges BorderEdges
		{
			get { return _borderEdges; }
			set
			{
				_borderEdges = value;
				if (value != null)
					value.Style = this;
			}
		}

		/// <summary>Gets or sets the background brush; null for none.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Brush BackBrush
		{
			get
			{
				var p = _backBrushProvider;
				if (p.Brush != null || p.GradientMode != GradientMode.None)
					return p.Brush;
				return BrushFromColor(p.BackColor);
			}
			set { _backBrushProvider.Brush = value; }
		}

		/// <summary>Gets or sets the background color (the first color of <see cref="BackBrushProvider"/>).</summary>
		public Color BackColor
		{
			get { return _backBrushProvider.Brush != null ? ColorFromBrush(_backBrushProvider.Brush) : _backBrushProvider.BackColor; }
			set
			{
				_backBrushProvider.Brush = null;
				_backBrushProvider.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the object that makes the background brush for a rectangle (a color, brush or gradient).
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BackgroundBrushProvider BackBrushProvider
		{
			get { return _backBrushProvider; }
			set { _backBrushProvider = value ?? new BackgroundBrushProvider(); }
		}

		/// <summary>Gets or sets the second color of a background gradient.</summary>
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor2
		{
			get { return _backBrushProvider.GradientColor; }
			set { _backBrushProvider.GradientColor = value; }
		}

		/// <summary>Gets or sets the kind of background gradient; None paints <see cref="BackColor"/>.</summary>
		[DefaultValue(GradientMode.None)]
		public GradientMode GradientMode
		{
			get { return _backBrushProvider.GradientMode; }
			set { _backBrushProvider.GradientMode = value; }
		}

		/// <summary>Gets or sets the blend of a two-color background gradient.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Blend GradientBlend
		{
			get { return _backBrushProvider.Blend; }
			set { _backBrushProvider.Blend = value; }
		}

		/// <summary>Gets or sets the colors of a background gradient through several colors.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ColorBlend GradientInterpolationColors
		{
			get { return _backBrushProvider.InterpolationColors; }
			set { _backBrushProvider.InterpolationColors = value; }
		}

		/// <summary>Gets or sets the center of a radial background gradient, in percent.</summary>
		[DefaultValue(typeof(Point), "50, 50")]
		public Point GradientCenter
		{
			get { return _backBrushProvider.Center; }
			set { _backBrushProvider.Center = value; }
		}

		/// <summary>Gets or sets whether gamma correction is applied to a linear background gradient.</summary>
		[DefaultValue(true)]
		public bool GammaCorrection
		{
			get { return _backBrushProvider.GammaCorrection; }
			set { _backBrushProvider.GammaCorrection = value; }
		}

		/// <summary>Gets or sets the background image.</summary>
		[DefaultValue(null)]
		public Image BackImage
		{
			get { return _backImage; }
			set { _backImage = value; }
		}

		/// <summary>Gets or sets where the background image is placed.</summary>
		[DefaultValue(ImageAlignment.LeftTop)]
		public ImageAlignment BackImageAlignment
		{
			get { return _backImageAlignment; }
			set { _backImageAlignment = value; }
		}

		/// <summary>Gets or sets how the background image is scaled.</summary>
		[DefaultValue(ImageScaling.Clip)]
		public ImageScaling BackImageScaling
		{
			get { return _backImageScaling; }
			set { _backImageScaling = value; }
		}

		/// <summary>Gets or sets the space kept around the background image.</summary>
		public Thickness BackImagePadding
		{
			get { return _backImagePadding; }
			set { _backImagePadding = value; }
		}

		/// <summary>Gets <see cref="BackImagePadding"/> mirrored when the style is right to left.</summary>
		public Thickness BackImagePaddingRtl
		{
			get { return Mirror(_backImagePadding); }
		}

		/// <summary>Gets or sets whether the background image is mirrored right to left.</summary>
		[DefaultValue(false)]
		public bool BackImageAllowFlip { get; set; }

		/// <summary>Gets or sets where an image content is placed.</summary>
		[DefaultValue(ImageAlignment.LeftCenter)]
		public ImageAlignment ImageAlignment
		{
			get { return _imageAlignment; }
			set { _imageAlignment = value; }
		}

		/// <summary>Gets or sets how an image content is scaled.</summary>
		[DefaultValue(ImageScaling.Clip)]
		public ImageScaling ImageScaling
		{
			get { return _imageScaling; }
			set { _imageScaling = value; }
		}

		/// <summary>Gets or sets whether an image content is mirrored right to left.</summary>
		[DefaultValue(false)]
		public bool ImageAllowFlip { get; set; }

		#endregion

		#region Helpers

		/// <summary>
		/// Gets the color of a solid brush; <see cref="Color.Transparent"/> for null or another kind of brush.
		/// </summary>
		public static Color ColorFromBrush(Brush brush)
		{
			var sb = brush as SolidBrush;
			if (sb != null)
				return sb.Color;
			var lb = brush as LinearGradientBrush;
			if (lb != null)
				return lb.LinearColors[0];
			return Color.Transparent;
		}

		/// <summary>
		/// Gets a solid brush of a color; null for an empty or transparent color.
		/// </summary>
		public static Brush BrushFromColor(Color color)
		{
			if (color.IsEmpty || color == Color.Transparent)
				return null;
			return new SolidBrush(color);
		}

		/// <summary>
		/// Called when a part of the style (its <see cref="BorderEdges"/>) changes; drops the kept dynamic values.
		/// </summary>
		internal void OnPropertyChanged()
		{
			FrozenDS = null;
		}

		private Thickness Mirror(Thickness t)
		{
			return RightToLeft ? new Thickness(t.Right, t.Top, t.Left, t.Bottom) : t;
		}

		private static StringAlignment ToStringAlignment(Alignment a)
		{
			switch (a)
			{
				case Alignment.Center: return StringAlignment.Center;
				case Alignment.Far: return StringAlignment.Far;
				default: return StringAlignment.Near;
			}
		}

		#endregion
	}
}

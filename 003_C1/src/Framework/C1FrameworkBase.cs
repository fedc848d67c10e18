using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Reflection;


namespace C1.Framework
{
    /// <summary>
    /// Converts the Blend object to and from other types.
    /// </summary>
    public class BlendConverter : TypeConverter
    {
        /// <summary>
        /// Overridden. Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType"></param>
        /// <returns>true if this object supports the specified context; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Overridden. Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType"></param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// Overridden. Converts the given object to another type.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The type to convert the value parameter to.</param>
        /// <returns>The converted object.</returns>
        /// <exception cref="ArgumentNullException">The destinationType parameter is null.</exception>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.ArgumentException.#ctor(System.String)")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The text form is "p,f;p,f;..." with invariant numbers, for example positions {0,
            // 0.5, 1} and factors {0, 1, 0} give "0,0;0.5,1;1,0". The pattern "0.##" keeps at most
            // two decimals, so a position of 0.333 is written as "0.33" and does not survive a
            // round trip exactly.
            Blend blend = value as Blend;
            if (blend != null && destinationType == typeof(string))
            {
                var sb = new StringBuilder();
                // The loop length comes from Factors but indexes Positions as well, so both arrays
                // are expected to have the same length.
                for (int i = 0; i < blend.Factors.Length; i++)
                {
                    // The separator goes before every pair except the first, so the string never
                    // starts or ends with ";".
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1:0.##},{2:0.##}", i == 0 ? string.Empty : ";", blend.Positions[i], blend.Factors[i]);
                }
                return sb.ToString();
            }
            // Any other value or destination type goes to the base converter, which throws
            // NotSupportedException for types it cannot handle.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Overridden. Converts the given object to the type of this converter.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <returns>The converted object.</returns>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null, empty or whitespace-only string yields a null Blend rather than an
            // exception.
            Blend blend = null;
            string s = value as string;
            // Trimming first means "  " is treated as empty, but spaces inside the pairs are left
            // for float parsing to accept or reject.
            if (s != null) s = s.Trim();
            if (!string.IsNullOrEmpty(s))
            {
                // Each ";" separates one position/factor pair, so "0,0;1,1" gives two entries. A
                // trailing ";" leaves an empty entry that fails the pair check below.
                string[] arr = s.Split(';');
                int len = arr.Length;
                if (len > 0)
                {
                    // NumberStyles.Any with the invariant culture means "." is the decimal point.
                    // A comma can never be part of a number here, because it is already the pair
                    // separator.
                    var numberStyle = NumberStyles.Any;
                    var cultureInvariant = CultureInfo.InvariantCulture;
                    float[] positions = new float[len];
                    float[] factors = new float[len];
                    for (int i = 0; i < len; i++)
                    {
                        string[] pair = arr[i].Split(',');
                        // Every entry needs exactly one comma. "0,0,1" or "0" is rejected here
                        // before any number is parsed.
                        if (pair.Length != 2)
                            throw new ArgumentException("Invalid Blend string: format is 'p1,f1;p2,f2;...' where p are positions and f are factors between 0 and 1.");
                        if (!float.TryParse(pair[0], numberStyle, cultureInvariant, out positions[i]) || !float.TryParse(pair[1], numberStyle, cultureInvariant, out factors[i]))
                            throw new ArgumentException("Invalid Blend string: can't parse float values.");
                    }

                    // The blend must span the whole gradient: the first position has to be 0 and
                    // the last has to be 1. A single entry can never pass, since it would need to
                    // be 0 and 1 at once.
                    if (positions[0] != 0 || positions[len - 1] != 1)
                        throw new ArgumentException("Invalid Blend string: first position must be 0, last must be 1.");
                    // Range and order are checked in a second pass, after all entries have parsed,
                    // so a format error is always reported before a range error.
                    for (int i = 0; i < len; i++)
                    {
                        if (factors[i] < 0 || factors[i] > 1 || positions[i] < 0 || positions[i] > 1)
                            throw new ArgumentException("Invalid Blend string: positions and factors must be between 0 and 1.");
                        // Only a decrease is rejected; equal neighbouring positions such as
                        // "0,0;0.5,0;0.5,1;1,1" pass this check.
                        if (i > 0 && positions[i] < positions[i - 1])
                            throw new ArgumentException("Invalid Blend string: positions are not strictly ascending.");
                    }

                    // The arrays are validated in full before the Blend is built, so a failing
                    // string never produces a partly filled Blend.
                    blend = new Blend(len);
                    blend.Positions = positions;
                    blend.Factors = factors;
                }
            }
            return blend;
        }

        /// <summary>
        /// Overridden. Gets a value indicating whether this converter can create an instance of a Blend.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>This method always returns <c>false</c>.</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning false tells the property grid not to rebuild a Blend from sub-properties;
            // only the whole string form is edited.
            return false;
        }
    }

    /// <summary>
    /// Converts the ColorBlend object to and from other types.
    /// </summary>
    public class ColorBlendConverter : TypeConverter
    {
        /// <summary>
        /// One shared Color converter is created once in the static constructor and reused by every
        /// format and parse call.
        /// </summary>
        private static TypeConverter _tc;

        static ColorBlendConverter()
        {
            _tc = TypeDescriptor.GetConverter(typeof(Color));
        }

        private static string FormatColor(Color color)
        {
            // Colors are written with the invariant culture and no context, so the text does not
            // depend on the designer's locale.
            return _tc.ConvertToString(null, CultureInfo.InvariantCulture, color);
        }

        private static Color ParseColor(string s)
        {
            // The cast assumes the Color converter returns a Color. Text it cannot read makes the
            // converter throw, and that exception passes out of ConvertFrom unchanged.
            return (Color)_tc.ConvertFromString(null, CultureInfo.InvariantCulture, s);
        }

        /// <summary>
        /// Overridden. Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType"></param>
        /// <returns>true if this object supports the specified context; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Overridden. Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType"></param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// Overridden. Converts the given object to another type.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The type to convert the value parameter to.</param>
        /// <returns>The converted object.</returns>
        /// <exception cref="ArgumentNullException">The destinationType parameter is null.</exception>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.ArgumentException.#ctor(System.String)")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ColorBlend blend = value as ColorBlend;
            if (blend != null && destinationType == typeof(string))
            {
                // The text form is "p|c;p|c;...". For example positions {0, 1} with colors Red and
                // Blue give "0|Red;1|Blue". "|" separates position from color because a color
                // written as components can itself contain commas.
                var sb = new StringBuilder();
                // The loop length comes from Positions but indexes Colors as well, so both arrays
                // are expected to have the same length.
                for (int i = 0; i < blend.Positions.Length; i++)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1:0.##}|{2}", i == 0 ? string.Empty : ";", blend.Positions[i], FormatColor(blend.Colors[i]));
                }
                return sb.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Overridden. Converts the given object to the type of this converter.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <returns>The converted object.</returns>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null, empty or whitespace-only string yields a null ColorBlend.
            ColorBlend blend = null;
            string s = value as string;
            if (s != null) s = s.Trim();
            if (!string.IsNullOrEmpty(s))
            {
                string[] arr = s.Split(';');
                int len = arr.Length;
                if (len > 0)
                {
                    var numberStyle = NumberStyles.Any;
                    var cultureInvariant = CultureInfo.InvariantCulture;
                    float[] positions = new float[len];
                    Color[] colors = new Color[len];
                    for (int i = 0; i < len; i++)
                    {
                        // A color text containing "|" would split into three parts and be rejected
                        // as a format error.
                        string[] pair = arr[i].Split('|');
                        if (pair.Length != 2)
                            throw new ArgumentException("Invalid ColorBlend string: format is 'p1|c1;p2|c2;...' where p are positions between 0 and 1 and c are colors.");
                        if (!float.TryParse(pair[0], numberStyle, cultureInvariant, out positions[i]))
                            throw new ArgumentException("Invalid ColorBlend string: can't parse float position value.");
                        // Colors are parsed while the entries are read, so an unreadable color
                        // fails before the range checks below run.
                        colors[i] = ParseColor(pair[1]);
                    }

                    // The first position has to be 0 and the last has to be 1, so one entry alone
                    // is always rejected.
                    if (positions[0] != 0 || positions[len - 1] != 1)
                        throw new ArgumentException("Invalid ColorBlend string: first position must be 0, last must be 1.");
                    for (int i = 0; i < len; i++)
                    {
                        if (positions[i] < 0 || positions[i] > 1)
                            throw new ArgumentException("Invalid ColorBlend string: positions must be between 0 and 1.");
                        if (i > 0 && positions[i] < positions[i - 1])
                            throw new ArgumentException("Invalid ColorBlend string: positions are not strictly ascending.");
                        // An empty color parses without error but is refused here, so every stop
                        // in the result has a real color.
                        if (colors[i].IsEmpty)
                            throw new ArgumentException("Invalid ColorBlend string: empty colors are not allowed.");
                    }

                    // The ColorBlend is built only after every entry has passed, so no partial
                    // result is ever returned.
                    blend = new ColorBlend(len);
                    blend.Positions = positions;
                    blend.Colors = colors;
                }
            }
            return blend;
        }

        /// <summary>
        /// Overridden. Gets a value indicating whether this converter can create an instance of a ColorBlend.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>This method always returns <c>false</c>.</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }

    /// <summary>
    /// Defines the colors for border sections of the control to render.
    /// </summary>
    [TypeConverter(typeof(BorderEdgesConverter))]
    public class BorderEdges
    {
        /// <summary>
        /// The owning Style is notified of changes. It stays null for edges created without an
        /// owner, such as those produced by the converter or by Clone.
        /// </summary>
        private Style _style;
        private Brush _left;
        private Brush _right;
        private Brush _top;
        private Brush _bottom;

        /// <summary>
        /// Creates a new instance of the BorderEdges class.
        /// </summary>
        /// <param name="style">The <see cref="Style"/> object that owns this BorderEdges object.</param>
        public BorderEdges(Style style)
        {
            _style = style;
        }

        /// <summary>
        /// Creates a new instance of the BorderEdges class.
        /// </summary>
        public BorderEdges() : this(null)
        {
        }

        ///<summary>
        ///Finalizer for the BorderEdges class.
        ///</summary>
        ~BorderEdges()
        {
            // Clearing the fields in the finalizer releases nothing extra: the object is already
            // being collected, and the brushes are not disposed here.
            _style = null;
            _left = null;
            _right = null;
            _top = null;
            _bottom = null;
        }

        /// <summary>
        /// Gets or sets the color used to paint the left edge of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("Gets or sets the color used to paint the left edge of the border.")]
        public Color Left
        {
            // Colors are stored as brushes, and a null brush stands for "not set". The getter
            // converts back through Style.ColorFromBrush.
            get { return Style.ColorFromBrush(_left); }
            set
            {
                // Comparing against the current color skips a redundant brush and a redundant
                // change notification when the same color is assigned again.
                if (value != Left)
                {
                    _left = Style.BrushFromColor(value);
                    // The owner is notified only after the new brush is stored, so a listener
                    // reading Left sees the new value.
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color used to paint the top edge of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("Gets or sets the color used to paint the top edge of the border.")]
        public Color Top
        {
            get { return Style.ColorFromBrush(_top); }
            set
            {
                if (value != Top)
                {
                    _top = Style.BrushFromColor(value);
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color used to paint the right edge of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("Gets or sets the color used to paint the right edge of the border.")]
        public Color Right
        {
            get { return Style.ColorFromBrush(_right); }
            set
            {
                if (value != Right)
                {
                    _right = Style.BrushFromColor(value);
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color used to paint the bottom edge of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("Gets or sets the color used to paint the bottom edge of the border.")]
        public Color Bottom
        {
            get { return Style.ColorFromBrush(_bottom); }
            set
            {
                if (value != Bottom)
                {
                    _bottom = Style.BrushFromColor(value);
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates whether none of the edge colors have been set.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEmpty
        {
            get
            {
                // Emptiness is based on null brushes rather than on the colors, so the result
                // depends on what Style.BrushFromColor returns for a given color.
                return _left == null && _right == null && _top == null && _bottom == null;
            }
        }

        /// <summary>
        /// Creates a copy of this BorderEdges instance.
        /// </summary>
        /// <returns>The copy of this BorderEdges instance.</returns>
        public BorderEdges Clone()
        {
            // MemberwiseClone copies the brush references, so the clone shares Brush objects with
            // this instance.
            BorderEdges edges = (BorderEdges)MemberwiseClone();
            // The copy is detached from the owner so that changes made to it never raise change
            // notifications on the original Style.
            edges.Style = null;
            return edges;
        }

        /// <summary>
        /// Determines whether the specified <see cref="BorderEdges"/> object is equal to this instance.
        /// </summary>
        /// <param name="obj"><see cref="BorderEdges"/> object to compare with this instance.</param>
        /// <returns>True if the specified <see cref="BorderEdges"/> is equal to this one.</returns>
        public override bool Equals(object obj)
        {
            BorderEdges other = obj as BorderEdges;
            if (other == null)
                return false;
            // Equality compares the four colors only; the owner Style plays no part.
            return Left.Equals(other.Left) && Top.Equals(other.Top)
                && Right.Equals(other.Right) && Bottom.Equals(other.Bottom);
        }

        /// <summary>
        /// Serves as a hash function for a BorderEdges object.
        /// </summary>
        /// <returns>A hash code for the current BorderEdges object.</returns>
        public override int GetHashCode()
        {
            // GetHashCode is reference-based while Equals compares colors, so two equal instances
            // can have different hash codes. Hashed collections therefore do not treat them as the
            // same key.
            return base.GetHashCode();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Render(Graphics g, Rectangle r, Corners c, Thickness t)
        {
            // This overload always draws left-to-right.
            Render(g, r, c, t, _left, _right, _top, _bottom, false);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Render(Graphics g, Rectangle r, Corners c, Thickness t, bool rtl)
        {
            Render(g, r, c, t, _left, _right, _top, _bottom, rtl);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Render(Graphics g, Rectangle r, Corners c, Thickness t, Brush left, Brush right, Brush top, Brush bottom, bool rtl)
        {
            // In right-to-left layout, left and right are mirrored: the corner radii are swapped
            // and the left and right brushes trade places, while top and bottom stay unchanged.
            if (rtl)
            {
                c = c.SwapLeftRight();
                Brush useBrush = left;
                left = right;
                right = useBrush;
            }
            // r2 is the inner rectangle produced from r by the thickness. Each edge is filled as
            // the band between r and r2, so the corners form diagonal joins between neighbouring
            // edges.
            Rectangle r2 = t.Deflate(r);
            // An edge is drawn only when it has a brush, a positive thickness, and both of its
            // adjacent corners have radius 0. With any rounded corner the straight polygon would
            // not match the rounded outline, so the edge is skipped here.
            if (left != null && t.Left > 0 && c.LeftTop == 0 && c.LeftBottom == 0)
            {
                // Left edge trapezoid: outer top-left, inner top-left, inner bottom-left, outer
                // bottom-left.
                g.FillPolygon(left, new Point[] { r.Location, r2.Location, new Point(r2.X, r2.Bottom), new Point(r.X, r.Bottom) });
            }
            if (top != null && t.Top > 0 && c.LeftTop == 0 && c.RightTop == 0)
            {
                // Top edge trapezoid: outer top-left, outer top-right, inner top-right, inner
                // top-left.
                g.FillPolygon(top, new Point[] { r.Location, new Point(r.Right, r.Y), new Point(r2.Right, r2.Y), r2.Location });
            }
            if (right != null && t.Right > 0 && c.RightTop == 0 && c.RightBottom == 0)
            {
                // Right edge trapezoid: inner top-right, outer top-right, outer bottom-right,
                // inner bottom-right.
                g.FillPolygon(right, new Point[] { new Point(r2.Right, r2.Y), new Point(r.Right, r.Y), new Point(r.Right, r.Bottom), new Point(r2.Right, r2.Bottom) });
            }
            if (bottom != null && t.Bottom > 0 && c.LeftBottom == 0 && c.RightBottom == 0)
            {
                // Bottom edge trapezoid: inner bottom-left, inner bottom-right, outer
                // bottom-right, outer bottom-left.
                g.FillPolygon(bottom, new Point[] { new Point(r2.X, r2.Bottom), new Point(r2.Right, r2.Bottom), new Point(r.Right, r.Bottom), new Point(r.X, r.Bottom) });
            }
        }

        internal Style Style
        {
            get { return _style; }
            set { _style = value; }
        }

        private void OnPropertyChanged()
        {
            // Edges that have no owner change silently.
            if (_style != null)
                _style.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Converts the BorderEdges object to and from other types.
    /// </summary>
    public class BorderEdgesConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Overridden. Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType"></param>
        /// <returns>true if this object supports the specified context; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// Overridden. Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType"></param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// Overridden. Converts the given object to another type.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The type to convert the value parameter to.</param>
        /// <returns>The converted object.</returns>
        /// <exception cref="ArgumentNullException">The destinationType parameter is null.</exception>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.ArgumentException.#ctor(System.String)")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The text form is four colors in the order Left;Top;Right;Bottom, or "(Empty)" when
            // no edge is set.
            BorderEdges edges = value as BorderEdges;
            if (edges != null && destinationType == typeof(string))
            {
                string str = "(Empty)";
                if (!edges.IsEmpty)
                {
                    ColorConverter cc = new ColorConverter();
                    // Each color is written with the invariant converter. The joined string uses
                    // ";" as the separator, which is why ConvertFrom expects exactly four parts.
                    str = string.Format("{0};{1};{2};{3}", cc.ConvertToInvariantString(edges.Left), cc.ConvertToInvariantString(edges.Top),
                        cc.ConvertToInvariantString(edges.Right), cc.ConvertToInvariantString(edges.Bottom));
                }
                return str;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Overridden. Converts the given object to the type of this converter.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <returns>The converted object.</returns>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A new instance is always returned. Null, empty or malformed text gives an instance
            // with no edges set instead of an exception.
            BorderEdges edges = new BorderEdges();
            string s = value as string;
            if (s != null) s = s.Trim();
            if (!string.IsNullOrEmpty(s))
            {
                string[] arr = s.Split(';');
                // Any count other than four parts is ignored without error, so "Red;Blue" yields
                // empty edges.
                if (arr.Length == 4)
                {
                    ColorConverter cc = new ColorConverter();
                    // The edges are assigned in the same order that ConvertTo writes them. A color
                    // that cannot be parsed throws from the ColorConverter.
                    edges.Left = (Color)cc.ConvertFromInvariantString(arr[0]);
                    edges.Top = (Color)cc.ConvertFromInvariantString(arr[1]);
                    edges.Right = (Color)cc.ConvertFromInvariantString(arr[2]);
                    edges.Bottom = (Color)cc.ConvertFromInvariantString(arr[3]);
                }
            }
            return edges;
        }
    }

    /// <summary>
    /// Defines the radii (in pixels) of the rounded borders for the control to render.
    /// </summary>
    [TypeConverter(typeof(CornersConverter))]
    public struct Corners
    {
        private int _leftTop;
        private int _rightTop;
        private int _leftBottom;
        private int _rightBottom;
        /// <summary>
        /// This field is never assigned, so it keeps the default value of the struct, with all
        /// radii 0.
        /// </summary>
        private static Corners _empty;

        /// <summary>
        /// Initialize a new instance of the Corners structure.
        /// </summary>
        /// <param name="leftTop">Specifies the radius of the left top corner.</param>
        /// <param name="rightTop">Specifies the radius of the right top corner.</param>
        /// <param name="leftBottom">Specifies the radius of the left bottom corner.</param>
        /// <param name="rightBottom">Specifies the radius of the right bottom corner.</param>
        public Corners(int leftTop, int rightTop, int leftBottom, int rightBottom)
        {
            _leftTop = leftTop;
            _rightTop = rightTop;
            _leftBottom = leftBottom;
            _rightBottom = rightBottom;
        }

        /// <summary>
        /// Initialize a new instance of the Corners structure.
        /// </summary>
        /// <param name="radius">Specifies the radius for each corner.</param>
        public Corners(int radius) : this(radius, radius, radius, radius)
        {
        }

        /// <summary>
        /// Gets a Corners structure with all radii set to 0.
        /// </summary>
        public static Corners Empty
        {
            get { return _empty; }
        }

        /// <summary>
        /// Gets or sets the radius of the left top corner.
        /// </summary>
        [DefaultValue(0)]
        public int LeftTop
        {
            get { return _leftTop; }
            set { _leftTop = value; }
        }

        /// <summary>
        /// Gets or sets the radius of the right top corner.
        /// </summary>
        [DefaultValue(0)]
        public int RightTop
        {
            get { return _rightTop; }
            set { _rightTop = value; }
        }

        /// <summary>
        /// Gets or sets the radius of the left bottom corner.
        /// </summary>
        [DefaultValue(0)]
        public int LeftBottom
        {
            get { return _leftBottom; }
            set { _leftBottom = value; }
        }

        /// <summary>
        /// Gets or sets the radius of the right bottom corner.
        /// </summary>
        [DefaultValue(0)]
        public int RightBottom
        {
            get { return _rightBottom; }
            set { _rightBottom = value; }
        }

        /// <summary>
        /// Gets a value that indicates whether all radii are 0.
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            // Negative radii also count as empty, so new Corners(-1) reports IsEmpty.
            get { return _leftTop <= 0 && _rightTop <= 0 && _leftBottom <= 0 && _rightBottom <= 0; }
        }

        /// <summary>
        /// Converts a numeric radius to a Corners structure (same radius for all corners).
        /// </summary>
        /// <param name="radii">The radius for which to create a corner radii structure.</param>
        /// <returns>The corner radii structure.</returns>
        public static implicit operator Corners(int radii)
        {
            // This conversion lets a plain int be used wherever Corners is expected; for example,
            // 4 becomes radius 4 on all corners.
            return new Corners(radii);
        }

        /// <summary>
        /// Returns a mirrored (left&lt;&gt;right) copy of this corner radii structure.
        /// </summary>
        /// <returns>The mirrored corner radii structure.</returns>
        public Corners SwapLeftRight()
        {
            // Swapping left and right mirrors horizontally: (1, 2, 3, 4) becomes (2, 1, 4, 3).
            return new Corners(_rightTop, _leftTop, _rightBottom, _leftBottom);
        }

        /// <summary>
        /// Serves as a hash function for a Corners object.
        /// </summary>
        /// <returns>A hash code for the current Corners object.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2303:Do not hardcode the value returned by GetHashCode() when overriding custom GetHashCode() implementation.")]
        public override int GetHashCode()
        {
            // Each radius is rotated by a different amount (0, 13, 26 and 7 bits) so that equal
            // radii at different corners do not cancel out under XOR. For example, a right-top
            // radius of 1 contributes 8192. The right shift on int is arithmetic, so negative
            // radii spread their sign bits into the result.
            return _leftTop ^ ((_rightTop << 13) | (_rightTop >> 19)) ^ ((_leftBottom << 26) | (_leftBottom >> 6)) ^ ((_rightBottom << 7) | (_rightBottom >> 25));
        }

        /// <summary>
        /// Determines whether the specified <see cref="Corners"/> object is equal to this instance.
        /// </summary>
        /// <param name="obj">Corners object to compare with this instance.</param>
        /// <returns>True if the specified object is equal to this Corners structure.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public override bool Equals(object obj)
        {
            if (obj is Corners)
            {
                Corners corners = (Corners)obj;
                return (corners.LeftTop == _leftTop) && (corners.RightTop == _rightTop) && (corners.LeftBottom == _leftBottom) && (corners.RightBottom == _rightBottom);
            }
            return false;
        }

        /// <summary>
        /// Determines if two corner radii structures are equal.
        /// </summary>
        /// <param name="c1">The first corner radii structure.</param>
        /// <param name="c2">The second corner radii structure.</param>
        /// <returns>True if they are equal.</returns>
        public static bool operator ==(Corners c1, Corners c2)
        {
            return c1.Equals(c2);
        }

        /// <summary>
        /// Determines if two corner radii structures are not equal.
        /// </summary>
        /// <param name="c1">The first corner radii structure.</param>
        /// <param name="c2">The second corner radii structure.</param>
        /// <returns>True if they are not equal.</returns>
        public static bool operator !=(Corners c1, Corners c2)
        {
            return !c1.Equals(c2);
        }

        /// <summary>
        /// Provides a string representation of the corner radii structure.
        /// </summary>
        /// <returns>The string representation of the corner radii structure.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters")]
        public override string ToString()
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            string sep = ci.TextInfo.ListSeparator + " ";
            string[] arr;
            // When all four radii are equal, a single number is written, which ConvertFrom reads
            // back as the same radius for every corner.
            if (_leftTop == _rightTop && _leftTop == _leftBottom && _leftTop == _rightBottom)
            {
                // Invariant culture output looks like "5" or "1, 2, 3, 4".
                arr = new string[] { _leftTop.ToString(ci) };
            }
            else
            {
                arr = new string[] { _leftTop.ToString(ci), _rightTop.ToString(ci), _leftBottom.ToString(ci), _rightBottom.ToString(ci) };
            }
            return string.Join(sep, arr);
        }
    }

    /// <summary>
    /// Converts the Corners object to and from other types.
    /// </summary>
    public class CornersConverter : TypeConverter
    {
        private static string[] _propNames = new string[] { "LeftTop", "RightTop", "LeftBottom", "RightBottom" };

        /// <summary>
        /// Initializes a new instance of the CornersConverter class.
        /// </summary>
        public CornersConverter()
        {
        }

        /// <summary>
        /// Overridden. Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType"></param>
        /// <returns>true if this object supports the specified context; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Overridden. Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType"></param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Overridden. Converts the given object to the type of this converter.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <returns>The converted object.</returns>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        [SuppressMessage("Microsoft.Globalization", "CA1304:Specify CultureInfo", MessageId = "System.Int32.ToString")]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string svalue = value as string;
            if (svalue != null)
                svalue = svalue.Trim();
            // Null or blank text is passed to the base converter, which throws
            // NotSupportedException for it.
            if (svalue == null || svalue.Length == 0)
                return base.ConvertFrom(context, culture, value);

            if (culture == null)
                culture = CultureInfo.InvariantCulture;
            // Only the first character of the list separator is used for splitting. With the
            // invariant culture this is ",", so "3, 5" splits into "3" and " 5".
            string[] strParts = svalue.Split(culture.TextInfo.ListSeparator[0]);
            int[] parts = new int[strParts.Length];
            TypeConverter intTC = TypeDescriptor.GetConverter(typeof(int));
            for (int i = 0; i < parts.Length; i++)
            {
                // Each part goes through the int converter with the same culture, so a non-numeric
                // part throws from that converter.
                parts[i] = (int)intTC.ConvertFromString(context, culture, strParts[i]);
            }

            switch (parts.Length)
            {
                case 1:
                    return new Corners(parts[0]);
                case 2:
                    // Two values mean one radius for the top corners and one for the bottom
                    // corners: "3,5" gives (3, 3, 5, 5).
                    return new Corners(parts[0], parts[0], parts[1], parts[1]);
                case 4:
                    return new Corners(parts[0], parts[1], parts[2], parts[3]);
                default:
                    // Three values, or more than four, are rejected.
                    throw new ArgumentException("Cannot parse string value into Corners.");
            }
        }

        #region TypeConverter comments

        /// <summary>
        /// Overridden. Converts the given object to another type.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The type to convert the value parameter to.</param>
        /// <returns>The converted object.</returns>
        /// <exception cref="ArgumentNullException">The destinationType parameter is null.</exception>
        /// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Int32.ToString"), SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.ArgumentException.#ctor(System.String)"), SuppressMessage("Microsoft.Globalization", "CA1304:Specify CultureInfo", MessageId = "System.Int32.ToString")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("Missing destinationType.");

            // The InstanceDescriptor lets the designer serialize the value as a call to the
            // four-int constructor. This first attempt reads the property values through a
            // reflection helper by name.
            if (destinationType == typeof(InstanceDescriptor))
            {
                Type[] ctorParamTypes = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
                ConstructorInfo ok = typeof(Corners).GetConstructor(ctorParamTypes);
                if (ok != null)
                {
                    object[] ctorValues = ThicknessConverter.GetParametersWithReflection(value, _propNames);
                    // If the helper returns no values, the code falls through to the
                    // Corners-specific branch below.
                    if (ctorValues != null)
                    {
                        return new InstanceDescriptor(ok, ctorValues);
                    }
                }
            }

            if (value is Corners)
            {
                Corners corners = (Corners)value;
                if (destinationType == typeof(string))
                {
                    TypeConverter int32TypeConv = TypeDescriptor.GetConverter(typeof(int));
                    if (culture == null)
                        culture = CultureInfo.InvariantCulture;
                    // The separator is the culture's list separator plus a space, matching the
                    // form ConvertFrom splits on.
                    string sep = culture.TextInfo.ListSeparator + " ";
                    string[] arr;
                    // The single-number form is written only when all four radii are equal, the
                    // same rule ToString uses.
                    if (corners.LeftTop == corners.RightTop && corners.LeftTop == corners.LeftBottom && corners.LeftTop == corners.RightBottom)
                    {
                        arr = new string[] { int32TypeConv.ConvertToString(context, culture, corners.LeftTop) };
                    }
                    else
                    {
                        arr = new string[] { int32TypeConv.ConvertToString(context, culture, corners.LeftTop), 
                            int32TypeConv.ConvertToString(context, culture, corners.RightTop),
                            int32TypeConv.ConvertToString(context, culture, corners.LeftBottom), 
                            int32TypeConv.ConvertToString(context, culture, corners.RightBottom) };
                    }
                    return string.Join(sep, arr);
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Type[] ctorParamTypes = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
                    ConstructorInfo ok = typeof(Corners).GetConstructor(ctorParamTypes);
                    if (ok != null)
                    {
                        // The constructor values follow its parameter order: left-top, right-top,
                        // left-bottom, right-bottom.
                        object[] ctorValues = new object[] { corners.LeftTop, corners.RightTop, corners.LeftBottom, corners.RightBottom };
                        return new InstanceDescriptor(ok, ctorValues);
                    }
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Overridden. Re-creates a Corners given a set of property values for the object.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="propertyValues">A dictionary of new property values. The value parameter of each dictionary entry is the new value. The key parameter is a <see cref="PropertyDescriptor"/> that describes the property.</param>
        /// <returns>A <see cref="Corners"/> structure built from the given <see cref="IDictionary"/>.</returns>
        /// <exception cref="ArgumentNullException">The propertyValues dictionary is null.</exception>
        /// <exception cref="ArgumentException">One or more of the values keyed on the properties in the propertyValues dictionary is missing or is not an integer.</exception>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            if (propertyValues == null)
                throw new ArgumentNullException("Missing propertyValues.");

            object[] values = new object[_propNames.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // The dictionary is looked up by property name, in constructor order.
                values[i] = propertyValues[_propNames[i]];
                // Each value must already be a boxed int. A missing key gives null and is rejected
                // with the same message as a wrong type.
                if (values[i] == null || !(values[i] is int))
                    throw new ArgumentException("Invalid property value.");
            }
            return new Corners((int)values[0], (int)values[1], (int)values[2], (int)values[3]);
        }

        /// <summary>
        /// Overridden. Determines whether changing a value on this object should require a call to <see cref="CreateInstance"/> to create a new value.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>This method always returns <c>true</c>.</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the property grid rebuild the whole struct through
            // CreateInstance whenever a single radius is edited, since a struct copy cannot be
            // changed in place.
            return true;
        }

        /// <summary>
        /// Overridden. Returns a collection of properties for the type of array specified by the value parameter.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="value">An Object that specifies the type of array for which to get properties.</param>
        /// <param name="attributes">An array of type Attribute that is used as a filter.</param>
        /// <returns>A PropertyDescriptorCollection with the properties that are exposed for this data type, or null if there are no properties.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The properties are sorted by _propNames so the grid lists them in constructor order
            // rather than alphabetically.
            return TypeDescriptor.GetProperties(typeof(Corners), attributes).Sort(_propNames);
        }

        /// <summary>
        /// Overridden. Returns whether this object supports properties, using the specified context.
        /// </summary>
        /// <param name="context"><see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>This method always returns <c>true</c>.</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Holds per-state visual values layered over an owning Style. Name, Owner and RightToLeft are
    /// read through from the owner, while the other values are stored locally.
    /// </summary>
    public class DynamicStyle
    {
        private Style _style;

        private TextDecoration _textDecoration;
        private Color _foreColor;
        private IBrushProvider _backBrushProvider;
        private Brush _borderBrush;
        private Brush _borderLeft;
        private Brush _borderTop;
        private Brush _borderRight;
        private Brush _borderBottom;
        private Thickness _border;
        private Image _imgBack;
        /// <summary>
        /// The shared Empty instance is built on Style.DefaultStyle. Its setters are public, so a
        /// change made through Empty is seen by every user of it.
        /// </summary>
        public static readonly DynamicStyle Empty = new DynamicStyle(Style.DefaultStyle);

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DynamicStyle(Style style)
        {
            _style = style;
        }

        ///<summary>
        ///Gets the style name.
        ///</summary>
        public string Name
        {
            // These pass-through properties read the owner on every call, so a null owner makes
            // them throw.
            get { return _style.Name; }
        }

        ///<summary>
        ///Gets the element owner object.
        ///</summary>
        public object Owner
        {
            get { return _style.Owner; }
        }

        ///<summary>
        ///Indicates what direction should be used to draw appereance.
        ///</summary>
        public bool RightToLeft
        {
            get { return _style.RightToLeft;}
        }

        ///<summary>
        ///Gets or sets the dymamic text decoration.
        ///</summary>
        public TextDecoration TextDecoration
        {
            get { return _textDecoration; }
            set { _textDecoration = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic foreground color for the control.
        ///</summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic brush manager for the control backgroud image parts.
        ///</summary>
        public IBrushProvider BackBrushProvider
        {
            get { return _backBrushProvider; }
            set { _backBrushProvider = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic border color for the control.
        ///</summary>
        public Brush BorderBrush
        {
            get { return _borderBrush; }
            set { _borderBrush = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic border color for left edge of the control.
        ///</summary>
        public Brush BorderLeft
        {
            get { return _borderLeft; }
            set { _borderLeft = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic border color for top edge of the control.
        ///</summary>
        public Brush BorderTop
        {
            get { return _borderTop; }
            set { _borderTop = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic border color for right edge of the control.
        ///</summary>
        public Brush BorderRight
        {
            get { return _borderRight; }
            set { _borderRight = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic border color for bottom edge of the control.
        ///</summary>
        public Brush BorderBottom
        {
            get { return _borderBottom; }
            set { _borderBottom = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic border thickness of the control.
        ///</summary>
        public Thickness Border
        {
            get { return _border; }
            set { _border = value; }
        }

        ///<summary>
        ///Gets or sets the dymamic background image.
        ///</summary>
        public Image BackImage
        {
            get { return _imgBack; }
            set { _imgBack = value; }
        }

        internal DynamicStyle Clone(Style newStyle)
        {
            // MemberwiseClone shares the brushes, the brush provider and the image with the
            // source. Only the owner is replaced.
            DynamicStyle result = (DynamicStyle)MemberwiseClone();
            result._style = newStyle;
            return result;
        }
    }
}

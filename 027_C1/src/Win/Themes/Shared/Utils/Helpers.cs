/*
 * Static helpers that compare GDI+ gradient blends, map gradient modes to angles, and turn colors,
 * booleans, blends, color blends and points into invariant-culture strings and back. The To and
 * TryFrom pairs use matching formats: a Blend is written as "position,factor" items and a
 * ColorBlend as "position#color" items, both joined by ';'. A Point is written as "x,y", or as one
 * number when X equals Y. ValuesStore packs strings into one carriage-return-separated buffer and
 * reads them back one at a time through Next and Value.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Drawing;
using C1.Framework;

namespace C1.Win.Themes.Shared.Utils
{
    internal static class Utils
    {
        /// <summary>
        /// The converter is fetched once and shared by ColorToString and ColorFromString.
        /// </summary>
        static Utils()
        {
            s_ColorConverter = TypeDescriptor.GetConverter(typeof(Color));
        }


        static TypeConverter s_ColorConverter;

        public static Color EmptyIfTransparent(Color color)
        {
            return color == Color.Transparent ? Color.Empty : color;
        }

        /// <summary>
        /// A null blend or null array counts as length 0. When both blends have factor and position
        /// counts that differ, the blends are reported equal. When exactly one does, they are
        /// unequal. Otherwise the lengths must match and each position and factor must be equal.
        /// Example: two null blends give all counts 0, so the loop never runs and the result is
        /// true.
        /// </summary>
        public static bool IsBlendEqual(Blend b1, Blend b2)
        {
            int l1 = 0, l3 = 0, l2 = 0, l4 = 0;

            if (b1 != null)
            {
                if (b1.Factors != null)
                    l1 = b1.Factors.Length;
                if (b1.Positions != null)
                    l3 = b1.Positions.Length;
            }
            if (b2 != null)
            {
                if (b2.Factors != null)
                    l2 = b2.Factors.Length;
                if (b2.Positions != null)
                    l4 = b2.Positions.Length;
            }
            if ((l1 != l3) && (l2 != l4))
                return true;
            if ((l1 == l3 && l2 != l4) || (l1 != l3 && l2 == l4))
                return false;

            if (l1 != l2)
                return false;

            // l1 is 0 whenever b1 or its arrays are null, so this indexing only runs once both
            // blends hold arrays of length l1.
            for (int i = 0; i < l1; i++)
                if (b1.Positions[i] != b2.Positions[i] || b1.Factors[i] != b2.Factors[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Same rules as IsBlendEqual, but colors are compared by ToArgb, so a named color equals
        /// an unnamed one with the same ARGB value, which Color's own equality would not treat as
        /// equal.
        /// </summary>
        public static bool IsColorBlendEqual(ColorBlend cb1, ColorBlend cb2)
        {
            int l1 = 0, l3 = 0, l2 = 0, l4 = 0;

            if (cb1 != null)
            {
                if (cb1.Colors != null)
                    l1 = cb1.Colors.Length;
                if (cb1.Positions != null)
                    l3 = cb1.Positions.Length;
            }
            if (cb2 != null)
            {
                if (cb2.Colors != null)
                    l2 = cb2.Colors.Length;
                if (cb2.Positions != null)
                    l4 = cb2.Positions.Length;
            }
            if ((l1 != l3) && (l2 != l4))
                return true;
            if ((l1 == l3 && l2 != l4) || (l1 != l3 && l2 == l4))
                return false;

            if (l1 != l2)
                return false;

            for (int i = 0; i < l1; i++)
                if (cb1.Positions[i] != cb2.Positions[i] || cb1.Colors[i].ToArgb() != cb2.Colors[i].ToArgb())
                    return false;

            return true;
        }

        /// <summary>
        /// DiagonalDown maps to 45 and DiagonalUp to 135; any unlisted mode maps to 0, the same as
        /// Horizontal.
        /// </summary>
        public static float GradientModeToAngle(GradientMode gradientMode)
        {
            switch (gradientMode)
            {
                case GradientMode.Horizontal:
                    return 0;
                case GradientMode.Vertical:
                    return 90;
                case GradientMode.DiagonalUp:
                    return 135;
                case GradientMode.DiagonalDown:
                    return 45;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Uses exact float comparison, so only 90, 135 and 45 map back; 45.5 gives Horizontal.
        /// This makes a round trip hold for the four modes.
        /// </summary>
        public static GradientMode AngleToGradientMode(float angle)
        {
            if (angle == 90)
                return GradientMode.Vertical;
            else if (angle == 135)
                return GradientMode.DiagonalUp;
            else if (angle == 45)
                return GradientMode.DiagonalDown;
            return GradientMode.Horizontal;
        }

        /// <returns>The string representation of the specified color.</returns>
        public static String ColorToString(Color value)
        {
            // The invariant culture keeps the text independent of the current culture, so the
            // strings can be read back anywhere.
            return (String)s_ColorConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(String));
        }

        /// <returns>The color object represented by the given string.</returns>
        public static Color ColorFromString(String s)
        {
            // ConvertFrom throws on text it cannot parse; TryColorFromString turns that into
            // false.
            return (Color)s_ColorConverter.ConvertFrom(null, CultureInfo.InvariantCulture, s);
        }

        /// <summary>
        /// Converts a string to a <see cref="Color"/>.
        /// </summary>
        /// <param name="s">String to parse.</param>
        /// <param name="value">Variable to set parsed color to.</param>
        /// <returns>True if the string was parsed successfully, false otherwise.</returns>
        public static Boolean TryColorFromString(String s, out Color value)
        {
            try
            {
                value = ColorFromString(s);
                return true;
            }
            catch
            {
                value = Color.Empty;
                return false;
            }
        }

        /// <param name="value">A Boolean value.</param>
        /// <returns>The string representation of the Boolean value.</returns>
        public static String BoolToString(Boolean value)
        {
            // Lower case is needed, because TryBoolFromString accepts only the exact strings
            // "true" and "false"; "True" fails there.
            return value ? "true" : "false";
        }

        /// <summary>
        /// Converts a string to a <see cref="Boolean"/>.
        /// </summary>
        /// <param name="s">String to parse.</param>
        /// <param name="value">Variable to set parsed Boolean to.</param>
        /// <returns>True if the string was parsed successfully, false otherwise.</returns>
        public static Boolean TryBoolFromString(String s, out Boolean value)
        {
            switch (s)
            {
                case "true":
                    value = true;
                    return true;
                case "false":
                    value = false;
                    return true;
                default:
                    value = false;
                    return false;
            }
        }

        /// <returns>The string representation of the specified <see cref="Blend"/> structure.</returns>
        public static String BlendToString(Blend blend)
        {
            // A null blend, arrays of unequal length, or an empty blend all give null. Example:
            // positions {0, 1} and factors {0, 0.5} give "0,0;1,0.5".
            if (blend == null)
                return null;
            if (blend.Positions.Length != blend.Factors.Length || blend.Positions.Length == 0)
                return null;

            StringBuilder s = new StringBuilder();

            for (Int32 i = 0; i < blend.Positions.Length; i++)
            {
                s.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
                s.Append(",");
                s.Append(blend.Factors[i].ToString(CultureInfo.InvariantCulture));
                if (i != blend.Positions.Length - 1)
                {
                    s.Append(";");
                }
            }

            return s.ToString();
        }

        /// <summary>
        /// Converts a string to a <see cref="Blend"/>.
        /// </summary>
        /// <param name="s">String to parse.</param>
        /// <param name="value">Variable to set parsed blend to.</param>
        /// <returns>True if the string was parsed successfully, false otherwise.</returns>
        public static Boolean TryBlendFromString(String s, out Blend value)
        {
            value = null;

            // Null or empty text succeeds with a null Blend, mirroring BlendToString's null
            // output.
            if (String.IsNullOrEmpty(s))
                return true;

            String[] items = s.Split(';');
            var positions = new Single[items.Length];
            var factors = new Single[items.Length];

            for (Int32 i = 0; i < items.Length; i++)
            {
                var sepIndex = items[i].IndexOf(',');
                // The comma must have text on both sides; -1 (no comma) and 0 (comma first) are
                // both caught by <= 0.
                if (sepIndex <= 0 || sepIndex == items[i].Length - 1)
                    return false;

                if (!Single.TryParse(items[i].Substring(0, sepIndex), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i]))
                    return false;
                if (!Single.TryParse(items[i].Substring(sepIndex + 1), NumberStyles.Any, CultureInfo.InvariantCulture, out factors[i]))
                    return false;
            }

            // The Blend is created only after every item parses, so value stays null on any
            // failure.
            value = new Blend();
            value.Positions = positions;
            value.Factors = factors;
            return true;
        }

        /// <returns>The string representation of the specified <see cref="ColorBlend"/> structure.</returns>
        public static String ColorBlendToString(ColorBlend blend)
        {
            if (blend == null)
                return null;
            if (blend.Positions.Length != blend.Colors.Length || blend.Positions.Length == 0)
                return null;

            StringBuilder s = new StringBuilder();

            for (Int32 i = 0; i < blend.Positions.Length; i++)
            {
                s.Append(blend.Positions[i].ToString(CultureInfo.InvariantCulture));
                // '#' is used rather than ',' because an unnamed color's invariant string lists
                // its components separated by commas.
                s.Append("#");
                s.Append(ColorToString(blend.Colors[i]));
                if (i != blend.Positions.Length - 1)
                {
                    s.Append(";");
                }
            }

            return s.ToString();
        }

        /// <summary>
        /// Converts a string to a <see cref="ColorBlend"/>.
        /// </summary>
        /// <param name="s">String to parse.</param>
        /// <param name="value">Variable to set parsed blend to.</param>
        /// <returns>True if the string was parsed successfully, false otherwise.</returns>
        public static Boolean TryColorBlendFromString(String s, out ColorBlend value)
        {
            value = null;

            if (String.IsNullOrEmpty(s))
                return true;

            String[] items = s.Split(';');
            var positions = new Single[items.Length];
            var colors = new Color[items.Length];

            for (Int32 i = 0; i < items.Length; i++)
            {
                var sepIndex = items[i].IndexOf('#');
                // The same position-then-color rule as in TryBlendFromString, with '#' as the
                // separator.
                if (sepIndex <= 0 || sepIndex == items[i].Length - 1)
                    return false;

                if (!Single.TryParse(items[i].Substring(0, sepIndex), NumberStyles.Any, CultureInfo.InvariantCulture, out positions[i]))
                    return false;
                if (!TryColorFromString(items[i].Substring(sepIndex + 1), out colors[i]))
                    return false;
            }

            value = new ColorBlend();
            value.Positions = positions;
            value.Colors = colors;
            return true;
        }

        /// <returns>The string representation of the specified <see cref="Point"/> structure.</returns>
        public static String PointToString(Point value)
        {
            // Equal coordinates collapse to one number, so (3,3) gives "3" while (3,4) gives
            // "3,4"; TryPointFromString accepts both forms.
            if (value.X == value.Y)
                return value.X.ToString(CultureInfo.InvariantCulture);
            return String.Format("{0},{1}", value.X.ToString(CultureInfo.InvariantCulture), value.Y.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Converts a string to a <see cref="Point"/>.
        /// </summary>
        /// <param name="s">String to parse. Should be a Point; if Point is a single number, it is converted with X = Y = Number.</param>
        /// <param name="value">Variable to set parsed point to.</param>
        /// <returns>True if the string was parsed successfully, false otherwise.</returns>
        public static Boolean TryPointFromString(String s, out Point value)
        {
            value = Point.Empty;

            if (String.IsNullOrEmpty(s))
                return false;

            // One part sets both X and Y; more than two parts fail, and value stays Point.Empty on
            // any failure.
            String[] parts = s.Split(',');
            if (parts.Length == 1)
            {
                if (!int.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out int ip))
                    return false;
                value.X = value.Y = ip;
                return true;
            }
            else if (parts.Length != 2)
                return false;

            if (!int.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out int x))
                return false;
            if (!int.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out int y))
                return false;
            value.X = x;
            value.Y = y;
            return true;
        }
    }

    /// <summary>
    /// Values must not contain '\r', because Next splits on every '\r'.
    /// </summary>
    internal class ValuesStore
    {
        StringBuilder _sb;
        String _value;
        /// <summary>
        /// Starts at -1 so the first Next steps onto index 0; after each value it rests on the
        /// separator that follows.
        /// </summary>
        Int32 _pos = -1;

        public ValuesStore()
        {
            _sb = new StringBuilder();
        }

        /// <summary>
        /// Pass in the text from GetData to read stored values back.
        /// </summary>
        public ValuesStore(String data)
        {
            _sb = new StringBuilder(data);
        }

        public String GetData()
        {
            return _sb.ToString();
        }

        public void Add(String s)
        {
            // A separator is written only when the buffer already holds text, so if the first
            // value added is null or empty, it merges with the next one.
            if (_sb.Length > 0)
                _sb.Append('\r');

            if (s != null)
                _sb.Append(s);
        }

        /// <summary>
        /// Trace for "a\rb": the first call reads "a" and stops at index 1, the second reads "b"
        /// and stops at 3, and the third sees 3 &gt;= 3 and returns false. An empty buffer yields
        /// one empty value before returning false.
        /// </summary>
        public Boolean Next()
        {
            if (_pos >= _sb.Length)
            {
                _value = null;
                return false;
            }
            _pos++;
            int start = _pos;
            while (_pos < _sb.Length && _sb[_pos] != '\r')
                _pos++;

            // Two adjacent separators, or a trailing one, yield an empty string rather than ending
            // the read.
            if (start == _pos)
            {
                _value = String.Empty;
                return true;
            }

            _value = _sb.ToString(start, _pos - start);
            return true;
        }

        public String Value
        {
            get
            {
                // Null before the first Next and after Next has returned false.
                return _value;
            }
        }
    }
}

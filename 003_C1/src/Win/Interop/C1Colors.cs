/*
 * Builds, parses and converts System.Drawing colors as packed integers, AARRGGBB hex text, OLE
 * byte order and names. A static constructor fills a case-insensitive name table once, before
 * first use. Everything else is stateless bit packing on the ARGB channels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace C1.Win.Interop
{
    public static class C1Colors
    {
        public static readonly Color Transparent = Color.Transparent;
        public static readonly Color Black = System.Drawing.Color.Black;
        public static readonly Color Magenta = System.Drawing.Color.Magenta;
        public static readonly Color Blue = System.Drawing.Color.Blue;
        public static readonly Color White = System.Drawing.Color.White;
        public static readonly Color Red = System.Drawing.Color.Red;
        public static readonly Color Orange = System.Drawing.Color.Orange;
        public static readonly Color Green = System.Drawing.Color.Green;

        static Dictionary<string, Color> s_Colors;

        /// <summary>
        /// Takes every readable public static property of type Color, so known colors such as Red
        /// or Transparent become keys; OrdinalIgnoreCase lets "red" match too.
        /// </summary>
        static C1Colors()
        {
            var propInfos = typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static);
            s_Colors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
            foreach (var i in propInfos)
            {
                if (i.CanRead && i.PropertyType == typeof(Color))
                    s_Colors.Add(i.Name, (Color)i.GetValue(null, null));
            }
        }

        public static bool IsVisible(Color value)
        {
            return !value.IsEmpty && value.A > 0;
        }

        /// <summary>
        /// Writes eight uppercase hex digits in alpha, red, green, blue order; semi-transparent red
        /// (128, 255, 0, 0) gives "80FF0000". TryColorFromString reads the same layout back.
        /// </summary>
        public static string ColorToString(Color v)
        {
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}"
              , v.A, v.R, v.G, v.B);
        }
        public static bool TryColorFromString(string v, out Color c)
        {
            c = Transparent;
            // Anything other than exactly eight characters fails with c left as Transparent, which
            // every failure path also leaves.
            if (string.IsNullOrEmpty(v) || v.Length != 8)
                return false;
            byte a;
            if (!byte.TryParse(v.Substring(0, 2),
                NumberStyles.HexNumber, CultureInfo.InvariantCulture, out a))
                return false;
            byte r;
            if (!byte.TryParse(v.Substring(2, 2),
                NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r))
                return false;
            byte g;
            if (!byte.TryParse(v.Substring(4, 2),
                NumberStyles.HexNumber, CultureInfo.InvariantCulture, out g))
                return false;
            byte b;
            if (!byte.TryParse(v.Substring(6, 2),
                NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
                return false;
            c = Color.FromArgb(a, r, g, b);
            return true;
        }

        /// <summary>
        /// Empty equals only Empty; otherwise only the ARGB value counts, so a named Red equals
        /// FromArgb(255, 255, 0, 0).
        /// </summary>
        public static bool AreColorsEqual(Color v1, Color v2)
        {
            if (v1.IsEmpty && v2.IsEmpty)
                return true;
            if (v1.IsEmpty || v2.IsEmpty)
                return false;
            return v1.ToArgb() == v2.ToArgb();
        }

        public static bool IsOpaque(Color value)
        {
            return value.A == 255;
        }

        public static bool IsTransparent(Color value)
        {
            return value.A == 0;
        }

        /// <summary>
        /// Ignores the top byte and forces full opacity: 0x123456 gives R 0x12, G 0x34, B 0x56 and
        /// alpha 255.
        /// </summary>
        public static Color FromRgb(int v)
        {
            return Color.FromArgb(255,
                (int)(byte)(((v) >> 16) & 0xff),
                (int)(byte)(((v) >> 8) & 0xff),
                (int)(byte)(v & 0xff));
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return Color.FromArgb(255, r, g, b);
        }

        public static Color FromArgb(int v)
        {
            return Color.FromArgb(
                (byte)((v >> 24) & 0xff),
                (byte)((v >> 16) & 0xff),
                (byte)((v >> 8) & 0xff),
                (byte)(v & 0xff));
        }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return Color.FromArgb(a, r, g, b);
        }

        public static bool TryGetColorByName(string name, out Color v)
        {
            return s_Colors.TryGetValue(name, out v);
        }

        public static string ColorToHTML(Color v)
        {
            // Compares against Color.Empty itself, so only the empty color yields "none"; a real
            // color with zero alpha is still translated. ColorTranslator.ToHtml emits a name or
            // #RRGGBB, without alpha.
            if (v != Color.Empty)
                return ColorTranslator.ToHtml(v);
            return "none";
        }

        public static void FromArgb(int v, out byte a, out byte r, out byte g, out byte b)
        {
            a = (byte)((v >> 24) & 0xff);
            r = (byte)((v >> 16) & 0xff);
            g = (byte)((v >> 8) & 0xff);
            b = (byte)(v & 0xff);
        }

        /// <summary>
        /// Packs the channels the same way as Color.ToArgb. An alpha of 128 or more sets the sign
        /// bit, so opaque colors give negative ints; opaque black is -16777216.
        /// </summary>
        public static int ToArgb(Color c)
        {
            return (((int)c.A) << 24) | (((int)c.R) << 16) | (((int)c.G) << 8) | ((int)c.B);
        }

        public static int ToArgb(byte a, byte r, byte g, byte b)
        {
            return (((int)a) << 24) | (((int)r) << 16) | (((int)g) << 8) | ((int)b);
        }

        /// <summary>
        /// OLE colors keep red in the low byte (0x00BBGGRR), the reverse of ARGB; 0x0000FF gives
        /// pure red, and the top byte is ignored.
        /// </summary>
        public static Color FromOle(int v)
        {
            return FromRgb((byte)((v) & 0xff),
                (byte)((v >> 8) & 0xff),
                (byte)((v >> 16) & 0xff));
        }

        /// <summary>
        /// Uses the same byte order as FromOle, but the top byte becomes alpha instead of being
        /// forced to 255.
        /// </summary>
        public static Color FromOleAlpha(int v)
        {
            return FromArgb((byte)((v >> 24) & 0xff),
                (byte)((v) & 0xff),
                (byte)((v >> 8) & 0xff),
                (byte)((v >> 16) & 0xff));
        }

        /// <summary>
        /// Drops alpha and inverts FromOle: opaque red returns 0x0000FF.
        /// </summary>
        public static int ToOle(Color v)
        {
            return (((int)v.B) << 16) | (((int)v.G) << 8) | ((int)v.R);
        }

        public static int ToOle(byte r, byte g, byte b)
        {
            return (((int)b) << 16) | (((int)g) << 8) | ((int)r);
        }
    }
}

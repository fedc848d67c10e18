/*
 * Static helpers for the PDF layer: they reduce XHTML rich text to plain text, encode PDF names
 * and hex strings, decode PDF text strings and date strings, turn loosely typed PDF values into
 * typed ones, convert device colors, do small geometry jobs, and read or write big-endian bytes.
 * Most members stand alone, with two chains: GetPlainText wraps its input with
 * CheckRichTextString, parses it, and walks the tree with ExtractText. The name and hex encoders
 * share the HexDigitsUpper table, which GetByteString builds when the class is initialized.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Text.Encodings;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Pdf.Util
{
    /// <summary>
    /// Holds no per-call state; the only mutable shared member is the EmptyStream field at the end.
    /// </summary>
    static class PdfUtil
    {
        #region Rich text

        /// <summary>
        /// Prepended by CheckRichTextString to bare fragments so they parse as one XHTML body
        /// element with the XFA data namespace declared.
        /// </summary>
        private const string c_RichStringPrefix = "<?xml version=\"1.0\"?>"
            + "<body xmlns=\"http://www.w3.org/1999/xhtml\" xmlns:xfa=\"http://www.xfa.org/schema/xfa-data/1.0/\">";

        private const string c_RichStringSuffix = "</body>";

        /// <summary>
        /// Walks the nodes depth-first and appends text nodes in document order; for example,
        /// &lt;p&gt;a&lt;/p&gt;&lt;p&gt;b&lt;/p&gt; yields "a\r\nb", because the separator is added
        /// only once sb already holds text.
        /// </summary>
        private static void ExtractText(XmlNodeList xnl, StringBuilder sb)
        {
            for (int i = 0; i < xnl.Count; i++)
            {
                XmlNode xn = xnl[i];

                if (xn.NodeType == XmlNodeType.Element)
                { 
                    // A style or script element ends with continue, so the recursive visit at the
                    // bottom is never reached and none of its text is collected.
                    if ((xn.Name == "style") || (xn.Name == "script"))
                    {
                        // Skip the contents
                        for (; (i < xnl.Count) && (xnl[i].NodeType != XmlNodeType.Element); i++)
                            ;

                        continue;
                    }

                    // Append separator text between <p> elements
                    if ((xn.Name == "p") && (sb.Length > 0))
                        sb.Append("\r\n");
                }
                else if (xn.NodeType == XmlNodeType.Text)
                {
                    // Text nodes are appended whole and need no further descent, so the child
                    // visit is skipped.
                    sb.Append(xn.InnerText);
                    continue;
                }

                // Visit children
                if (xn.ChildNodes.Count > 0)
                    ExtractText(xn.ChildNodes, sb);
            }
        }

        #endregion

        #region Naming

        /// <summary>
        /// Shared lookup table: a value from 0 to 15 indexes its uppercase hex digit as an ASCII
        /// byte.
        /// </summary>
        public static readonly byte[] HexDigitsUpper = GetByteString("0123456789ABCDEF");

        /// <summary>
        /// Only ASCII letters, digits, '_', '-' and '.' count as valid; every other character,
        /// including space and '#', must be escaped.
        /// </summary>
        public static bool IsValidPdfNameChar(char c)
        {
            return (c >= '0' && c <= '9') ||
                   (c >= 'a' && c <= 'z') ||
                   (c >= 'A' && c <= 'Z') ||
                   c == '_' || c == '-' || c == '.';
        }

        /// <summary>
        /// Writes one byte for a valid character or three bytes for "#XY", and advances i to match;
        /// the caller must leave room for three bytes at i. Only the low eight bits of c are
        /// encoded, so a space (0x20) becomes "#20".
        /// </summary>
        public static void EncodeNameChar(char c, byte[] buf, ref int i)
        {
            if (IsValidPdfNameChar(c))
            {
                buf[i++] = (byte)c;
            }
            else
            {
                buf[i++] = (byte)'#';
                buf[i++] = HexDigitsUpper[(c >> 4) & 0x0F];
                buf[i++] = HexDigitsUpper[c & 0x0F];
            }
        }

        /// <summary>
        /// Appends the same one- or three-character form as the byte[] overload, so the two
        /// encodings agree.
        /// </summary>
        public static void EncodeNameChar(char c, StringBuilder buf)
        {
            if (IsValidPdfNameChar(c))
            {
                buf.Append(c);
            }
            else
            {
                buf.Append('#');
                buf.Append((char)HexDigitsUpper[(c >> 4) & 0x0F]);
                buf.Append((char)HexDigitsUpper[c & 0x0F]);
            }
        }

        // Encodes the string as a PDF name, but the '#' symbol that prefixes
        // each hex pair is replaced with '%', because '#' seems to confuse
        // even Acrobat.
        public static string EncodePdfNameAsXmlValue(string s)
        {
            // Null and empty input are returned unchanged rather than turned into an empty string.
            if (string.IsNullOrEmpty(s))
                return s;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                EncodeNameChar(s[i], sb);

            // Every '#' in the result was added by EncodeNameChar, because a literal '#' is itself
            // escaped, so "a b" becomes "a%20b" and "a#b" becomes "a%23b".
            sb.Replace('#', '%');
            return sb.ToString();
        }

        /// <summary>
        /// Reverse lookup through the font's cmap: each Unicode value the table lists is mapped
        /// forward, and the first one whose glyph equals the requested glyph is returned. The cost
        /// is linear in the cmap size on every call.
        /// </summary>
        public static bool TryGetUnicodeByGlyph(GrapeCity.Documents.Text.Font font, ushort glyph, out int unicode)
        {
            GrapeCity.Documents.Text.FontTables tables = font.CreateFontTables(new GrapeCity.Documents.Text.TableTag[] { GrapeCity.Documents.Text.TableTag.cmap });

            // Without a cmap table there is nothing to search, so the method reports failure with
            // unicode set to 0.
            if (tables.Cmap == null)
            {
                unicode = 0;
                return false;
            }

            foreach (int uni in tables.GetUnicodeChars())
            {
                int g = tables.MapChar(uni);
                if (g == glyph)
                {
                    unicode = uni;
                    return true;
                }
            }

            unicode = 0;
            return false;
        }

        #endregion

        #region Common

        /// <summary>
        /// Returns null both when parsing throws and when the markup holds no text, so callers
        /// cannot tell malformed input from empty content.
        /// </summary>
        public static string GetPlainText(string richText)
        {
            try
            {
                // PreserveWhitespace keeps whitespace-only text nodes, so spaces between inline
                // elements reach the output.
                XmlDocument doc = new XmlDocument { PreserveWhitespace = true };

                doc.LoadXml(PdfUtil.CheckRichTextString(richText));

                StringBuilder sb = new StringBuilder();
                ExtractText(doc.ChildNodes, sb);

                return sb.Length > 0 
                    ? sb.ToString() 
                    : null;
            }
            catch
            {
                return null;
            }
        }

        // Cannot use simple Environment.TickCount, because it wraps around after about 49 days,
        // while DateTime.Now provides u64 time.
        public static int GetTimeBasedSeed()
        {
            // The cast keeps only the low 32 bits of the tick count, and TickCount is added on
            // top; overflow wraps silently because the code is unchecked.
            long os = DateTime.Now.Ticks;
            int res = (int)os + Environment.TickCount;
            return res;
        }

        /// <summary>
        /// Compares all six components with FC.EQ instead of ==, and returns true only if every
        /// pair passes.
        /// </summary>
        public static bool AreMatricesEqual(Matrix3x2 m1, Matrix3x2 m2)
        {
            return FC.EQ(m1.M11, m2.M11) && FC.EQ(m1.M12, m2.M12) &&
                FC.EQ(m1.M21, m2.M21) && FC.EQ(m1.M22, m2.M22) &&
                FC.EQ(m1.M31, m2.M31) && FC.EQ(m1.M32, m2.M32);
        }

        public static GcBitmap CreateBitmap()
        {
            return new GcBitmap();
        }

        public static GcBitmap CreateBitmap(int pixelWidth, int pixelHeight, bool opaque)
        {
            // Bitmaps made by these factories are all given a resolution of 96 DPI on both axes.
            return new GcBitmap(pixelWidth, pixelHeight, opaque, 96, 96);
        }

        public static GrayscaleBitmap CreateGrayscaleBitmap(byte[] pixelData, int width, int height)
        {
            return new GrayscaleBitmap(pixelData, width, height, false, false, 96, 96);
        }

        public static BilevelBitmap CreateBilevelBitmap(byte[] pixelData, int width, int height)
        {
            return new BilevelBitmap(pixelData, width, height, false, false, false, 96, 96);
        }

        /// <summary>
        /// The test is a plain substring search for "&lt;body". Any input already holding a body
        /// tag is returned unchanged, and everything else is wrapped in the XHTML prefix and
        /// suffix.
        /// </summary>
        public static string CheckRichTextString(string value)
        {
            // Check if creating an HTML content string
            if (!value.Contains("<body"))
                return c_RichStringPrefix + value + c_RichStringSuffix;

            return value;
        }

        /// <summary>
        /// Renders the color through a content stream writer into a memory buffer and returns the
        /// emitted bytes as ASCII text; strokeColor is passed on to the color's Write call.
        /// </summary>
        public static string EncodeColor(System.Drawing.Color color, bool strokeColor)
        {
            DeviceRGB.Color col = new DeviceRGB.Color(color);
            using (var wr = new MemoryStream())
            {
                PdfContentStreamWriter cw = new PdfContentStreamWriter(null, wr, null, false);
                col.Write(cw, null, strokeColor);
                return System.Text.Encoding.ASCII.GetString(wr.ToArray());
            }
        }

        public static void MeasureQuadrilateral(
            Quadrilateral q,
            out System.Drawing.PointF center,
            out System.Drawing.SizeF size,
            out float rotationAngle,
            out Matrix3x2 rotationMatrix)
        {
            // The center comes from the rectangle ToRect returns, while the size and angle come
            // from the edges of the quadrilateral itself.
            System.Drawing.RectangleF rect = q.ToRect();

            center = new System.Drawing.PointF(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
            // The angle is that of edge A→D, in radians; width is the length of A→D and height the
            // length of A→B. For example, A(0,0), D(4,0), B(0,3) gives angle 0 and size 4×3.
            rotationAngle = (float)Math.Atan2(q.D.Y - q.A.Y, q.D.X - q.A.X);

            float a = q.D.X - q.A.X;
            float b = q.D.Y - q.A.Y;
            float c = q.B.X - q.A.X;
            float d = q.B.Y - q.A.Y;

            size = new System.Drawing.SizeF((float)Math.Sqrt(a * a + b * b), (float)Math.Sqrt(c * c + d * d));

            // Rotation is applied first and then translation to the center, so the matrix maps
            // coordinates centered on the origin onto the rotated quadrilateral.
            rotationMatrix = Matrix3x2.Multiply(
                Matrix3x2.CreateRotation(rotationAngle),
                Matrix3x2.CreateTranslation(center.X, center.Y));
        }

        /// <summary>
        /// A null or empty pattern is returned as the same instance; otherwise a new array is
        /// built. For example, [6,3] with lineWidth 3 gives [2,1], and a lineWidth of 0 gives
        /// infinite or NaN entries.
        /// </summary>
        public static float[] FromPdfDashPattern(this float[] pdfDashPattern, float lineWidth)
        {
            // PDF and GDI+ differ in the way they specify dash patternts.
            // This method makes a copy of pdfDashPattern, assuming it's a valid
            // pattern, and normalizes it over the line width.
            if (pdfDashPattern == null || pdfDashPattern.Length == 0)
                return pdfDashPattern;

            float[] dashPattern = new float[pdfDashPattern.Length];
            for (int i = 0; i < dashPattern.Length; i++)
                dashPattern[i] = pdfDashPattern[i] / lineWidth;

            return dashPattern;
        }
        /// <summary>
        /// Turns a polyline into cubic Bezier data: the start point, then three points per segment
        /// (two control points and the end point). n input points give 1 + 3*(n-1) points, and
        /// fewer than two give null.
        /// </summary>
        public static IList<System.Drawing.PointF> BuildCurve(IList<System.Drawing.PointF> points, float tension)
        {
            if (points.Count < 2)
                return null;

            const float c_TensionMax = 0.5f;
            const float c_BezierCoef = 0.175f; // approximation coefficient for Bezier curve
            // Scales tension so that 0.5 gives a factor of 0.175; for example, tension 0.25 gives
            // 0.0875.
            float kTension = (float)(tension / c_TensionMax * c_BezierCoef);

            List<System.Drawing.PointF> foreCP = new List<System.Drawing.PointF>();

            // Add 1st point
            foreCP.Add(points[0]);

            for (int i = 0; i < points.Count - 1; i++)
            {
                // At the ends the neighbor indexes are clamped, so the first segment uses curr as
                // prev and the last one uses next1 as next2, which shortens the tangents there.
                System.Drawing.PointF prev = points[Math.Max(i - 1, 0)];
                System.Drawing.PointF curr = points[i];
                System.Drawing.PointF next1 = points[i + 1];
                System.Drawing.PointF next2 = points[Math.Min(i + 2, points.Count - 1)];

                System.Drawing.PointF bestForeCP = next1;

                float dx = next1.X - prev.X;
                float dy = next1.Y - prev.Y;
                // The first control point moves from curr along the chord prev→next1, and the
                // second moves back from next1 along the chord curr→next2, so adjacent segments
                // share a tangent direction at each joint.
                System.Drawing.PointF nextFore = new System.Drawing.PointF(
                        curr.X + kTension * dx,
                        curr.Y + kTension * dy);

                dx = next2.X - curr.X;
                dy = next2.Y - curr.Y;
                System.Drawing.PointF currAft = new System.Drawing.PointF(
                        next1.X - kTension * dx,
                        next1.Y - kTension * dy);

                foreCP.Add(nextFore);
                foreCP.Add(currAft);
                foreCP.Add(bestForeCP);
            }

            // The result is an array, so callers get a fixed-size list.
            return foreCP.ToArray();
        }

        /// <summary>
        /// x and y are offsets from center: they are rotated about the origin and then shifted by
        /// center. For example, center (10,10), angle π/2 and point (1,0) give about (10,11).
        /// </summary>
        public static System.Drawing.PointF RotatePoint(System.Drawing.PointF center, float angleRadians, float x, float y)
        {
            // Construct a rotation matrix
            Matrix3x2 rotationMatrix = Matrix3x2.CreateRotation(angleRadians);

            // Transform and return point
            System.Drawing.PointF transformedPoint = GrapeCity.Documents.Drawing.Extensions.Transform(rotationMatrix, x, y);
            transformedPoint.X += center.X;
            transformedPoint.Y += center.Y;
            return transformedPoint;
        }

        /// <summary>
        /// Starts as a zero-size rectangle at the first point and grows it for each other point;
        /// points must hold at least one element.
        /// </summary>
        public static System.Drawing.RectangleF GetEnclosingRectangle(System.Drawing.PointF[] points)
        {
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(points[0].X, points[0].Y, 0, 0);
            for (int i = 1; i < points.Length; i++)
            {
                System.Drawing.PointF pt = points[i];
                CheckPointInsideRect(ref rect, pt.X, pt.Y);
            }

            return rect;
        }

        /// <summary>
        /// Grows rect just enough to include the point and never shrinks it. For example,
        /// (0,0,10,10) with the point (-5,15) becomes (-5,0,15,15).
        /// </summary>
        public static void CheckPointInsideRect(ref System.Drawing.RectangleF rect, float x, float y)
        {
            if (x < rect.Left)
            {
                // The width is widened before X moves, so the right edge stays where it was.
                rect.Width += rect.Left - x;
                rect.X = x;
            }

            if (x > rect.Right)
            {
                rect.Width += x - rect.Right;
            }

            if (y < rect.Top)
            {
                rect.Height += rect.Top - y;
                rect.Y = y;
            }

            if (y > rect.Bottom)
            {
                rect.Height += y - rect.Bottom;
            }
        }

        public static void CheckPointInsideRect(ref System.Drawing.RectangleF rect, System.Drawing.PointF pt)
        {
            CheckPointInsideRect(ref rect, pt.X, pt.Y);
        }

        public static System.Drawing.Color GetColor(float opacity, System.Drawing.Color color)
        {
            // The alpha is truncated, not rounded, so opacity 0.5 gives 127; opacity outside 0 to
            // 1 gives an alpha that FromArgb rejects with an exception.
            return System.Drawing.Color.FromArgb((int)(opacity * 255), color);
        }

        public static string ToLetterNumber(int value)
        {
            // expects integer input to be a 1-based index

            if (value <= 0)
                return string.Empty;

            // input is 1-based index, but we need 0-based for math (1 - 26 ==> 0 - 25)
            value--;

            // value/26+1 sets how many times one letter repeats: 1 gives "A", 26 gives "Z", 27
            // gives "AA" and 28 gives "BB".
            return new string((char)('A' + (value % 26)), (value / 26) + 1);
        }

        public static string BytesToString(IList<byte> bytes)
        {
            if (bytes == null || bytes.Count <= 0)
                return string.Empty;

            // A FE FF prefix on an even-length byte list marks big-endian UTF-16: the prefix is
            // skipped and each following pair becomes one char. An odd-length list with the same
            // prefix takes the single-byte path instead.
            if (bytes.Count % 2 == 0 && bytes.Count >= 2)
            {
                if (bytes[0] == 254 && bytes[1] == 255) // Unicode bom
                {
                    StringBuilder uniBuf = new StringBuilder(bytes.Count / 2 - 1);
                    for (int i = 2; i < bytes.Count; i += 2)
                    {
                        char c = (char)(bytes[i] << 8 | bytes[i + 1]);
                        uniBuf.Append(c);
                    }

                    return uniBuf.ToString();
                }
            }

            StringBuilder buf = new StringBuilder(bytes.Count);
            for (int i = 0; i < bytes.Count; ++i)
            {
                // In the single-byte path each byte is mapped through DocEncoding; a byte with no
                // mapping, or an empty one, falls back to the char with the same code.
                string cc = DocEncoding.Instance.CodeToUnicode[bytes[i]];
                if (cc == null || cc.Length == 0)
                    buf.Append((char)bytes[i]);
                else
                    buf.Append(cc);
            }

            return buf.ToString();
        }

        public static bool IsStringContainsUnicodeChars(string s)
        {
            if (s == null)
                return false;

            for (int i = 0; i < s.Length; i++)
            {
                // Any char above '~' (0x7E) counts, so DEL and all non-ASCII text return true,
                // while ASCII control characters do not.
                if (s[i] > '~')
                    return true;
            }

            return false;
        }

        public static System.Drawing.Color GetDeviceGrayColor(float gray)
        {
            // Math.Round rounds halves to even, so gray 0.5 gives 127.5, which rounds to 128.
            int v = (int)Math.Round(gray * 255);
            return System.Drawing.Color.FromArgb(v, v, v);
        }

        public static System.Drawing.Color GetDeviceCMYKColor(float c, float m, float y, float k)
        {
            // Each channel is (1 - ink) * (1 - k) * 255; for example, c=0, m=1, y=1, k=0 gives
            // pure red (255,0,0), and k=1 gives black whatever the inks are.
            return System.Drawing.Color.FromArgb(
                (int)Math.Round(255 * (1 - c) * (1 - k)),
                (int)Math.Round(255 * (1 - m) * (1 - k)),
                (int)Math.Round(255 * (1 - y) * (1 - k)));
        }

        public static System.Drawing.Color GetDeviceRGBColor(float r, float g, float b)
        {
            return System.Drawing.Color.FromArgb(
                (int)Math.Round(255 * r),
                (int)Math.Round(255 * g),
                (int)Math.Round(255 * b));
        }

        public static bool IsHex(int c)
        {
            return (c >= '0' && c <= '9')
                || (c >= 'a' && c <= 'f')
                || (c >= 'A' && c <= 'F');
        }

        public static string GetHexString(IList<byte> data)
        {
            StringBuilder str = new StringBuilder(data.Count * 2);
            for (int i = 0; i < data.Count; i++)
            {
                // The high nibble is written first and uppercase digits are used, so byte 0x3C
                // becomes "3C"; an empty list gives an empty string.
                str.Append((char)HexDigitsUpper[data[i] >> 4]);
                str.Append((char)HexDigitsUpper[data[i] & 0xf]);
            }

            return str.ToString();
        }

        /// <summary>
        /// Assumes both arguments already passed IsHex; any other character yields a meaningless
        /// value rather than an error. For example, 'a' and 'F' give 10 and 15, which make 0xAF.
        /// </summary>
        public static byte GetHex(int hex1, int hex2)
        {
            int h1 = hex1 <= '9'
                ? (hex1 - '0')
                : hex1 <= 'F' ? (hex1 - 'A' + 10) : (hex1 - 'a' + 10);

            int h2 = hex2 <= '9'
                ? (hex2 - '0')
                : hex2 <= 'F' ? (hex2 - 'A' + 10) : (hex2 - 'a' + 10);

            return (byte)((h1 << 4) | h2);
        }
        #endregion

        #region PDF

        /// <summary>
        /// Byte forms of the keywords, ready for direct comparison with raw file bytes.
        /// </summary>
        public static readonly byte[] cs_EOF = GetByteString("%%EOF");
        public static readonly byte[] cs_startxref = GetByteString("startxref");
        public static readonly byte[] cs_startref = GetByteString("startref");

        /// <summary>
        /// Accepts YYYYMMDD, then HHmmSS, then either Z or a sign with HH'mm' offset, optionally
        /// after a "D:" prefix; any other length returns false. Only values below 1 are rejected,
        /// so upper bounds such as month 13 are left to the DateTime constructor.
        /// </summary>
        public static bool TryPdfStringToDateTime(PdfString ps, out DateTime value)
        {
            value = new DateTime();

            string s = ps.AsString();
            if (s.StartsWith("D:"))
                s = s.Substring(2);

            // The length alone selects the form: 8 means date only, 14 adds time, 15 adds a
            // one-character zone, and 21 adds a signed offset ending in one more character that is
            // never examined.
            if (s.Length != 8 && s.Length != 14 && s.Length != 15 && s.Length != 21)
                return false;

            if (!int.TryParse(s.Substring(0, 4), out int year) ||
                !int.TryParse(s.Substring(4, 2), out int month) ||
                !int.TryParse(s.Substring(6, 2), out int day))
                return false;

            if (year < 1 || month < 1 || day < 1)
                return false;

            if (s.Length == 8)
            {
                value = new DateTime(year, month, day);
                return true;
            }

            if (!int.TryParse(s.Substring(8, 2), out int hour) ||
                !int.TryParse(s.Substring(10, 2), out int minute) ||
                !int.TryParse(s.Substring(12, 2), out int second))
                return false;

            if (s.Length == 14)
            {
                // With no zone given, the result has DateTimeKind.Unspecified.
                value = new DateTime(year, month, day, hour, minute, second);
            }
            else if (s.Length == 15)
            {
                if (s[14] == 'z' || s[14] == 'Z')
                    value = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
                else
                    return false;
            }
            else
            {
                if (!int.TryParse(s.Substring(15, 2), out int ohour) ||
                    !int.TryParse(s.Substring(18, 2), out int ominute))
                    return false;

                // The value starts out marked as UTC and is then moved by the offset; for example,
                // a time of 103000 with +05'30' becomes 05:00:00 UTC.
                value = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);

                if (s[14] == '+')
                {
                    // The local time is ahead of UTC by the offset, so the offset is taken off to
                    // reach UTC; the hour offset is read from positions 15-16 and the minutes from
                    // 18-19, so position 17 holds the separator and is not checked.
                    value = value.Subtract(new TimeSpan(ohour, ominute, 0));
                }
                else if (s[14] == '-')
                {
                    // Negative offsets mean local time is behind UTC, so the offset is added
                    // instead.
                    value = value.Add(new TimeSpan(ohour, ominute, 0));
                }
                else if (s[14] != 'Z' && s[14] != 'z')
                {
                    return false;
                }
            }

            return true;
        }

        #region Smart values

        /// <summary>
        /// Integers pass through unchanged. Floats are rounded with halves going to even, so 2.5
        /// gives 2 and 3.5 gives 4. Any other type, including null, fails with 0.
        /// </summary>
        public static bool TryAsInt(this object v, out int value)
        {
            if (v is int)
            {
                value = (int)v;
                return true;
            }

            if (v is float)
            {
                value = (int)Math.Round((float)v);
                return true;
            }

            value = 0;
            return false;
        }

        public static bool TryAsBool(this object v, out bool value)
        {
            if (v is bool)
            {
                value = (bool)v;
                return true;
            }

            value = false;
            return false;
        }

        /// <summary>
        /// The nullable overloads treat null and PdfNull as a present-but-empty value, so they
        /// succeed with null; only a value of the wrong type fails.
        /// </summary>
        public static bool TryAsBool(this object v, out bool? value)
        {
            if (v == null || v == PdfNull.Instance)
            {
                value = null;
                return true;
            }

            if (TryAsBool(v, out bool b))
            {
                value = b;
                return true;
            }

            value = null;
            return false;
        }

        public static bool TryAsFloat(this object v, out float value)
        {
            if (v is int)
            {
                // An int is widened to float, so integer operands are accepted wherever a number
                // is expected.
                value = (int)v;
                return true;
            }

            if (v is float)
            {
                value = (float)v;
                return true;
            }

            value = 0;
            return false;
        }

        public static bool TryAsFloat(this object v, out float? value)
        {
            if (v == null || v == PdfNull.Instance)
            {
                value = null;
                return true;
            }

            if (TryAsFloat(v, out float fv))
            {
                value = fv;
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Names are held as plain .NET strings, so a string value counts as a name here.
        /// </summary>
        public static bool TryAsName(this object v, out string value)
        {
            if (v == null || v == PdfNull.Instance)
            {
                value = null;
                return true;
            }

            value = v as string;
            return value != null;
        }

        public static bool TryAsString(this object v, out PdfString value)
        {
            // PdfNull succeeds with a new empty PdfString, while a plain null reference fails
            // because the as-cast gives null.
            if (v == PdfNull.Instance)
            {
                value = new PdfString();
                return true;
            }

            value = v as PdfString;
            return value != null;
        }

        public static bool TryAsArray(this object v, out IPdfArrayHolder value)
        {
            if (v == null || v == PdfNull.Instance)
            {
                value = null;
                return true;
            }

            value = v as IPdfArrayHolder;
            return value != null;
        }

        public static bool TryAsDict(this object v, out IPdfDictHolder value)
        {
            if (v == null || v == PdfNull.Instance)
            {
                value = null;
                return true;
            }

            value = v as IPdfDictHolder;
            return value != null;
        }

        #endregion

        #region Formatting

        /// <summary>
        /// Appends the object ID only when the object has a non-empty OldObjID; other values give
        /// just the type name.
        /// </summary>
        public static string GetObjectDescription(object value)
        {
            if (value == null)
                return "Null";

            if (value is IPdfIndirectSerializableObject so)
                if (!so.OldObjID.IsEmpty())
                    return string.Format("{0} (PDF ID: {1})", value.GetType().Name, so.OldObjID);

            return value.GetType().Name;
        }

        public static string FormatValue(object value)
        {
            if (value == null || value is PdfNull)
                return "Null";

            // Stream objects are matched before PdfObject, so an object that fits both gets the
            // stream text and its content is not formatted.
            if (value is PdfStreamObject soh)
                return string.Format("PDF stream object [{0}].", soh.ObjID);

            if (value is PdfObject oh)
                return string.Format("PDF object [{0}]. {1}", oh.ObjID, formatValue(oh.GetValue()));

            return formatValue(value);

            string formatValue(object v)
            {
                if (v is bool b)
                    return string.Format("{0} (bool)", b.ToString(CultureInfo.InvariantCulture));

                if (v is int i)
                    return string.Format("{0} (int)", i.ToString(CultureInfo.InvariantCulture));

                // Floats use PdfDocument.FloatFormat with the invariant culture, so the decimal
                // separator does not depend on the machine locale.
                if (v is float f)
                    return string.Format("{0} (number)", f.ToString(PdfDocument.FloatFormat, CultureInfo.InvariantCulture));

                if (v is PdfString ps)
                    return string.Format("\"{0}\" (string)", ps.AsString());

                if (v is string s)
                    return string.Format("/{0} (name)", s);

                if (v is PdfArray array)
                    return string.Format("Array of {0} element(s)", array.Count);

                if (v is PdfDict dict)
                    return string.Format("Dictionary {0} element(s)", dict.Count);

                if (v is PdfRef r)
                    return string.Format("[{0} R] (reference)", r.RefID);

                return string.Format("{0} (unknown)", value);
            }
        }

        #endregion

        #region Byte conversion

        /// <summary>
        /// Each char is truncated to its low byte, so the result matches the string only for
        /// characters up to 0xFF.
        /// </summary>
        public static byte[] GetByteString(string s)
        {
            byte[] bytes = new byte[s.Length];
            for (int k = 0; k < s.Length; ++k)
                bytes[k] = (byte)s[k];

            return bytes;
        }

        /// <summary>
        /// Reads byteCount bytes most significant first; for example, bytes 01 02 with byteCount 2
        /// give 258.
        /// </summary>
        public static long ReadBE(Stream stream, int byteCount)
        {
            long res = 0;
            for (int i = 0; i < byteCount; ++i)
            {
                res <<= 8;
                res |= (byte)stream.ReadByte();
            }

            return res;
        }

        public static void WriteBE(Stream stream, long value, int byteCount)
        {
            // Writes the low byteCount bytes of value, most significant first; 258 with byteCount
            // 2 writes 01 02.
            for (--byteCount; byteCount >= 0; --byteCount)
            {
                byte b8 = (byte)((value >> (8 * byteCount)) & 0xFF);
                stream.WriteByte(b8);
            }
        }

        /// <summary>
        /// The result is a uint, so for more than four bytes only the last four survive the shifts.
        /// </summary>
        public static uint ReadBE(byte[] bytes)
        {
            uint res = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                res <<= 8;
                res |= bytes[i];
            }

            return res;
        }

        public static uint ReadBE(List<byte> bytes)
        {
            uint res = 0;
            for (int i = 0; i < bytes.Count; ++i)
            {
                res <<= 8;
                res |= bytes[i];
            }

            return res;
        }

        public static ushort ReadUShort(IList<byte> bytes, int index)
        {
            // Big-endian: the byte at index is the high half, so index+1 must exist.
            return (ushort)(bytes[index] << 8 | bytes[index + 1]);
        }

        /// <summary>
        /// Decodes big-endian UTF-16 pairs; an odd trailing byte becomes its own final char. For
        /// example, 00 41 42 gives "AB".
        /// </summary>
        public static char[] ReadUTF16(IList<byte> bytes)
        {
            char[] c;

            if (bytes.Count % 2 == 0)
            {
                c = new char[bytes.Count / 2];
            }
            else
            {
                c = new char[bytes.Count / 2 + 1];
                c[c.Length - 1] = (char)bytes[bytes.Count - 1];
            }

            int len = bytes.Count / 2;
            for (int i = 0; i < len; ++i)
                c[i] = (char)ReadUShort(bytes, i << 1);

            return c;
        }

        /// <summary>
        /// Reverses each whole block of blockSize bytes in place inside [offset, offset+length); a
        /// trailing partial block is left untouched. For example, 01 02 03 04 with blockSize 2
        /// becomes 02 01 04 03.
        /// </summary>
        public static void RevertByteOrder(byte[] array, int offset, int length, int blockSize)
        {
            unsafe
            {
                // Pinned pointer access does no bounds checks, so offset + length must lie within
                // the array.
                fixed (byte* pArray = array)
                {
                    int val1 = blockSize - 1;
                    int val2 = length - blockSize;
                    byte* pCurrentByte = pArray + offset;
                    for (int i = 0; i <= val2; i += blockSize)
                    {
                        // The two pointers move toward each other and swap until they meet, so the
                        // middle byte of an odd-sized block stays in place.
                        for (byte* pLeftByte = pCurrentByte, pRightByte = pCurrentByte + val1; pLeftByte < pRightByte; pLeftByte++, pRightByte--)
                        {
                            byte value = *pLeftByte;
                            *pLeftByte = *pRightByte;
                            *pRightByte = value;
                        }

                        pCurrentByte += blockSize;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// A single zero-length stream that is not writable, shared by every caller, including its
        /// position.
        /// </summary>
        public static MemoryStream EmptyStream = new MemoryStream(new byte[0], 0, 0, false);

        #endregion
    }

}

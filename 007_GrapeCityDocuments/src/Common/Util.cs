/*
 * Collects stateless helpers used across the library: text search, array pattern search, geometry,
 * stream copying, boxed-number conversion and UTF-16/UTF-32 conversion. Most methods stand alone.
 * GetNearText relies on FindNearPos to widen a match into the surrounding words. FindTextInstances
 * relies on IsWholeWord for whole-word filtering. Utf16ToUtf32 relies on GetUtf32CodePointCount to
 * validate its input and size its output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Text;

namespace GrapeCity.Documents.Common
{
    internal static class Util
    {
#region Strings
        /// <summary>
        /// Moves from pos in the delta direction (-1 or +1), first over characters that are not
        /// letters or digits and then over letters and digits, so it ends at the edge of the
        /// neighbouring word. It stops as soon as pos reaches 0 or the last index, and after 20
        /// steps in total across both loops.
        /// </summary>
        private static int FindNearPos(string s, int pos, int delta)
        {
            int seek = 0;
            while ((pos > 0) && (pos < s.Length - 1) && ((!char.IsLetterOrDigit(s, pos + delta) && (seek < 20))))
            {
                pos += delta;
                seek++;
            }
            if ((pos > 0) && (pos < s.Length - 1) && (seek < 20))
              while ((pos > 0) && (pos < s.Length - 1) && ((char.IsLetterOrDigit(s, pos + delta) && (seek < 20))))
              {
                pos += delta;
                seek++;
              }
            return pos;
        }

        public static PointF RotatePoint(float x, float y, float cos, float sin)
        {
            // Rotates (x, y) about the origin by the angle whose cosine and sine are given.
            return new PointF(x * cos - y * sin, y * cos + x * sin);
        }
        public static PointF RotatePoint(float x, float y, float cos, float sin, float cx, float cy)
        {
            // Rotates (x, y) about the origin, then shifts the result by (cx, cy).
            return new PointF(cx + x * cos - y * sin, cy + y * cos + x * sin);
        }

        public static string ArrayToString(Single[] array)
        {
            if (array == null || array.Length == 0)
                return string.Empty;

            // Each element uses the current culture's float format, and elements are joined with
            // ", ".
            StringBuilder sb = new StringBuilder(array[0].ToString());
            for (int n = 1; n < array.Length; n++)
            {
                sb.Append(", ");
                sb.Append(array[n].ToString());
            }
            return sb.ToString();
        }

        public static RectangleF GetNormalizedRect(PointF p1, PointF p2)
        {
            float left, top, right, bottom;
            if (p1.X < p2.X)
            {
                left = p1.X;
                right = p2.X;
            }
            else
            {
                left = p2.X;
                right = p1.X;
            }
            if (p1.Y < p2.Y)
            {
                top = p1.Y;
                bottom = p2.Y;
            }
            else
            {
                top = p2.Y;
                bottom = p1.Y;
            }
            // Orders the coordinates so width and height are never negative, whichever corners are
            // passed.
            return new RectangleF(left, top, right - left, bottom - top);
        }

        static readonly int[] s_DecimalValue = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        static readonly string[] s_RomanNumeral = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        /// <summary>
        /// Greedy conversion that repeatedly takes the largest table value that still fits. For
        /// example, 1994 gives M, CM, XC, IV = "MCMXCIV". Zero or a negative input gives an empty
        /// string.
        /// </summary>
        public static string ToRoman(int value)
        {
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < s_DecimalValue.Length)
            {
                while (s_DecimalValue[i] <= value)
                {
                    result.Append(s_RomanNumeral[i]);
                    value -= s_DecimalValue[i];
                }
                i++;
            }
            return result.ToString();
        }

        public static bool AreStringsEqual(string s1, string s2, StringComparison stringComparison = StringComparison.CurrentCulture)
        {
            // A null string and an empty string count as equal to each other.
            if (string.IsNullOrEmpty(s1) && string.IsNullOrEmpty(s2))
                return true;
            return (string.Compare(s1, s2, stringComparison) == 0);
        }

        public static bool AreBytesEqual(IList<byte> l1, int offs1, IList<byte> l2, int offs2, int size)
        {
            // Compares at most size items from each offset, and the counts available, each capped
            // at size, must match. With 3 bytes left in l1, 5 in l2 and size 4, the result is
            // false (3 vs 4).
            var minLen = Math.Min(l1.Count - offs1, size);
            if (Math.Min(l2.Count - offs2, size) != minLen)
                return false;
            for (int i = 0; i < minLen; i++)
            {
                if (l1[offs1] != l2[offs2])
                    return false;
                offs1++;
                offs2++;
            }
            return true;
        }

        /// <summary>
        /// Returns -1 if not (!!!) found
        /// </summary>
        public static int IndexOfArray<T>(T[] array, T[] pattern, int startIndex)
        {
            // Searches naively, comparing elements with object.Equals. An empty pattern matches at
            // startIndex whenever startIndex is no greater than array.Length.
            int len = pattern.Length;
            int limit = array.Length - len;
            if (startIndex > limit)
                return -1;
            for (int i = startIndex; i <= limit; i++)
            {
                int k = 0;
                for (; k < len; ++k)
                    if (!object.Equals(pattern[k], array[i + k])) break;
                if (k >= len)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 if not found
        /// </summary>
        public static int LastIndexOfArray<T>(T[] array, T[] pattern, int startIndex)
        {
            int len = pattern.Length;
            // startIndex is the index where the last element of a candidate match may sit, and the
            // result is where that match begins. For array {1,2,3,2,3}, pattern {2,3} and
            // startIndex 4, it returns 3.
            if (startIndex < len - 1)
                return -1;
            for (int i = startIndex; i >= len - 1; i--)
            {
                int k = len - 1;
                for (; k >= 0; --k)
                    if (!object.Equals(pattern[k], array[i - ((len - 1) - k)])) break;
                if (k < 0)
                    return i - (len - 1);
            }
            return -1;
        }
        public static bool IsLatinOrDigitOnly(string s)
        {
            // Null or empty input returns false; otherwise only the ASCII letters A-Z, a-z and the
            // digits 0-9 pass.
            if (string.IsNullOrEmpty(s))
                return false;
            foreach (char c in s)
            {
                if (c >= 'a' && c <= 'z')
                    continue;
                if (c >= 'A' && c <= 'Z')
                    continue;
                if (c >= '0' && c <= '9')
                    continue;
                return false;
            }
            return true;
        }
        public static bool IsAscii(string s)
        {
            // Null or empty input returns false, and any char above 127 fails.
            if (string.IsNullOrEmpty(s))
                return false;
            foreach (var c in s)
            {
                if (c > 127)
                    return false;
            }
            return true;
        }
        public static string ReplaceNonAscii(string s, char newChar)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            // Replaces each UTF-16 char above 127 on its own, so a surrogate pair becomes two
            // newChar values.
            var res = new char[s.Length];
            for (int i = 0; i < res.Length; i++)
            {
                if (s[i] > 127)
                    res[i] = newChar;
                else
                    res[i] = s[i];
            }
            return new string(res);
        }
#endregion Strings
#region Collections
        public static bool AreListsEqual<T>(System.Collections.Generic.IEnumerable<T> v1, System.Collections.Generic.IEnumerable<T> v2)
        {
            // Two nulls are equal; otherwise items are compared in order with the default equality
            // comparer.
            if (v1 == null)
                return v2 == null;
            if (v2 == null)
                return false;
            return v1.SequenceEqual<T>(v2);
        }
#endregion Collections
#region other

        public static bool SamePaperSizes(System.Drawing.SizeF size1, System.Drawing.SizeF size2)
        {
            // Sizes match when each dimension truncates into the same 10-unit bucket. For example,
            // 612 and 619 both give 61, while 609 and 612 give 60 and 61.
            return ((int)(size1.Width / 10f) == (int)(size2.Width / 10f)) &&
                ((int)(size1.Height / 10f) == (int)(size2.Height / 10f));
        }

        public static Assembly GetTypeAssembly(Type type)
        {
            return Assembly.GetExecutingAssembly();
        }

        public static Stream GetResourceStreamEndsWith(Assembly assembly, string resNameEnd)
        {
            // Returns a stream for the first resource whose name ends with resNameEnd, ignoring
            // case, or null when none does.
            var names = assembly.GetManifestResourceNames();
            foreach (var name in names)
                if (name.EndsWith(resNameEnd, StringComparison.OrdinalIgnoreCase))
                    return assembly.GetManifestResourceStream(name);
            return null;
        }
        public static long CopyStream(Stream src, Stream dst, long count)
        {
            var buf = new byte[1024 * 16];
            int read;
            long copied = 0;
            // Each read asks for no more than what remains of count. Once count is reached the
            // request becomes 0 bytes, which ends the loop, and a shorter source stops earlier.
            // The return value is the number of bytes actually copied.
            while ((read = src.Read(buf, 0, (int)Math.Min(buf.Length, count - copied))) != 0)
            {
                dst.Write(buf, 0, read);
                copied += read;
            }
            return copied;
        }
        public static long CopyStream(Stream src, Stream dst, bool useSingleWriteOperation = false)
        {
            if(useSingleWriteOperation)
            {
                // Buffers the whole source in memory so dst receives a single Write call; an empty
                // source causes no Write at all.
                using(var ms = new MemoryStream())
                {
                    CopyStream(src, ms, false);
                    ms.Flush();
                    if (ms.Length > 0)
                    {
                        var data = ms.ToArray();
                        dst.Write(data, 0, data.Length);
                    }
                    return ms.Length;
                }
            }

            var buf = new byte[1024 * 16];
            int read;
            long copied = 0;
            while ((read = src.Read(buf, 0, buf.Length)) != 0)
            {
                dst.Write(buf, 0, read);
                copied += read;
            }
            return copied;
        }

        public static void Swap<T>(ref T v1, ref T v2)
        {
            T a = v1;
            v1 = v2;
            v2 = a;
        }

        internal static string ValueToString(object value)
        {
            if (value == null)
                return "NULL";
            return string.Format("{0}({1})", value, value.GetType().FullName);
        }
        public static bool IsEmpty(object v)
        {
            if (v == null)
                return true;
            // Only null and arrays whose first dimension has length zero count as empty; any other
            // object does not.
            Array arr = v as Array;
            if (arr == null)
                return false;
            return arr.GetLength(0) <= 0;
        }

        public static bool TryObjectAsDouble(object obj, CultureInfo cultureInfo, out double value)
        {
            value = 0;
            if (obj == null)
                return false;
            // Boxed numeric types convert directly; anything else is parsed from its ToString text
            // using the given culture.
            if (IsNumber(obj))
            {
                value = AsNumber(obj);
                return true;
            }
            return double.TryParse(obj.ToString(), NumberStyles.Any, cultureInfo, out value);
        }
        public static bool IsNumber(object obj)
        {
            return obj is byte || obj is sbyte || obj is int || obj is short || obj is int || obj is long || obj is uint || obj is ushort || obj is uint || obj is ulong || obj is decimal || obj is float || obj is double;
        }
        public static double AsNumber(object obj)
        {
            if (obj is byte)
                return (byte)obj;
            if (obj is sbyte)
                return (sbyte)obj;
            if (obj is int)
                return (int)obj;
            if (obj is short)
                return (short)obj;
            if (obj is int)
                return (int)obj;
            if (obj is long)
                return (long)obj;
            if (obj is uint)
                return (uint)obj;
            if (obj is ushort)
                return (ushort)obj;
            if (obj is uint)
                return (uint)obj;
            if (obj is ulong)
                return (ulong)obj;
            if (obj is decimal)
                return (double)(decimal)obj;
            if (obj is float)
                return (float)obj;
            if (obj is double)
                return (double)obj;
            // Any object that is not a handled numeric type, including null, ends here.
            throw new InvalidCastException();
        }
        public static bool TryAsNumber(object obj, out double v)
        {
            // Returns false with v = 0, instead of throwing, when obj is not a handled numeric
            // type.
            if (obj is byte)
                v = (byte)obj;
            else if (obj is int)
                v = (int)obj;
            else if (obj is short)
                v = (short)obj;
            else if (obj is int)
                v = (int)obj;
            else if (obj is long)
                v = (long)obj;
            else if (obj is uint)
                v = (uint)obj;
            else if (obj is ushort)
                v = (ushort)obj;
            else if (obj is uint)
                v = (uint)obj;
            else if (obj is ulong)
                v = (ulong)obj;
            else if (obj is decimal)
                v = (double)(decimal)obj;
            else if (obj is float)
                v = (float)obj;
            else if (obj is double)
                v = (double)obj;
            else
            {
                v = 0;
                return false;
            }
            return true;
        }
        public static void GetMinMax(int v1, int v2, out int min, out int max)
        {
            if (v1 < v2)
            {
                min = v1;
                max = v2;
            }
            else
            {
                min = v2;
                max = v1;
            }
        }
        /// <summary>
        /// Returns the number of code points, counting a high-low surrogate pair as one, or -1 when
        /// a surrogate is unpaired. For example, "A" followed by the pair D83D DE00 gives 2.
        /// </summary>
        public static int GetUtf32CodePointCount(string utf16)
        {
            if (string.IsNullOrEmpty(utf16))
                return 0;
            int len = utf16.Length;
            int count = 0;
            for (int i = 0; i < len; ++i)
            {
                var ch = utf16[i];
                if (ch < 0xd800)
                {
                    ++count;
                }
                else if (ch <= 0xdbff)
                {
                    ++i;
                    if ((i < len) && (utf16[i] >= 0xdc00 && utf16[i] <= 0xdfff))
                        ++count;
                    else
                        return -1;
                }
                else if (ch > 0xdfff)
                {
                    ++count;
                }
                else
                    return -1;
            }
            return count;
        }
        public static int[] Utf16ToUtf32(this string utf16)
        {
            int count = GetUtf32CodePointCount(utf16);
            if (count <= 0)
                return null;
            int len = utf16.Length;
            // Invalid or empty input has already returned null, so every high surrogate here is
            // known to be followed by a low one.
            var res = new int[count];
            int j = 0;
            for (int i = 0; i < len; ++i)
            {
                var ch = utf16[i];
                if (ch < 0xd800 || ch > 0xdbff)
                {
                    res[j] = ch;
                }
                else
                {
                    // Combines a surrogate pair into one code point. For D83D DE00 this gives
                    // (0x3D << 10) + 0x200 + 0x10000 = 0x1F600.
                    res[j] = (ch << 10) + utf16[++i] - (0xd800 << 10) - 0xdc00 + 0x10000;
                }
                ++j;
            }
            return res;
        }
        public static string Utf32ToUtf16(System.Collections.Generic.IList<int> utf32)
        {
            if (utf32 == null || utf32.Count <= 0)
                return null;
            return Utf32ToUtf16(utf32, 0, utf32.Count);
        }
        public static string Utf32ToUtf16(System.Collections.Generic.IList<int> utf32, int from, int length)
        {
            if (utf32 == null || utf32.Count <= 0)
                return null;
            var sb = new StringBuilder();
            // The range is clipped to the end of the list, and char.ConvertFromUtf32 throws for
            // values that are not valid code points.
            for (int i = from, to = Math.Min(utf32.Count, from + length); i < to; ++i)
            {
                sb.Append(char.ConvertFromUtf32(utf32[i]));
            }
            return sb.ToString();
        }

        public static bool IsWholeWord(string word, string text, int idx)
        {
            // A match is a whole word when the characters just before and just after it, where
            // present, are not letters or digits.
            if (idx > 0)
            {
                if (char.IsLetterOrDigit(text, idx - 1))
                    return false;
            }
            if (idx + word.Length < text.Length)
            {
                if (char.IsLetterOrDigit(text, idx + word.Length))
                    return false;
            }
            return true;
        }
        public static IList<int> FindTextInstances(string what, string where, int fromIdx, int length, int maxCount, bool forward, bool matchCase, bool word)
        {
            var res = new List<int>();
            // A case-insensitive search lowercases both strings before searching.
            if (!matchCase)
            {
                what = what.ToLower();
                where = where.ToLower();
            }

            // int.MaxValue lifts the length limit, so the search runs to the end of the text in
            // the chosen direction.
            if (length == int.MaxValue)
                length = where.Length;

            if (forward)
            {
                var limit = Math.Min(where.Length, fromIdx + length);
                int from = fromIdx;
                // Each found occurrence counts toward maxCount even when the whole-word test
                // rejects it. The next search resumes after the end of the previous match, so
                // matches do not overlap.
                for (int i = 0; i < maxCount; ++i)
                {
                    int idx = where.IndexOf(what, from, limit - from);
                    if (idx < 0)
                        break;
                    if (!word || IsWholeWord(what, where, idx))
                    {
                        res.Add(idx);
                    }
                    from = idx + what.Length;
                }
            }
            else
            {
                // A backward search covers indexes from fromIdx down to limit + 1, and each
                // LastIndexOf looks for a match lying wholly between that bound and i.
                var limit = Math.Max(-1, fromIdx - length);
                for (int i = fromIdx, j = 0; j < maxCount && i >= 0; ++j)
                {
                    int idx = where.LastIndexOf(what, i, i - limit);
                    if (idx < 0)
                        break;
                    if (!word || IsWholeWord(what, where, idx))
                    {
                        res.Add(idx);
                    }
                    // The next backward search must end before this match starts, so results do
                    // not overlap and come in descending order.
                    i = idx - 1;
                }
            }
            return res;
        }
        public static void GetNearText(string text, int position, int length, out string nearText, out int positionInNearText)
        {
            // The snippet reaches from position back into the previous word and from the end of
            // the match forward into the next word. positionInNearText is where the match starts
            // inside the snippet.
            int first = FindNearPos(text, position, -1);
            int last = FindNearPos(text, position + length, 1);
            positionInNearText = position - first;
            // When last is at or past the end of the text, the character at last is left out so
            // Substring stays in range.
            nearText = text.Substring(first, last >= text.Length ? last - first : last - first + 1);
        }

        public static string FormatValue(object value)
        {
            if (value != null)
            {
                // Formats as the type name followed by the value, for example "System.Int32(5)";
                // ValueToString uses the opposite order.
                return value.GetType().FullName + "(" + value.ToString() + ")";
            }
            else
                return "NULL";
        }
#endregion other
    }
}

using System;
using System.Drawing;
using C1.Util;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>
        /// Shapes text with DejaVu Sans and prints each glyph (index, code point, bidi level, advance,
        /// placement), then the font that can show Arabic in place of DejaVu Serif.
        /// </summary>
        [Part("fontsubset")]
        private static int FontSubSetExample(string[] args)
        {
            var font = new Font("DejaVu Sans", 12);
            var fss = FontSubSet.GetFontSubSet(font);
            foreach (var text in args.Length > 0 ? args : new[] { "office AV", "\u0628\u0628\u0628", "ab \u05D0\u05D1 (12)", "e\u0301" })
            {
                fss.Shaping(text, false, false, new FontSubSet.TextFormat { Font = font });
                Console.WriteLine(text);
                for (var gi = fss.CodePointCount == 0 ? null : fss.ClusterMap[0]; gi != null; gi = gi.NextGlyph)
                    Console.WriteLine("  glyph {0,5} char {1,2} level {2} advance {3,5} x {4,5} y {5,5}",
                        gi.GlyphIndex, gi.CodePointIndex, gi.BidiLevel, gi.GlyphAdvance, gi.XPlacement, gi.YPlacement);
            }
            var serif = FontSubSet.GetFontSubSet("DejaVu Serif", false, false);
            var alternative = serif.GetAlternativeFont("\u0628", new[] { serif, fss });
            Console.WriteLine("DejaVu Serif has \u0628: {0}; alternative: {1}", !serif.GetMetrics('\u0628', false).IsEmpty,
                alternative == null ? "none" : alternative.FontFamilyName);
            return 0;
        }
    }
}

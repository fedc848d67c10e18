/*
 * Reads a default appearance string by running it as a content stream and then inspecting the
 * graphics state it leaves behind. Parse turns that state into a font size, a native font and a
 * fill color with alpha. The font is looked up by name in the given resource dictionaries or,
 * failing that, among the document's fonts, and GetNativeFont then picks the first one that can be
 * realized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Text;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Util
{
    class DefaultAppearanceStringParser : ContentStreamProcessor
    {
        private class FontInfo : IComparable<FontInfo>
        {
            public float Koef;
            public GrapeCity.Documents.Text.Font Font;
            public int CompareTo(FontInfo other)
            {
                // Orders by Koef ascending; only the sign of the difference is used, so
                // differences smaller than one still compare correctly.
                return Math.Sign(Koef - other.Koef);
            }
        }

        public DefaultAppearanceStringParser(IContentStreamEnumerator enumerator) : base(enumerator, Matrix3x2.Identity, null)
        {

        }

        /// <summary>
        /// Two passes: first any font that CreateNativeFont can realize, in list order; only if
        /// none can, a Type1 font whose BaseFont is a key of StandardFonts.Fonts.
        /// </summary>
        private static GrapeCity.Documents.Text.Font GetNativeFont(PdfDocument doc, IList<GrapeCity.Documents.Pdf.Text.Font> fonts)
        {
            foreach(var f in fonts)
            {
                var nf = f.CreateNativeFont();
                if (nf != null)
                    return nf;
            }
            foreach (var f in fonts)
            {
                if(f is GrapeCity.Documents.Pdf.Text.FontType1)
                if(StandardFonts.Fonts.TryGetValue(f.BaseFont,out var fi))
                    return fi.Font;
            }
            return null;
        }

        public static void Parse(PdfDocument doc, string defaultAppearanceString, HashSet<ResourceDictionary> resourceDictionaries, bool parseFont, out GrapeCity.Documents.Text.Font font, out float? fontSize, out Color? foreColor)
        {
            font = null;
            fontSize = null;
            foreColor = null;
            // With nothing to parse, all three outputs stay null.
            if (String.IsNullOrEmpty(defaultAppearanceString))
                return;
            using (var ms = new MemoryStream(Encoding.ASCII.GetBytes(defaultAppearanceString)))
            {
                var p = new DefaultAppearanceStringParser(new ContentStreamReader(doc, ms, false, null));
                try
                {
                    // Parse errors are swallowed, and whatever the state holds at that point is
                    // still reported.
                    p.Do();
                }
                catch { }

                // A FontSize of -1 means no size was set, which leaves fontSize null.
                if (p.CurrentGraphicsState.FontSize != -1)
                    fontSize = p.CurrentGraphicsState.FontSize;

                if (!String.IsNullOrEmpty(p.CurrentGraphicsState.FontName))
                {
                    if (parseFont)
                    {
                        var resName = p.CurrentGraphicsState.FontName;
                        List<GrapeCity.Documents.Pdf.Text.Font> fonts = new List<Text.Font>();
                        foreach (var r in resourceDictionaries)
                        {
                            // The first dictionary holding the name wins; HashSet enumeration
                            // order is not defined, so with duplicate names the choice is
                            // arbitrary.
                            if (r.Fonts.TryGetResourceByName(resName,out var rf))
                            {
                                fonts.Add(rf);
                                break;
                            }
                        }
                        // Fallback: document fonts whose BaseFont equals the resource name.
                        if(fonts.Count <= 0)
                            fonts.AddRange(doc.GetFonts().Where(i => i.BaseFont == resName));
                        if (fonts.Count > 0)
                        {
                            font = GetNativeFont(doc, fonts);
                        }
                    }
                }

                if (p.CurrentGraphicsState.NonstrokeColor != null)
                {
                    // Alpha is scaled to 0..255 with Math.Round's default to-even rule, e.g. 0.5
                    // gives 127.5, which rounds to 128.
                    if (p.CurrentGraphicsState.NonstrokeColor.TryDecodeColor((byte)Math.Round((p.CurrentGraphicsState.NonstrokeAlpha * 255)), out var color))
                        foreColor = color;
                }
            }
        }
    }
}

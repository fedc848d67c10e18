/*
 * Reads the entries that single-byte PDF fonts share and draws their text with a substitute native
 * font when nothing else is used. Read fills a 256-slot width table indexed by byte code, and
 * ReadChar splits strings into one-byte codes. FallbackFontRenderer decodes each code through
 * TryGetUnicode, picks the substitute's glyph for that text, and takes advances from the PDF
 * Widths when they exist.
 */
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.Encodings;
using GrapeCity.Documents.Text;
using System;
using System.Linq;

namespace GrapeCity.Documents.Pdf.Text
{
    /// <summary>
    /// Simple font which has a 1 byte code to character mapping.
    /// </summary>
    internal abstract class FontSimple : Font
    {
        /// <summary>
        /// Glyph shapes come from a substitute font looked up by Unicode, while advances come from
        /// the PDF Widths when present, so layout follows the document even though the glyphs
        /// differ.
        /// </summary>
        private protected class FallbackFontRenderer : Font.Renderer
        {
            public GrapeCity.Documents.Text.Font NativeFont;
            FontTables _fontTables;

            public FallbackFontRenderer(FontSimple pdfFont, GrapeCity.Documents.Text.Font nativeFont)
                : base(pdfFont)
            {
                this.NativeFont = nativeFont;

                this._fontTables = nativeFont.CreateFontTables(TableTag.hmtx, TableTag.vmtx, TableTag.cmap);
            }

            protected override CharInfo CreateCharInfo(uint pdfCode)
            {
                var fs = (FontSimple)PdfFont;
                CharInfo info = new CharInfo();
                info.PdfCode = pdfCode;

                // Codes with no ToUnicode or Encoding mapping still get a string from
                // PdfCodeToString, so Text is set for every code.
                if(!fs.TryGetUnicode((byte)pdfCode, out info.Text))
                {
                    info.Text = PdfCodeToString((byte)pdfCode);
                }
                info.IsSpace = !string.IsNullOrEmpty(info.Text) && info.Text.Length == 1 && info.Text[0] == ' ';

                // The glyph is found through the substitute's cmap from the decoded character;
                // text that decodes to zero or several code points gets glyph 0.
                var codes = Common.Util.Utf16ToUtf32(info.Text);
                if(codes != null && codes.Length == 1)
                    info.GlyphIndex = _fontTables.MapChar(codes[0]);
                else
                    info.GlyphIndex = 0;
                
                info.FontGlyphWidth = (float)_fontTables.GetGlyphWidth(info.GlyphIndex)/(float)NativeFont.UnitsPerEm;
                info.FontGlyphHeight = (float)_fontTables.GetGlyphHeight(info.GlyphIndex)/(float)NativeFont.UnitsPerEm;
                // Font metrics are in ems (1024 units in a 2048-unit font gives 0.5), and PDF
                // widths are in thousandths (500 gives 0.5); the byte cast keeps the index inside
                // the 256-entry table.
                if (fs.Widths != null)
                    info.Width = fs.Widths[(int)(byte)pdfCode]/1000f;
                else
                    info.Width = info.FontGlyphWidth;

                return info;
            }

            public override void GetMapFontMetrics(out float ascent, out float descent, out float avgWidth)
            {
                ascent = NativeFont.AscentPdf / 1000f;
                descent = NativeFont.DescentPdf / 1000f;
                avgWidth = (float)NativeFont.AvgCharWidth / (float)NativeFont.UnitsPerEm;
            }


            public override void Draw(ContentStreamRenderer csr, PdfString str)
            {
                float fs = csr.CurrentGraphicsState.FontSize;
                // Spacing is divided by the font size so it can be added to em-based widths, and
                // the sum is multiplied back by the size when the text matrix moves.
                float tcs = csr.CurrentGraphicsState.TextCharacterSpacing / fs;
                float tws = csr.CurrentGraphicsState.TextWordSpacing / fs;

                int n = str.Count;

                this.AllocArrays(1);

                bool isVisible = csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible;

                for(int i=0; i<n; i++)
                {
                    CharInfo info = this.GetCharInfo(str[i], nOrdinal: 1);

                    m_Glyphs[0] = info.GlyphIndex;
                    float adv = info.Width + tcs;
                    if (info.IsSpace)
                        adv += tws;
                    m_GlyphAdvances[0] = adv;
                    m_GlyphUtf16[0] = info.Text;

                    // Scaling by the PDF width over the substitute's width stretches each glyph to
                    // the width the document expects, for example 0.5 over 0.6 draws it at about
                    // 0.83 of its natural width.
                    if (isVisible)
                        this.DrawGlyphs(csr, NativeFont, 1, info.Width/info.FontGlyphWidth);

                    // The matrix moves even for invisible text; width 0.5, no spacing, size 12 and
                    // scaling 100 move it 6 units.
                    csr.ApplyTxToTm(adv * fs * csr.CurrentGraphicsState.TextHorizontalScaling / 100f);
                }
            }
        }

        internal int? FirstChar;
        internal int? LastChar;

        internal float[]? Widths;

        internal Encoding? Encoding;
        internal FontDescriptor? m_Descriptor;

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);

            Encoding = pdh.GetObject<Encoding, Encoding, object>(doc, "Encoding", Encoding.Parser.Instance);
            m_Descriptor = pdh.GetObject<FontDescriptor, FontDescriptor, IPdfDictHolder>(doc, "FontDescriptor", FontDescriptor.Parser.Instance);

            FirstChar = pdh.GetInt("FirstChar", null);
            LastChar = pdh.GetInt("LastChar", null);

            if (pdh.TryGetArray("Widths", out var widthsArray))
            {
                // Widths is used only when FirstChar and LastChar are both present and span
                // exactly as many codes as the array holds; otherwise Widths stays null and
                // renderers use the font's own glyph widths.
                if (!FirstChar.HasValue || !LastChar.HasValue || LastChar.Value - FirstChar.Value + 1 != widthsArray.Value.Count)
                {
                    PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, $"Invalid combination of FirstChar, LastChar and Widths."));
                    return;
                }

                Widths = new float[256];

                int i = FirstChar.Value;
                float mw = m_Descriptor == null? 0: m_Descriptor.MissingWidth.HasValue? m_Descriptor.MissingWidth.Value: 0;

                for(int j=0; j<widthsArray.Value.Count; j++)
                {
                    // Entry j belongs to code FirstChar + j, so with FirstChar 32 the first entry
                    // sets code 32; codes outside 0 to 255 are skipped, and codes the array does
                    // not cover keep 0.
                    int code = j + i;
                    if (code < 0 || code >= Widths.Length)
                        continue;
                    Widths[code] = widthsArray.GetFloat(j, mw);
                }
            }
        }

        /// <summary>
        /// Each code is one byte; at the end of the string the method returns false with zero code
        /// and length.
        /// </summary>
        internal override bool ReadChar(PdfString str, ref int p, out uint pdfCode, out int pdfCodeLength)
        {
            if(p>=str.Count)
            {
                pdfCode = 0;
                pdfCodeLength = 0;
                return false;
            }

            pdfCode = str[p];
            pdfCodeLength = 1;
            p++;
            return true;
        }

        public FontDescriptor? Descriptor => m_Descriptor;

        /// <summary>
        /// ToUnicode is asked before Encoding, so its mapping wins when both know a code.
        /// </summary>
        public override bool TryGetUnicode(uint pdfCode, out string? unicode)
        {
            if (ToUnicode != null)
                if (ToUnicode.TryGetUnicode(pdfCode, out unicode))
                    return true;
            if (Encoding != null)
                if (Encoding.TryGetUnicode(pdfCode, out unicode))
                    return true;
            unicode = null;
            return false;
        }

        public override FontDescriptor? GetFontDescriptor()
        {
            return m_Descriptor;
        }

    }
}

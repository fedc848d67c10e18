/*
 * Renders TrueType PDF fonts with their embedded font program when it loads, and with a fallback
 * font otherwise. CreateRenderer picks between EmbeddedFontRenderer and the inherited
 * FallbackFontRenderer. The embedded renderer maps each one-byte code to a glyph through the
 * font's cmap subtables, choosing the subtable by the Encoding and the Symbolic flag. Its Draw
 * lays out a whole string in one call and moves the text matrix by the total advance.
 */
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.Encodings;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Documents.Pdf.Text
{
    // see Figure 31.7 Effect of symbolic and nonsymbolic text in section 9.6.6.4 Encodings for TrueType Fonts

    // NOTES:
    // accessing TTF tables
    // https://developer.apple.com/fonts/TrueType-Reference-Manual/RM06/Chap6.html#CHARMAPSEGTABLE
    internal class FontTrueType : FontSimple
    {
        /// <summary>
        /// Glyphs are picked by code through the embedded font's own cmap and post tables, not by
        /// Unicode as in the fallback renderer.
        /// </summary>
        private protected class EmbeddedFontRenderer : Font.Renderer
        {
            public readonly GrapeCity.Documents.Text.Font NativeFont;
            FontTables _fontTables;

            public EmbeddedFontRenderer(FontTrueType pdfFont, GrapeCity.Documents.Text.Font nativeFont)
                :base(pdfFont)
            {
                this.NativeFont = nativeFont;

                this._fontTables = nativeFont.CreateFontTables(TableTag.hmtx, TableTag.vmtx, TableTag.cmap, TableTag.post);
            }

            /// <summary>
            /// Glyph names checked before the general MacRomanEncoding table when mapping through
            /// the (1,0) subtable.
            /// </summary>
            static readonly Dictionary<string, byte> s_MacOSRomanEncoding = new Dictionary<string, byte>
            {
                {"notequal", 0xad}, 
                {"infinity", 0xb0}, 
                {"lessequal", 0xb2}, 
                {"greaterequal", 0xb3}, 
                {"partialdiff", 0xb6}, 
                {"summation", 0xb7}, 
                {"product", 0xb8}, 
                {"pi", 0xb9}, 
                {"Omega", 0xbd}, 
                {"approxequal", 0xc5}, 
                {"Delta", 0xc6}, 
                {"lozenge", 0xd7}, 
                {"Euro", 0xdb}, 
                {"apple", 0xf0}
            };




            // If the font has an encoding and is nonsymbolic,
            // map via (3,1) using the Unicode value, or via (1,0) using the glyph name.
            // Otherwise, or if neither subtable exists, we try the following:
            // (3,0) with the code and the 0xF000, 0xF100, 0xF200 ranges
            // (1,0)
            // anything in the cmap table
            private ushort GetGlyphIndex(byte pdfCode)
            {
                FontTrueType pdfFont = (FontTrueType)PdfFont;
                var c = _fontTables.Cmap;

                var flags = pdfFont.Descriptor?.Flags;
                // Text counts as nonsymbolic only when Flags is present and the Symbolic bit is
                // clear; without Flags or a descriptor the symbolic path below is taken.
                bool nonSymbolic = flags.HasValue && (flags.Value & FontDescriptorFlags.Symbolic) == FontDescriptorFlags.None;

                if(pdfFont.Encoding != null && nonSymbolic)
                {
                    // 9.6.6.4 Encodings for TrueType Fonts
                    var subtable = c.FindSubtable(3, 1);
                    // With a (3,1) subtable the decoded character decides the glyph; a code whose
                    // encoding gives no single UTF-16 unit returns 0 without trying other
                    // subtables.
                    if (subtable != null)
                    {
                        if(pdfFont.Encoding.TryGetUnicode(pdfCode, out var s) && s.Length == 1)
                        {
                            return subtable.Map(s[0]);
                        }
                        return 0;
                    }

                    // we want MacRoman
                    subtable = c.FindSubtable(1, 0);
                    if (subtable != null)
                    {
                        // The glyph name becomes a Mac Roman byte through s_MacOSRomanEncoding and
                        // then MacRomanEncoding; a name neither knows is looked up in the post
                        // table, and 0 is returned if that table or the name is missing.
                        string glyphName = pdfFont.Encoding.CodeToGlyphName[pdfCode];
                        if (!s_MacOSRomanEncoding.TryGetValue(glyphName, out byte b) &&
                            !MacRomanEncoding.Instance.GlyphNameToCode.TryGetValue(glyphName, out b))
                        {
                            if (_fontTables.Post == null)
                                return 0;

                            ushort gi;
                            if (!_fontTables.Post.TryGetGlyphIndex(glyphName, out gi))
                                return 0;

                            return gi;
                        }
                        return subtable.Map(b);
                    }
                }

                {
                    // Reached for symbolic fonts and for nonsymbolic ones lacking both subtables
                    // above. The raw code is tried first and then the 0xF000, 0xF100 and 0xF200
                    // ranges: for code 0x41 that is 0x41, 0xF041, 0xF141 and 0xF241, stopping at
                    // the first nonzero glyph. A (3,0) subtable ends the search even if all four
                    // give 0.
                    var subtable = c.FindSubtable(3, 0);
                    if (subtable != null)
                    {
                        ushort gi = subtable.Map(pdfCode);
                        if (gi == 0)
                        {
                            gi = subtable.Map(0xF000 | pdfCode);
                            if (gi == 0)
                            {
                                gi = subtable.Map(0xF000 | (0x100 + pdfCode));
                                if (gi == 0)
                                    gi = subtable.Map(0xF000 | (0x200 + pdfCode));
                            }
                        }
                        return gi;
                    }
                }

                {
                    var subtable = c.FindSubtable(1, 0);
                    if (subtable != null)
                        return subtable.Map(pdfCode);
                }

                // Without (3,0) or (1,0), the first subtable in cmap order that maps the code to a
                // nonzero glyph wins.
                foreach (var s in c.Subtables)
                {
                    ushort gi = s.Map(pdfCode);
                    if (gi != 0)
                        return gi;
                }

                return 0;
            }





            protected override CharInfo CreateCharInfo(uint pdfCode)
            {
                var fs = (FontTrueType)PdfFont;
                CharInfo info = new CharInfo();
                info.PdfCode = pdfCode;

                // The decoded text only sets word spacing and the Unicode sent with each glyph;
                // the glyph itself comes from GetGlyphIndex using the raw code.
                if (!fs.TryGetUnicode((byte)pdfCode, out info.Text))
                {
                    info.Text = PdfCodeToString((byte)pdfCode);
                }
                info.IsSpace = !string.IsNullOrEmpty(info.Text) && info.Text.Length == 1 && info.Text[0] == ' ';


                ushort glyphIndex = this.GetGlyphIndex((byte)pdfCode);
                info.GlyphIndex = glyphIndex;

                // Font metrics become ems (1024 units in a 2048-unit font gives 0.5); PDF widths
                // in thousandths, such as 500, also give 0.5 and take precedence when Widths
                // exists.
                info.FontGlyphWidth = (float)_fontTables.GetGlyphWidth(info.GlyphIndex) / (float)NativeFont.UnitsPerEm;
                info.FontGlyphHeight = (float)_fontTables.GetGlyphHeight(info.GlyphIndex) / (float)NativeFont.UnitsPerEm;
                if (fs.Widths != null)
                    info.Width = fs.Widths[(int)(byte)pdfCode] / 1000f;
                else
                    info.Width = info.FontGlyphWidth;

                return info;
            }

            public override void GetMapFontMetrics(out float ascent, out float descent, out float avgWidth)
            {
                ascent = NativeFont.AscentPdf / 1000f;
                descent = NativeFont.DescentPdf /  1000f;
                avgWidth = (float)NativeFont.AvgCharWidth / (float)NativeFont.UnitsPerEm;
            }

            public override void Draw(ContentStreamRenderer csr, PdfString str)
            {
                float fs = csr.CurrentGraphicsState.FontSize;
                float tcs = csr.CurrentGraphicsState.TextCharacterSpacing / fs;
                float tws = csr.CurrentGraphicsState.TextWordSpacing / fs;

                int n = str.Count;

                // All codes fill arrays sized to the string and are drawn in one call with scale
                // 1, so glyphs are not stretched to the PDF widths as in the fallback renderer.
                this.AllocArrays(n);

                float totalAdvance = 0;

                for (int i = 0; i < n; i++)
                {
                    CharInfo info = this.GetCharInfo(str[i], nOrdinal: 1);

                    m_Glyphs[i] = info.GlyphIndex;
                    float adv = info.Width + tcs;
                    if (info.IsSpace)
                        adv += tws;
                    m_GlyphAdvances[i] = adv;
                    m_GlyphUtf16[i] = info.Text;

                    totalAdvance += adv;
                }

                if (csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible)
                    this.DrawGlyphs(csr, NativeFont, n, 1f);

                // The matrix moves by the summed advances even for invisible text; two glyphs of
                // width 0.5 at size 10 with scaling 100 move it 10 units.
                csr.ApplyTxToTm(totalAdvance * fs * csr.CurrentGraphicsState.TextHorizontalScaling / 100f);
            }
        }






        internal FontTrueType()
        {
        }

        /// <summary>
        /// An embedded program that fails to load is logged as an error and treated as absent, so
        /// the font falls back to GetFallbackFont instead of throwing.
        /// </summary>
        private protected override Renderer CreateRenderer(PdfDocument doc)
        {
            GrapeCity.Documents.Text.Font? nativeFont = null;

            if (nativeFont == null)
            {
                if(m_Descriptor != null && m_Descriptor.EmbeddedFontProgram != null)
                {
                    try
                    {
                        nativeFont = m_Descriptor.EmbeddedFontProgram.GetNativeFont();
                        nativeFont.Tag = new RendererFontInfo
                        {
                            PdfFontBaseFont = this.BaseFont
                        };
                    }
                    catch(Exception exc)
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error, $"Failed to load embedded TTF font, PDF Font Object: {OldObjID}", exc));
                    }
                }
            }
            
            if(nativeFont != null)
            {
                return new EmbeddedFontRenderer(this, nativeFont);
            }

            // Fallback to use a built-in font
            return new FallbackFontRenderer(this, this.GetFallbackFont(doc));
            
        }



        internal override string Subtype => "TrueType";

        internal override EmbeddedFontProgramBase? EmbeddedFontProgram => this.m_Descriptor?.EmbeddedFontProgram;


        /// <summary>
        /// Both the embedded program and IsEmbedded come from the descriptor, so a font without a
        /// FontDescriptor counts as not embedded.
        /// </summary>
        public override bool IsEmbedded => this.m_Descriptor != null && this.m_Descriptor.EmbeddedFontProgram != null;

        public override GrapeCity.Documents.Text.Font? CreateNativeFont()
        {
            // Returns null with no descriptor or program; unlike CreateRenderer, load errors are
            // not caught here.
            return this.m_Descriptor?.EmbeddedFontProgram?.GetNativeFont();
        }
    }
}

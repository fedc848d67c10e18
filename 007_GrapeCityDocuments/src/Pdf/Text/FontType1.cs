/*
 * Draws simple Type 1 fonts, in which each string byte is one code. CreateRenderer tries an
 * embedded Type1C (CFF) program first, then a built-in standard font matched by BaseFont, and
 * otherwise a fallback font. Each renderer's CreateCharInfo turns a code into text, a width and a
 * glyph index. Draw passes every byte as a one-byte code, fills the glyph arrays and moves the
 * text matrix by the summed advances.
 */
using GrapeCity.Documents.Pdf.Graphics;
using System;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.Encodings;
using GrapeCity.Documents.Pdf.Log;

namespace GrapeCity.Documents.Pdf.Text
{
  internal class FontType1 : FontSimple
  {
    internal FontType1()
    { }

    /// <summary>
    /// An exception while loading the CFF program is logged, and like a null table or any other
    /// program type it falls through to the standard-font and fallback choices.
    /// </summary>
    private protected override Font.Renderer CreateRenderer(PdfDocument doc)
    {
      if (m_Descriptor != null && m_Descriptor.EmbeddedFontProgram != null)
      {
        if (m_Descriptor.EmbeddedFontProgram.Type == EmbeddedFontProgramType.Type1C)
        {
          try
          {
            CffTable cffTable = m_Descriptor.EmbeddedFontProgram.GetCffFontTable();
            if (cffTable != null) return new EmbeddedFontRenderer(this, cffTable);
          }
          catch (Exception ex)
          {
            PdfDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error, $"Failed to load embedded CFF font, PDF Font Object: {OldObjID}", ex));
          }
        }
      }
      // BaseFont must equal the standard font's name exactly; any other name, such as one carrying
      // a subset prefix, gets the fallback.
      foreach (var cfi in StandardFonts.Fonts.Values)
      {
        if (BaseFont == cfi.FontName)
          return new StandardFontRenderer(this, cfi);
      }
      return new FallbackFontRenderer(this, GetFallbackFont(doc));
    }

    internal override string Subtype
    {
      get { return "Type1"; }
    }

    internal override EmbeddedFontProgramBase EmbeddedFontProgram
    {
      get
      {
        return m_Descriptor?.EmbeddedFontProgram;
      }
    }

    /// <summary>
    /// Any embedded program counts as embedded, whether or not CreateRenderer can use it.
    /// </summary>
    public override bool IsEmbedded { get { return m_Descriptor != null && m_Descriptor.EmbeddedFontProgram != null; } }
    public override GrapeCity.Documents.Text.Font CreateNativeFont() { return m_Descriptor?.EmbeddedFontProgram?.GetNativeFont(); }

    /// <summary>
    /// Draws with a built-in standard font; Encoding is resolved once in the constructor and then
    /// used for every code.
    /// </summary>
    private protected class StandardFontRenderer : Font.Renderer
    {
      public readonly StandardFonts.FontInfo FontInfo;
      public readonly GrapeCity.Documents.Pdf.Text.Encodings.Encoding Encoding;

      public StandardFontRenderer(FontType1 pdfFont, StandardFonts.FontInfo fontInfo) : base(pdfFont)
      {
        Encoding = pdfFont.Encoding;
        // Without an Encoding entry ZapfDingbats uses its own built-in encoding, Symbol the
        // built-in encoding of the font standing for it (left null) and every other standard font
        // uses WinAnsi.
        if (Encoding == null)
        {
          if (pdfFont.BaseFont == "ZapfDingbats")
            Encoding = GrapeCity.Documents.Pdf.Text.Encodings.ZapfDingbatsEncoding.Instance;
          else if (pdfFont.BaseFont != "Symbol")
            Encoding = GrapeCity.Documents.Pdf.Text.Encodings.WinAnsiEncoding.Instance;
        }
        FontInfo = fontInfo;
      }

      protected override CharInfo CreateCharInfo(uint pdfCode)
      {
        var pdfFontSimple = (FontSimple)PdfFont;
        var charInfo = new CharInfo();
        charInfo.PdfCode = pdfCode;
        // When the font's Unicode lookup fails, the text is taken straight from the byte code, so
        // every code has some text.
        if(!pdfFontSimple.TryGetUnicode((byte)pdfCode, out charInfo.Text))
        {
          charInfo.Text = PdfCodeToString((byte)pdfCode);
        }
        charInfo.IsSpace = !string.IsNullOrEmpty(charInfo.Text) && charInfo.Text.Length == 1 && charInfo.Text[0] == ' ';
        // The glyph is found by name through the encoding, not by code, so one font serves any
        // encoding; with no encoding (Symbol) the code goes through the font's own (its cmap).
        var name = Encoding?.CodeToGlyphName[pdfCode];
        if (Encoding == null)
          charInfo.GlyphIndex = FontInfo.FontTables.MapChar((byte)pdfCode);
        else
          FontInfo.FontTables.TryGetGlyphIndex(name, out charInfo.GlyphIndex);
        charInfo.FontGlyphWidth = FontInfo.FontTables.GetGlyphWidth(charInfo.GlyphIndex) / (float)FontInfo.Font.UnitsPerEm;
        charInfo.FontGlyphHeight = FontInfo.FontTables.GetGlyphHeight(charInfo.GlyphIndex) / (float)FontInfo.Font.UnitsPerEm;
        // The Widths array is indexed by the byte code itself, e.g. code 65 reads Widths[65], and
        // a stored 500 becomes 0.5.
        if (pdfFontSimple.Widths != null)
        {
          charInfo.Width = pdfFontSimple.Widths[(byte)pdfCode] / 1000f;
        }
        else
        {
          // Without Widths, the glyph's own width is the default. It is then replaced by the width
          // of the first glyph whose name matches, found by a linear scan over all glyphs.
          charInfo.Width = charInfo.FontGlyphWidth;
          if (!string.IsNullOrEmpty(name))
          {
            var fi = FontInfo;
            for (int i = 0; i < fi.Font.NumGlyphs; ++i)
            {
              if (fi.FontTables.GetGlyphName(i) != name) continue;
              charInfo.Width = fi.FontTables.GetGlyphWidth(i) / (float)fi.Font.UnitsPerEm;
              break;
            }
          }
        }
        return charInfo;
      }

      /// <summary>
      /// One byte is one code, so the string length is the glyph count and each byte is passed to
      /// GetCharInfo as a code of length 1.
      /// </summary>
      public override void Draw(ContentStreamRenderer csr, PdfString str)
      {
        var fontSize = csr.CurrentGraphicsState.FontSize;
        var charSpace = csr.CurrentGraphicsState.TextCharacterSpacing / fontSize;
        var wordSpace = csr.CurrentGraphicsState.TextWordSpacing / fontSize;
        var maxLen = str.Count;
        AllocArrays(maxLen);
        float shiftWidth = 0;
        for (int i = 0; i < maxLen; ++i)
        {
          var charInfo = GetCharInfo(str[i], 1);
          m_Glyphs[i] = charInfo.GlyphIndex;
          var width = charInfo.Width + charSpace;
          if (charInfo.IsSpace) width += wordSpace;
          m_GlyphAdvances[i] = width;
          m_GlyphUtf16[i] = charInfo.Text;
          shiftWidth += width;
        }
        if (csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible)
          DrawGlyphs(csr, FontInfo.Font, maxLen, 1);
        csr.ApplyTxToTm(shiftWidth * fontSize * csr.CurrentGraphicsState.TextHorizontalScaling / 100);
      }
    }


    /// <summary>
    /// Draws from the embedded CFF table; a glyph is found by the encoding's glyph name, or by the
    /// raw byte when the font has no Encoding.
    /// </summary>
    private protected class EmbeddedFontRenderer : Font.Renderer
    {
      public readonly CffTable NativeFont;

      public EmbeddedFontRenderer(FontType1 pdfFont, CffTable nativeFont)
        : base(pdfFont)
      {
        NativeFont = nativeFont;
      }

      protected override CharInfo CreateCharInfo(uint pdfCode)
      {
        var pdfFontSimple = (FontSimple)PdfFont;
        var charInfo = new CharInfo();
        charInfo.PdfCode = pdfCode;
        if (!pdfFontSimple.TryGetUnicode((byte)pdfCode, out charInfo.Text))
        {
          charInfo.Text = PdfCodeToString((byte)pdfCode);
        }
        charInfo.IsSpace = !string.IsNullOrEmpty(charInfo.Text) && charInfo.Text.Length == 1 && charInfo.Text[0] == ' ';
        if (pdfFontSimple.Widths != null) charInfo.Width = pdfFontSimple.Widths[(byte)pdfCode] / 1000f;
        string name = null;
        if (pdfFontSimple.Encoding != null)
        {
          name = pdfFontSimple.Encoding.CodeToGlyphName[pdfCode];
          // A code that the encoding leaves unnamed is drawn as the .notdef glyph.
          if (!string.IsNullOrEmpty(name))
          {
            NativeFont.TryGetGID(name, out charInfo.GlyphIndex);
          }
          else
          {
            NativeFont.TryGetGID(".notdef", out charInfo.GlyphIndex);
          }
        }
        else
        {
          // Without an encoding, the table's GetGid maps the raw byte to a glyph.
          charInfo.GlyphIndex = NativeFont.GetGid((byte)pdfCode);
        }
        // The glyph sizes stay 0 because Draw below draws with no width ratio.
        charInfo.FontGlyphWidth = 0;
        charInfo.FontGlyphHeight = 0;
        return charInfo;
      }

      public override void Draw(ContentStreamRenderer csr, PdfString str)
      {
        var fontSize = csr.CurrentGraphicsState.FontSize;
        var charSpace = csr.CurrentGraphicsState.TextCharacterSpacing / fontSize;
        var wordSpace = csr.CurrentGraphicsState.TextWordSpacing / fontSize;
        var maxLen = str.Count;
        AllocArrays(maxLen);
        float shiftWidth = 0;
        for (int i = 0; i < maxLen; ++i)
        {
          var charInfo = GetCharInfo(str[i], 1);
          m_Glyphs[i] = charInfo.GlyphIndex;
          var width = charInfo.Width + charSpace;
          if (charInfo.IsSpace) width += wordSpace;
          m_GlyphAdvances[i] = width;
          m_GlyphUtf16[i] = charInfo.Text;
          shiftWidth += width;
        }
        if (csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible)
          DrawGlyphs(csr, NativeFont, maxLen);
        csr.ApplyTxToTm(shiftWidth * fontSize * csr.CurrentGraphicsState.TextHorizontalScaling / 100);
      }

    }
  }
}

/*
 * Reads and draws composite (Type 0) PDF fonts, in which an encoding CMap turns string bytes into
 * codes and codes into CIDs, and a single descendant CID font supplies metrics and glyphs. Read
 * loads the encoding and the first descendant. CreateRenderer then picks a renderer: the embedded
 * CFF table of a CIDFontType0, the embedded TrueType program of a CIDFontType2, or a fallback
 * native font when neither is usable or loading fails. Every renderer starts from the shared base
 * CreateCharInfo, which fills in the CID, widths, vertical metrics and Unicode text, and then adds
 * its own glyph index. Each Draw reads codes through ReadChar, fills the glyph arrays and moves
 * the text matrix.
 */
using GrapeCity.Documents.Pdf.Graphics;
using System;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Text.Encodings;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Log;

namespace GrapeCity.Documents.Pdf.Text
{
  internal class FontType0 : Font
  {
    /// <summary>
    /// Encoding CMap that decides how many bytes form a code and maps each code to a CID; while it
    /// is null, ReadChar reads nothing and every code maps to CID 0.
    /// </summary>
    CMapBase _encoding;
    /// <summary>
    /// Descendant CID font that supplies W/DW widths, W2/DW2 vertical metrics and the embedded
    /// program; only the first DescendantFonts element is kept here.
    /// </summary>
    CIDFont _descendantFont;

    internal FontType0()
    {
    }

    /// <summary>
    /// A missing encoding or an unmapped code both give CID 0, so callers always get a CID to index
    /// metrics and glyphs with.
    /// </summary>
    uint GetCharCID(uint pdfCode)
    {
      uint cid;
      if (_encoding == null || !_encoding.TryGetCID(pdfCode, out cid))
        cid = 0;
      return cid;
    }

    /// <summary>
    /// Looks up the ToUnicode map by code first, then falls back to a predefined UCS2 CMap looked
    /// up by CID. A named non-Identity CMap builds the UCS2 name from its own registry and
    /// ordering, e.g. registry R and ordering O give "R-O-UCS2". Identity CMaps and non-CMap
    /// encodings use the descendant font's collection instead.
    /// </summary>
    bool TryGetUnicode(uint pdfCode, uint cid, out string unicode)
    {
      if (ToUnicode != null)
      {
        if (ToUnicode.TryGetUnicode(pdfCode, out unicode))
          return true;
      }
      CMapBase encoding;
      if (Encoding != null && Encoding is CMap.CMap && Encoding.Name != "Identity-H" && Encoding.Name != "Identity-V")
      {
        // Without both a registry and an ordering no UCS2 CMap name can be built, so the lookup
        // fails at once.
        if (Encoding.CIDSystemInfo == null || string.IsNullOrEmpty(Encoding.CIDSystemInfo.Registry) || string.IsNullOrEmpty(Encoding.CIDSystemInfo.Ordering))
        {
          unicode = null;
          return false;
        }
        encoding = CMap.CMap.GetPredefinedCMap(string.Format("{0}-{1}-UCS2", Encoding.CIDSystemInfo.Registry, Encoding.CIDSystemInfo.Ordering));
        if (encoding != null && encoding.TryGetUnicode(cid, out unicode))
          return true;
        unicode = null;
        return false;
      }
      else
      {
        // The null-conditionals keep a missing descendant from throwing; the concatenation then
        // yields just "-", which fails the check below.
        var info = DescendantFont?.CIDSystemInfo.Registry + "-" + DescendantFont?.CIDSystemInfo.Ordering;
        // Only these four collections get a UCS2 CMap tried here; any other collection, or the "-"
        // from a missing descendant, gives no text.
        if (info != "Adobe-GB1" && info != "Adobe-CNS1" && info != "Adobe-Japan1" && info != "Adobe-Korea1")
        {
          unicode = null;
          return false;
        }
        encoding = CMap.CMap.GetPredefinedCMap(info + "-UCS2");
        if (encoding != null && encoding.TryGetUnicode(cid, out unicode))
          return true;
        unicode = null;
        return false;
      }
    }

    /// <summary>
    /// Base entries are read first, then the encoding through the CMap parser, then the descendant;
    /// _descendantFont stays null when DescendantFonts is absent, which later leads to the fallback
    /// renderer.
    /// </summary>
    internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      _encoding = pdh.GetObject<CMapBase, CMapBase, object>(doc, "Encoding", CMapBase.Parser.Instance);
      IPdfArrayHolder aDecendantFonts;
      if (pdh.TryGetArray("DescendantFonts", out aDecendantFonts))
      {
        _descendantFont = CIDFont.Parser.Instance.Parse<CIDFont>(doc.Parser, aDecendantFonts.Value[0]);
      }
    }

    /// <summary>
    /// A CIDFontType0 whose program is CIDFontType0C uses its CFF table, and a CIDFontType2 with
    /// any program uses its native TrueType font; Vertical picks the V or H variant. A load
    /// exception is logged and, like a null table or font, falls through to the fallback renderer
    /// at the end.
    /// </summary>
    private protected override Font.Renderer CreateRenderer(PdfDocument doc)
    {
      if (_descendantFont != null && _descendantFont.Descriptor != null)
      {
        if (_descendantFont is CIDFontType0 df0 && df0.Descriptor.EmbeddedFontProgram is EmbeddedFontProgramBase fn && fn.Type == EmbeddedFontProgramType.CIDFontType0C)
        {
          try
          {
            var cff = fn.GetCffFontTable();
            if (cff != null)
              return Vertical ? (Renderer)new EmbeddedCffTableRendererV(this, cff) : new EmbeddedCffTableRendererH(this, cff);
          }
          catch (Exception ex)
          {
            PdfDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error, $"Failed to load embedded CFF font, PDF Font Object: {OldObjID}", ex));
          }
        }
        else if (_descendantFont is CIDFontType2 df2 && df2.Descriptor.EmbeddedFontProgram != null)
        {
          try
          {
            var nativeFont = df2.Descriptor.EmbeddedFontProgram.GetNativeFont();
            // Attaches the descendant's BaseFont to the native font through its Tag.
            nativeFont.Tag = new RendererFontInfo() { PdfFontBaseFont = df2.BaseFont };
            if (nativeFont != null)
              return Vertical ? (Renderer)new EmbeddedTrueTypeFontRendererV(this, nativeFont) : new EmbeddedTrueTypeFontRendererH(this, nativeFont);
          }
          catch (Exception ex)
          {
            PdfDocument.ParserLog?.AddItem(new LogEntryException(LogEntrySeverity.Error, $"Failed to load embedded TTF font, PDF Font Object: {OldObjID}", ex));
          }
        }
        else
        {
          // A descriptor with no usable program type goes straight to the fallback font.
          return new FallbackFontRender(this, GetFallbackFont(doc));
        }
      }
      return new FallbackFontRender(this, GetFallbackFont(doc));
    }

    /// <summary>
    /// The encoding CMap consumes as many bytes as the code needs and advances p; pdfCodeLength is
    /// the byte count, e.g. a two-byte code read at p=4 leaves p=6 and length 2. Returning false
    /// ends the callers' read loops, which happens at once when there is no encoding.
    /// </summary>
    internal override bool ReadChar(PdfString str, ref int p, out uint pdfCode, out int pdfCodeLength)
    {
      if (_encoding == null)
      {
        pdfCode = 0;
        pdfCodeLength = 0;
        return false;
      }
      var p0 = p;
      bool ret = _encoding.ReadPdfCode(str, ref p, out pdfCode);
      pdfCodeLength = p - p0;
      return ret;
    }

    internal override string Subtype
    {
      get { return "Type0"; }
    }

    internal override bool Vertical
    {
      // Writing is vertical only when the encoding CMap sets WMode to 1; a missing encoding or
      // WMode means horizontal.
      get { return _encoding != null && _encoding.WMode.HasValue && _encoding.WMode.Value == 1; }
    }

    internal override EmbeddedFontProgramBase EmbeddedFontProgram
    {
      get { return _descendantFont?.EmbeddedFontProgram; }
    }

    public CIDFont DescendantFont { get { return _descendantFont; } internal set { _descendantFont = value; } }
    public CMapBase Encoding { get { return _encoding; } internal set { _encoding = value; } }
    public override bool IsEmbedded { get { return _descendantFont != null && _descendantFont.IsEmbedded; } }
    public override GrapeCity.Documents.Text.Font CreateNativeFont() { return _descendantFont?.GetNativeFont(); }
    public override FontDescriptor GetFontDescriptor() { return _descendantFont?.GetFontDescriptor(); }
    /// <summary>
    /// The CID is resolved first because the UCS2 fallback inside TryGetUnicode is keyed by CID,
    /// not by code.
    /// </summary>
    public override bool TryGetUnicode(uint pdfCode, out string unicode) { return TryGetUnicode(pdfCode, GetCharCID(pdfCode), out unicode); }

    /// <summary>
    /// Common base of every Type 0 renderer; its CreateCharInfo supplies the widths, vertical
    /// metrics and text that each subclass's Draw consumes.
    /// </summary>
    private protected abstract class Renderer : Font.Renderer
    {
      public Renderer(Font pdfFont) : base(pdfFont) { }

      /// <summary>
      /// Widths and vertical metrics come in 1000-unit glyph space and are divided by 1000 into
      /// text space. For example, a CID missing from W with DW 1000 gets Width 1.0, and one listed
      /// in W with 500 gets 0.5.
      /// </summary>
      protected override CharInfo CreateCharInfo(uint pdfCode)
      {
        var pdfFontType0 = (FontType0)PdfFont;
        var charInfo = new CharInfo();
        charInfo.PdfCode = pdfCode;
        charInfo.CID = pdfFontType0.GetCharCID(pdfCode);
        if (pdfFontType0._descendantFont != null)
        {
          if (pdfFontType0._descendantFont.W == null || !pdfFontType0._descendantFont.W.TryGetValue(charInfo.CID, out charInfo.Width))
            charInfo.Width = pdfFontType0._descendantFont.DW / 1000f;
          else
            charInfo.Width /= 1000f;
          CIDFont.GlyphVerticalMetrics vm;
          // A CID missing from W2 gets default metrics built from DW2 and a fixed 500, which the
          // division below turns into 0.5.
          if (pdfFontType0._descendantFont.W2 == null || !pdfFontType0._descendantFont.W2.TryGetValue(charInfo.CID, out vm))
            vm = new CIDFont.GlyphVerticalMetrics(pdfFontType0._descendantFont.DW2.W1, 500, pdfFontType0._descendantFont.DW2.Vy);
          charInfo.W1 = vm.W1 / 1000f;
          charInfo.Vx = vm.Vx / 1000f;
          charInfo.Vy = vm.Vy / 1000f;
        }
        // IsSpace is set only when the text is exactly one space, so word spacing in Draw applies
        // to that code alone; text that cannot be found is stored as null.
        if (pdfFontType0.TryGetUnicode(pdfCode, charInfo.CID, out charInfo.Text))
        {
          charInfo.IsSpace = !string.IsNullOrEmpty(charInfo.Text) && charInfo.Text.Length == 1 && charInfo.Text[0] == ' ';
        }
        else
        {
          charInfo.Text = null;
        }
        return charInfo;
      }
    }

    /// <summary>
    /// Draws with a substitute native font. Glyphs are found from the code's Unicode text through
    /// that font's cmap rather than from the CID, and horizontal glyphs are scaled one by one to
    /// the PDF widths.
    /// </summary>
    private protected class FallbackFontRender : Renderer
    {
      public readonly GrapeCity.Documents.Text.Font NativeFont;
      FontTables _fontTables;

      public FallbackFontRender(Font pdfFont, GrapeCity.Documents.Text.Font nativeFont)
        : base(pdfFont)
      {
        NativeFont = nativeFont;
        // Only the tables this renderer reads are loaded: horizontal and vertical metrics, and the
        // char-to-glyph cmap.
        _fontTables = nativeFont.CreateFontTables(TableTag.hmtx, TableTag.vmtx, TableTag.cmap);
      }
      protected override CharInfo CreateCharInfo(uint pdfCode)
      {
        var charInfo = base.CreateCharInfo(pdfCode);
        // Missing text, or text spanning more than one code point (e.g. a code mapped to "fi"),
        // gets glyph 0.
        if (string.IsNullOrEmpty(charInfo.Text))
        {
          charInfo.GlyphIndex = 0;
        }
        else
        {
          var codePoints = charInfo.Text.Utf16ToUtf32();
          if (codePoints != null && codePoints.Length == 1)
          {
            charInfo.GlyphIndex = _fontTables.MapChar(codePoints[0]);
          }
          else
          {
            charInfo.GlyphIndex = 0;
          }
        }
        // Font units are divided by UnitsPerEm to match the /1000 PDF widths, e.g. 1024 units in a
        // 2048-unit em give 0.5.
        charInfo.FontGlyphWidth = _fontTables.GetGlyphWidth(charInfo.GlyphIndex) / (float)NativeFont.UnitsPerEm;
        charInfo.FontGlyphHeight = _fontTables.GetGlyphHeight(charInfo.GlyphIndex) / (float)NativeFont.UnitsPerEm;
        return charInfo;
      }
      /// <summary>
      /// Advances are kept per unit of font size, so character and word spacing are divided by the
      /// font size before being added to each glyph's advance.
      /// </summary>
      public override void Draw(ContentStreamRenderer csr, PdfString str)
      {
        var fontSize = csr.CurrentGraphicsState.FontSize;
        var charSpace = csr.CurrentGraphicsState.TextCharacterSpacing / fontSize;
        var wordSpace = csr.CurrentGraphicsState.TextWordSpacing / fontSize;
        // In vertical mode all glyphs are collected and drawn as one run; each advance is -W1 plus
        // spacing. For example, W1 -1.0 and charSpace 0.1 give 1.1, and after the run the matrix
        // moves by -1.1 × fontSize in y.
        if (PdfFont.Vertical)
        {
          var maxLen = str.Count;
          AllocArrays(maxLen);
          var glyphCount = 0;
          var p = 0;
          float shiftHeight = 0;
          while (PdfFont.ReadChar(str, ref p, out var charInfo))
          {
            m_Glyphs[glyphCount] = charInfo.GlyphIndex;
            var height = -charInfo.W1 + charSpace;
            if (charInfo.IsSpace) height += wordSpace;
            m_GlyphAdvances[glyphCount] = height;
            m_GlyphUtf16[glyphCount] = charInfo.Text;
            m_GlyphVx[glyphCount] = charInfo.Vx;
            m_GlyphVy[glyphCount] = charInfo.Vy;
            shiftHeight += height;
            ++glyphCount;
          }
          {
            if (csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible)
              DrawVertGlyphs(csr, NativeFont, glyphCount);
          }
          csr.ApplyTyToTm(-shiftHeight * fontSize);
        }
        else
        {
          // In horizontal mode glyphs are drawn one at a time, so each gets its own ratio of PDF
          // width to substitute glyph width, e.g. 0.6 / 0.5 = 1.2, and the matrix moves after
          // every glyph.
          AllocArrays(1);
          var p = 0;
          var drawGlyphs = csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible;
          while (PdfFont.ReadChar(str, ref p, out var charInfo))
          {
            m_Glyphs[0] = charInfo.GlyphIndex;
            var width = charInfo.Width + charSpace;
            if (charInfo.IsSpace) width += wordSpace;
            m_GlyphAdvances[0] = width;
            m_GlyphUtf16[0] = charInfo.Text;
            if (drawGlyphs)
              DrawGlyphs(csr, NativeFont, 1, charInfo.Width / charInfo.FontGlyphWidth);
            // Horizontal scaling is a percentage, hence /100; e.g. width 0.5 at size 12 and 100%
            // moves 6 units.
            csr.ApplyTxToTm(width * fontSize * csr.CurrentGraphicsState.TextHorizontalScaling / 100);
          }
        }
      }
    }

    /// <summary>
    /// Shared base for the renderers over a CIDFontType2's embedded TrueType program; glyph indexes
    /// come from CIDs through CIDToGIDMap.
    /// </summary>
    private protected abstract class EmbeddedTrueTypeFontRenderer : Renderer
    {
      public readonly GrapeCity.Documents.Text.Font NativeFont;
      FontTables _fontTables;

      public EmbeddedTrueTypeFontRenderer(Font pdfFont, GrapeCity.Documents.Text.Font nativeFont)
        : base(pdfFont)
      {
        NativeFont = nativeFont;
        _fontTables = nativeFont.CreateFontTables(TableTag.hmtx, TableTag.vmtx, TableTag.cmap);
      }

      /// <summary>
      /// The CID itself is used as the glyph index for a non-CIDFontType2 descendant, an identity
      /// or missing map, or a CID past the end of an explicit map. Otherwise the map entry is used,
      /// e.g. CID 5 with map [0,3,7,9,2,8] gives glyph 8.
      /// </summary>
      protected ushort GetGlyphIndex(CharInfo charInfo)
      {
        if (!(((FontType0)PdfFont).DescendantFont is CIDFontType2 df2))
          return (ushort)charInfo.CID;
        if (df2.CIDToGIDMap == CIDFontType2.PdfIdentityMap.Instance || df2.CIDToGIDMap == null)
          return (ushort)charInfo.CID;
        if (df2.CIDToGIDMap is CIDFontType2.PdfCIDToGIDMap map && charInfo.CID < map.Mapping.Length)
          return map.Mapping[(int)charInfo.CID];
        return (ushort)charInfo.CID;
      }

      protected override CharInfo CreateCharInfo(uint pdfCode)
      {
        var charInfo = base.CreateCharInfo(pdfCode);
        charInfo.GlyphIndex = GetGlyphIndex(charInfo);
        charInfo.FontGlyphWidth = _fontTables.GetGlyphWidth(charInfo.GlyphIndex) / (float)NativeFont.UnitsPerEm;
        charInfo.FontGlyphHeight = _fontTables.GetGlyphHeight(charInfo.GlyphIndex) / (float)NativeFont.UnitsPerEm;
        return charInfo;
      }
      /// <summary>
      /// Ascent and descent are divided by 1000, while the average width is in font units and is
      /// divided by UnitsPerEm.
      /// </summary>
      public override void GetMapFontMetrics(out float ascent, out float descent, out float avgWidth)
      {
        ascent = NativeFont.AscentPdf / 1000f;
        descent = NativeFont.DescentPdf / 1000f;
        avgWidth = (float)NativeFont.AvgCharWidth / (float)NativeFont.UnitsPerEm;
      }
    }

    private protected class EmbeddedTrueTypeFontRendererV : EmbeddedTrueTypeFontRenderer
    {
      public EmbeddedTrueTypeFontRendererV(Font pdfFont, GrapeCity.Documents.Text.Font nativeFont)
        : base(pdfFont, nativeFont)
      {
      }
      public override void Draw(ContentStreamRenderer csr, PdfString str)
      {
        var fontSize = csr.CurrentGraphicsState.FontSize;
        var charSpace = csr.CurrentGraphicsState.TextCharacterSpacing / fontSize;
        var wordSpace = csr.CurrentGraphicsState.TextWordSpacing / fontSize;
        var maxLen = str.Count;
        // The arrays are sized by the string's byte count; glyphCount then tracks how many codes
        // were actually read.
        AllocArrays(maxLen);
        var glyphCount = 0;
        var p = 0;
        float shiftHeight = 0;
        while (PdfFont.ReadChar(str, ref p, out var charInfo))
        {
          m_Glyphs[glyphCount] = charInfo.GlyphIndex;
          var height = -charInfo.W1 + charSpace;
          if (charInfo.IsSpace) height += wordSpace;
          m_GlyphAdvances[glyphCount] = height;
          m_GlyphUtf16[glyphCount] = charInfo.Text;
          m_GlyphVx[glyphCount] = charInfo.Vx;
          m_GlyphVy[glyphCount] = charInfo.Vy;
          shiftHeight += height;
          ++glyphCount;
        }
        if (csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible)
          DrawVertGlyphs(csr, NativeFont, glyphCount);
        // The y move is negative because the summed advances carry the text down the page, scaled
        // by the font size.
        csr.ApplyTyToTm(-shiftHeight * fontSize);
      }
    }

    private protected class EmbeddedTrueTypeFontRendererH : EmbeddedTrueTypeFontRenderer
    {
      public EmbeddedTrueTypeFontRendererH(Font pdfFont, GrapeCity.Documents.Text.Font nativeFont)
        : base(pdfFont, nativeFont)
      {
      }
      /// <summary>
      /// Unlike the fallback path, all glyphs go out in one run at ratio 1, and the matrix moves
      /// once by the total width.
      /// </summary>
      public override void Draw(ContentStreamRenderer csr, PdfString str)
      {
        var fontSize = csr.CurrentGraphicsState.FontSize;
        var charSpace = csr.CurrentGraphicsState.TextCharacterSpacing / fontSize;
        var wordSpace = csr.CurrentGraphicsState.TextWordSpacing / fontSize;
        var maxLen = str.Count;
        AllocArrays(maxLen);
        var glyphCount = 0;
        var p = 0;
        float shiftWidth = 0;
        while (PdfFont.ReadChar(str, ref p, out var charInfo))
        {
          m_Glyphs[glyphCount] = charInfo.GlyphIndex;
          var width = charInfo.Width + charSpace;
          if (charInfo.IsSpace) width += wordSpace;
          m_GlyphAdvances[glyphCount] = width;
          m_GlyphUtf16[glyphCount] = charInfo.Text;
          shiftWidth += width;
          ++glyphCount;
        }
        if (csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible)
          DrawGlyphs(csr, NativeFont, glyphCount, 1);
        csr.ApplyTxToTm(shiftWidth * fontSize * csr.CurrentGraphicsState.TextHorizontalScaling / 100);
      }
    }

    /// <summary>
    /// Shared base for the renderers over a CIDFontType0's embedded CFF table; a CID-keyed table
    /// resolves the CID through TryGetGID, any other table takes the CID as the glyph index.
    /// </summary>
    private protected abstract class EmbeddedCffTableRenderer : Renderer
    {
      public readonly CffTable NativeFont;

      public EmbeddedCffTableRenderer(Font pdfFont, CffTable nativeFont)
        : base(pdfFont)
      {
        NativeFont = nativeFont;
      }

      protected ushort GetGlyphIndex(CharInfo charInfo)
      {
        if (NativeFont.IsCIDFont)
        {
          NativeFont.TryGetGID(charInfo.CID, out var gid);
          return gid;
        }
        else
        {
          return (ushort)charInfo.CID;
        }
      }

      protected override CharInfo CreateCharInfo(uint pdfCode)
      {
        var charInfo = base.CreateCharInfo(pdfCode);
        charInfo.GlyphIndex = GetGlyphIndex(charInfo);
        // The font glyph sizes are left at 0 because the CFF Draw methods below never read them.
        charInfo.FontGlyphWidth = 0;
        charInfo.FontGlyphHeight = 0;
        return charInfo;
      }
    }

    private protected class EmbeddedCffTableRendererV : EmbeddedCffTableRenderer
    {
      public EmbeddedCffTableRendererV(Font pdfFont, CffTable nativeFont)
        : base(pdfFont, nativeFont)
      {
      }
      public override void Draw(ContentStreamRenderer csr, PdfString str)
      {
        var fontSize = csr.CurrentGraphicsState.FontSize;
        var charSpace = csr.CurrentGraphicsState.TextCharacterSpacing / fontSize;
        var wordSpace = csr.CurrentGraphicsState.TextWordSpacing / fontSize;
        var maxLen = str.Count;
        AllocArrays(maxLen);
        var glyphCount = 0;
        var p = 0;
        float shiftHeight = 0;
        while (PdfFont.ReadChar(str, ref p, out var charInfo))
        {
          m_Glyphs[glyphCount] = charInfo.GlyphIndex;
          var height = -charInfo.W1 + charSpace;
          if (charInfo.IsSpace) height += wordSpace;
          m_GlyphAdvances[glyphCount] = height;
          m_GlyphUtf16[glyphCount] = charInfo.Text;
          m_GlyphVx[glyphCount] = charInfo.Vx;
          m_GlyphVy[glyphCount] = charInfo.Vy;
          shiftHeight += height;
          ++glyphCount;
        }
        if (csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible)
          DrawVertGlyphs(csr, NativeFont, glyphCount);
        csr.ApplyTyToTm(-shiftHeight * fontSize);
      }
    }

    private protected class EmbeddedCffTableRendererH : EmbeddedCffTableRenderer
    {
      public EmbeddedCffTableRendererH(Font pdfFont, CffTable nativeFont)
        : base(pdfFont, nativeFont)
      {
      }
      /// <summary>
      /// Same advance and spacing steps as the TrueType horizontal renderer, but this DrawGlyphs
      /// overload takes the CFF table and no width ratio.
      /// </summary>
      public override void Draw(ContentStreamRenderer csr, PdfString str)
      {
        var fontSize = csr.CurrentGraphicsState.FontSize;
        var charSpace = csr.CurrentGraphicsState.TextCharacterSpacing / fontSize;
        var wordSpace = csr.CurrentGraphicsState.TextWordSpacing / fontSize;
        var maxLen = str.Count;
        AllocArrays(maxLen);
        var glyphCount = 0;
        var p = 0;
        float shiftWidth = 0;
        while (PdfFont.ReadChar(str, ref p, out var charInfo))
        {
          m_Glyphs[glyphCount] = charInfo.GlyphIndex;
          var width = charInfo.Width + charSpace;
          if (charInfo.IsSpace) width += wordSpace;
          m_GlyphAdvances[glyphCount] = width;
          m_GlyphUtf16[glyphCount] = charInfo.Text;
          shiftWidth += width;
          ++glyphCount;
        }
        if (csr.CurrentGraphicsState.TextRenderingMode != TextRenderingMode.Invisible)
          DrawGlyphs(csr, NativeFont, glyphCount);
        csr.ApplyTxToTm(shiftWidth * fontSize * csr.CurrentGraphicsState.TextHorizontalScaling / 100);
      }
    }
  }
}

/*
 * Picks a substitute font for a PDF font by scoring candidate fonts against the requested family,
 * weight, stretch and italic, the font descriptor flags, and the text the font must render.
 * GetSystemFallbackFont gathers candidates from the document's font collection, or from the system
 * fonts when the document has none. The candidates are the collection's fallback fonts plus one
 * font for each fallback family name that resolves. GetFallbackFont wraps each candidate in a
 * FontInfo score and sorts the list. The first font after sorting is the result, so the ordering
 * in FontInfo.CompareTo decides which font wins.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Common;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf.Util
{
  using FontSet = IList<Font>;

  internal class DefaultSystemFontProvider : ISystemFontProvider
  {
    #region object model

    public static readonly DefaultSystemFontProvider Instance = new DefaultSystemFontProvider();

    DefaultSystemFontProvider() {}

    /// <summary>
    /// Scores one candidate font. For each field except SupportedCharsCount, a lower value means a
    /// closer match.
    /// </summary>
    class FontInfo : IComparable<FontInfo>
    {
      public Font Font;
      public int SupportedCharsCount;
      public int FontFamilyKoef;
      public float FontStyleKoef;
      public int FontFixedPitchKoef;
      public int FontSerifKoef;
      public int FontScriptKoef;
      public int CompareTo(FontInfo other)
      {
        // The operands are reversed here so that a font covering more characters sorts first. Ties
        // then fall through the penalties in this order: family, style, fixed pitch, script,
        // serif.
        int result = other.SupportedCharsCount - SupportedCharsCount;
        if (result != 0) return Math.Sign(result);

        result = FontFamilyKoef - other.FontFamilyKoef;
        if (result != 0) return Math.Sign(result);

        float f = FontStyleKoef - other.FontStyleKoef;
        if(!FC.EQ(f, 0)) return Math.Sign(f);

        result = FontFixedPitchKoef - other.FontFixedPitchKoef;
        if (result != 0) return Math.Sign(result);

        result = FontScriptKoef - other.FontScriptKoef;
        if (result != 0) return Math.Sign(result);

        result = FontSerifKoef - other.FontSerifKoef;
        if (result != 0) return Math.Sign(result);

        return 0;
      }

      /// <summary>
      /// The family penalty is 0 for an exact family match. It is 2 when either the typographic
      /// name or the family name contains the requested name, or the requested name contains it. It
      /// is 1 when the requested name has no spaces and matches a space-stripped name the same way,
      /// for example "TimesNewRoman" against "Times New Roman". It is 3 when no family was
      /// requested and 4 otherwise.
      /// </summary>
      private static int GetFontFamilyKoef(Font font, string fontFamily)
      {
        if (string.IsNullOrEmpty(fontFamily)) return 3;
        if (font.MatchFontFamilyName(fontFamily))
          return 0;
        if (font.TypographicFamilyName.IndexOf(fontFamily, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
            fontFamily.IndexOf(font.TypographicFamilyName, StringComparison.CurrentCultureIgnoreCase) >= 0)
          return 2;
        if (font.FontFamilyName.IndexOf(fontFamily, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
            fontFamily.IndexOf(font.FontFamilyName, StringComparison.CurrentCultureIgnoreCase) >= 0)
          return 2;
        if (fontFamily.IndexOf(' ') < 0)
        {
          var s = font.TypographicFamilyName.Replace(" ", "");
          if (s.IndexOf(fontFamily, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
              fontFamily.IndexOf(s, StringComparison.CurrentCultureIgnoreCase) >= 0)
            return 1;
          s = font.FontFamilyName.Replace(" ", "");
          if (s.IndexOf(fontFamily, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
              fontFamily.IndexOf(s, StringComparison.CurrentCultureIgnoreCase) >= 0)
            return 1;
        }
        return 4;
      }

      public static FontInfo Create(Font font, string fontFamily, FontWeight fontWeight, FontStretch fontStretch, bool fontItalic, Dictionary<uint, string> fontText, FontDescriptor fontDescriptor)
      {
        var fi = new FontInfo();
        fi.Font = font;
        fi.SupportedCharsCount = 0;
        // Counts, over all collected strings, each code point the font contains, so repeated
        // characters count again. Null and empty entries are skipped.
        foreach (var text in fontText.Values)
        {
          if (string.IsNullOrEmpty(text)) continue;
          var cps = GrapeCity.Documents.Common.Util.Utf16ToUtf32(text);
          if (cps == null) continue;
          for (int i = 0; i < cps.Length; i++)
          {
            if (font.ContainsCodePoint(cps[i]))
              fi.SupportedCharsCount++;
          }
        }
        fi.FontFamilyKoef = GetFontFamilyKoef(font, fontFamily);
        // The stretch enum value plus one is compared with the font's width class. An exact match
        // on weight, width and italic-or-oblique gives a style penalty of 0.
        if (font.WeightClass == (int) fontWeight && 
          font.WidthClass == (int) fontStretch + 1 && 
            (font.FontItalic || font.FontOblique) == fontItalic)
        {
          fi.FontStyleKoef = 0;
        }
        else
        {
          // Each difference is normalised before averaging. Example: weight 400 against 700 gives
          // 0.3, equal widths give 0, and an italic mismatch gives 1, so the penalty is (0.3 + 0 +
          // 1) / 3, about 0.433.
          var wD = Math.Abs(font.WeightClass/1000f - (int)fontWeight / 1000f);
          var widthD = Math.Abs(font.WidthClass / 9f - ((int)fontStretch + 1) / 9f);
          var italicD = Math.Abs((fontItalic ? 1 : 0) - ((font.FontItalic || font.FontOblique) ? 1 : 0));
          fi.FontStyleKoef = (wD + widthD + italicD) / 3f;
        }

        // Without descriptor flags, all three flag penalties are 0, so ranking is decided by
        // coverage, family and style only.
        if (fontDescriptor == null || !fontDescriptor.Flags.HasValue)
        {
          fi.FontFixedPitchKoef = 0;
          fi.FontScriptKoef = 0;
          fi.FontSerifKoef = 0;
        }
        else
        {
          // Each flag penalty is 1 when the font's property disagrees with the matching descriptor
          // flag, and 0 when they agree.
          fi.FontFixedPitchKoef = (font.IsFixedPitch == ((fontDescriptor.Flags.Value & FontDescriptorFlags.FixedPitch) != 0)) ? 0 : 1;
          fi.FontSerifKoef = (font.IsSerifFont == ((fontDescriptor.Flags.Value & FontDescriptorFlags.Serif) != 0)) ? 0 : 1;
          fi.FontScriptKoef = (font.IsScriptFont == ((fontDescriptor.Flags.Value & FontDescriptorFlags.Script) != 0)) ? 0 : 1;
        }
        return fi;
      }
    }

    #endregion

    public static Font GetFallbackFont(FontSet fonts, string fontFamily, FontWeight fontWeight, FontStretch fontStretch, bool fontItalic, Dictionary<uint, string> fontText, FontDescriptor fontDescriptor)
    {
      var fontList = new List<FontInfo>();
      foreach (var f in fonts)
      {
        var fi = FontInfo.Create(f, fontFamily, fontWeight, fontStretch, fontItalic, fontText, fontDescriptor);
        if (fi != null)
          fontList.Add(fi);
      }
      // Falls back to the first font of the set when no scores were collected.
      if (fontList.Count <= 0) return fonts[0];
      // List.Sort uses FontInfo.CompareTo and is not stable, so fonts that tie on every key may
      // come out in any order.
      fontList.Sort();
      return fontList[0].Font;
    }

    public Font GetSystemFallbackFont(
      PdfDocument doc, 
      string fontFamily, 
      FontWeight fontWeight, 
      FontStretch fontStretch, 
      bool fontItalic, 
      Dictionary<uint, string> fontText, 
      FontDescriptor fontDescriptor)
    {
      // The document's own collection takes precedence. If neither it nor the system fonts are
      // available, the method returns null.
      var fontCollection = doc.FontCollection ?? FontCollection.SystemFonts;
      if (fontCollection == null) return null;
      var fontList = new List<Font>();
      //fonts from fontCollection
      fontList.AddRange(fontCollection.GetFallbackFonts());
      //fonts that match fallback FontFamily names
      var familyNames = fontCollection.GetFallbackFontFamilies();
      if (familyNames != null)
      {
        // FindFamilyName only takes bold and italic flags, so finer weight differences are settled
        // later by the style penalty.
        bool isBold = ((int) fontWeight >= (int) FontWeight.Bold);
        foreach (var name in familyNames)
        {
          var f = fontCollection.FindFamilyName(name, isBold, fontItalic);
          if (f != null)
            fontList.Add(f);
        }
      }

      // Returns null when no candidate font was found, so callers must handle a null result.
      if (fontList.Count <= 0)
        return null;
      return GetFallbackFont(fontList, fontFamily, fontWeight, fontStretch, fontItalic, fontText, fontDescriptor);
    }
  }
}

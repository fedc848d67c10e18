/*
 * Replays a PDF content stream and records what one chosen font draws. For each text-showing
 * operation in that font, it maps every character code to its Unicode text in a caller-supplied
 * dictionary, the same uint-to-string shape that FontInfo.Create reads to count supported
 * characters.
 */
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Util
{
  internal class FontTextBuilder : ContentStreamProcessor
  {
    Font _font;
    Dictionary<uint, string> _fontText;

    public FontTextBuilder(IContentStreamEnumerator enumerator, ResourceDictionary resourceDictionary, Font font, Dictionary<uint, string> fontText) : base(enumerator, Matrix3x2.Identity, resourceDictionary)
    {
      _font = font;
      _fontText = fontText;
    }

    protected override void ShowText(PdfString str)
    {
      base.ShowText(str);
      // The font is matched by comparing it with the current graphics-state font, so text drawn in
      // other fonts is ignored.
      if (m_CurrentGraphicsState.Font != _font) return;
      int index = 0;
      // ReadChar decodes one character code per call and advances index, returning false once the
      // string is used up.
      while (_font.ReadChar(str, ref index, out var cid, out _))
      {
        // Only the first occurrence of a code is stored. A code with no Unicode mapping is stored
        // as null, which stops it being looked up again and is skipped when counting supported
        // characters.
        if (!_fontText.ContainsKey(cid))
        {
          if (_font.TryGetUnicode(cid, out var text))
            _fontText.Add(cid, text);
          else
            _fontText.Add(cid, null);
        }
      }
    }

    /// <summary>
    /// Adds to the caller's dictionary rather than replacing it, so repeated calls over several
    /// streams build up one combined map.
    /// </summary>
    public static void GetFontText(PdfDocument doc, Stream stream, ResourceDictionary resourceDictionary, Font font, Dictionary<uint, string> fontText)
    {
      var reader = new ContentStreamReader(doc, stream, false, resourceDictionary);
      new FontTextBuilder(reader, resourceDictionary, font, fontText).Do();
    }
  }
}

/*
 * Replays a PDF content stream through ContentStreamProcessor and collects every non-null font
 * selected by a set-font operation into a set. A font counts even if no text is shown with it
 * afterwards.
 */
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Text;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Pdf.Util
{
  internal class FontListBuilder : ContentStreamProcessor
  {
    HashSet<Font> _fonts;
    /// <summary>
    /// The caller's set is filled in place. Processing starts from the identity transform.
    /// </summary>
    public FontListBuilder(IContentStreamEnumerator enumerator, ResourceDictionary resourceDictionary, HashSet<Font> fonts) : base(enumerator, System.Numerics.Matrix3x2.Identity, resourceDictionary) 
    {
      _fonts = fonts;  
    }

    protected override void SetTextFontAndSize(string fontResourceName, Font font, float fontSize)
    {
      // The base call runs first so the processor's graphics state stays current.
      base.SetTextFontAndSize(fontResourceName, font, fontSize);
      if (font != null && !_fonts.Contains(font))
        _fonts.Add(font);
    }

    /// <summary>
    /// Reads the stream against the given resources, processes all operations through Do, and
    /// returns a new set of the fonts found.
    /// </summary>
    public static HashSet<Font> GetUsedFonts(PdfDocument doc, Stream stream, ResourceDictionary resourceDictionary)
    {
      var reader = new ContentStreamReader(doc, stream, false, resourceDictionary);
      var hash = new HashSet<Font>();
      new FontListBuilder(reader, resourceDictionary, hash).Do();
      return hash;
    }
  }
}

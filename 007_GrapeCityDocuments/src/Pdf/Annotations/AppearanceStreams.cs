/*
 * Groups the three appearance kinds of an annotation (normal, rollover and down), each an
 * Appearance that points back here to reach the annotation. Read looks up the N, R and D entries
 * of the appearance dictionary and hands each present value to the matching Appearance, with
 * parser log calls around the work. The font, text and resource queries and Clear pass through to
 * all three appearances in the same order.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class AppearanceStreams
  {
    private AnnotationBase _owner;
    private Appearance _normal, _rollover, _down;

    /// <summary>
    /// All three appearances exist from construction on, so Normal, Rollover and Down are never
    /// null, even when the dictionary lacks those entries.
    /// </summary>
    internal AppearanceStreams(AnnotationBase owner)
    {
      _owner = owner;
      _normal = new Appearance(this);
      _rollover = new Appearance(this);
      _down = new Appearance(this);
    }

    internal void Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      // The begin and end calls on the parser log pair up around the three reads; an absent key
      // leaves that appearance empty.
      PdfDocument.ParserLog?.BeginParseValue(typeof(AppearanceStreams), pdh);
      
      if (pdh.Value.TryGetValue("N", out object v))
      {
        _normal.Read(doc.Parser, v);
      }

      if (pdh.Value.TryGetValue("R", out v))
      {
        _rollover.Read(doc.Parser, v);
      }

      if (pdh.Value.TryGetValue("D", out v))
      {
        _down.Read(doc.Parser, v);
      }

      PdfDocument.ParserLog?.EndOperation();
    }

    internal bool IsFontUsed(Font font)
    {
      // Stops at the first appearance whose forms use the font.
      return _normal.IsFontUsed(font) || _rollover.IsFontUsed(font) || _down.IsFontUsed(font);
    }

    internal void GetFonts(HashSet<Font> fonts)
    {
      _normal.GetFonts(fonts);
      _rollover.GetFonts(fonts);
      _down.GetFonts(fonts);
    }

    internal void GetFontText(Font font, Dictionary<uint, string> fontText)
    {
      _normal.GetFontText(font, fontText);
      _rollover.GetFontText(font, fontText);
      _down.GetFontText(font, fontText);
    }

    internal void GetResourceDictionaries(HashSet<ResourceDictionary> resourceDictionaries)
    {
      _normal.GetResourceDictionaries(resourceDictionaries);
      _rollover.GetResourceDictionaries(resourceDictionaries);
      _down.GetResourceDictionaries(resourceDictionaries);
    }

    public void Clear()
    {
      _normal.Clear();
      _rollover.Clear();
      _down.Clear();
    }

    public AnnotationBase Owner
    {
      get => _owner;
    }

    public Appearance Normal
    {
      get => _normal;
    }

    public Appearance Rollover
    {
      get => _rollover;
    }

    public Appearance Down
    {
      get => _down;
    }
  }
}

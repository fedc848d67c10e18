/*
 * Holds the appearance streams of one appearance kind of an annotation, keyed by state name. The
 * empty-string key stands for a single stream that has no states. Read fills the map from a parsed
 * PDF value, which is either a lone form stream or a dictionary of named states. The font and
 * resource queries then walk every stored form. The indexer setter reports changes back to the
 * owning annotation through the AppearanceStreams owner.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class Appearance
  {
    private AppearanceStreams _owner;
    /// <summary>
    /// Maps each state name to its form XObject; the empty-string key holds the stream used when
    /// the value is a lone stream rather than a state dictionary.
    /// </summary>
    private Dictionary<string, FormXObject> _states = 
      new Dictionary<string, FormXObject>();

    internal Appearance(AppearanceStreams owner)
    {
      _owner = owner;
    }

    /// <summary>
    /// Adds one entry for each dictionary key whose value resolves to a form XObject; keys that
    /// yield null are skipped, so the map can hold fewer states than the dictionary has keys.
    /// </summary>
    private void ReadDict(PdfDocument doc, IPdfDictHolder pdh)
    {
      foreach (string name in pdh.Value.Keys)
      {
        FormXObject fxo = pdh.GetObject<FormXObject, IXObject, PdfStreamObject>(doc, name, XObjectParser.Instance);
        if (fxo != null) _states.Add(name, fxo);
      }
    }

    internal void Read(PdfParser parser, object v)
    {
      // A reference is first looked up among objects the parser has already built; the raw
      // referenced object is examined only when none exists.
      if (v is PdfRef refToValue)
      {
        object parsedObj = parser.GetParsedObject(refToValue.RefID);
        if (parsedObj != null)
        {
          if (parsedObj is FormXObject fxo)
          {
            _states[string.Empty] = fxo; 
            return; 
          }
        }
        else if (refToValue.TryGetReferencedObj(out PdfObject referencedObj))
        {
          // A stream is parsed as a form and stored as the stateless default, while a dictionary
          // is read as a set of named states.
          if (referencedObj is PdfStreamObject so && FormXObject.Parser.Instance.Parse<FormXObject>(parser, so) is FormXObject fxo)
          {
            _states[string.Empty] = fxo;
            return;
          }

          if (referencedObj is PdfDictObject pdfDictObj)
          {
            ReadDict(parser.Doc, pdfDictObj);
            return;
          }
        }
      }
      else if (v is PdfDict pdfDict)
      {
        ReadDict(parser.Doc, pdfDict);
        return;
      }

      // Reached by any value that matched none of the accepted shapes, including an already parsed
      // object that is not a form; nothing is stored and the problem is only logged.
      PdfDocument.ParserLog?.AddItem(new LogEntryInvalidValueType(v, typeof(Appearance)));
    }

    internal bool IsFontUsed(Font font)
    {
      foreach (var fxo in _states.Values)
      {
        if (fxo.ResourceDictionary != null && fxo.ResourceDictionary.IsFontUsed(font))
          return true;
      }
      
      return false;
    }

    /// <summary>
    /// For each state form whose resources use the font, appends the text decoded from its content
    /// stream to fontText; each stream is disposed after FontTextBuilder reads it.
    /// </summary>
    internal void GetFontText(Font font, Dictionary<uint, string> fontText)
    {
      foreach (var fxo in _states.Values)
      {
        if (fxo.ResourceDictionary != null && fxo.ResourceDictionary.IsFontUsed(font))
        {
          using (var s = fxo.GetStream())
          {
            FontTextBuilder.GetFontText(_owner.Owner.Doc, s, fxo.ResourceDictionary, font, fontText);
          }
        }
      }
    }

    internal void GetFonts(HashSet<Font> fonts)
    {
      foreach (var fxo in _states.Values)
      {
        if (fxo.ResourceDictionary != null) 
          fxo.ResourceDictionary.GetFonts(fonts);
      }
    }

    internal void GetResourceDictionaries(HashSet<ResourceDictionary> resourceDictionaries)
    {
      foreach (var fxo in _states.Values)
      {
        if (fxo.ResourceDictionary != null && !resourceDictionaries.Contains(fxo.ResourceDictionary)) 
          resourceDictionaries.Add(fxo.ResourceDictionary);
      }
    }

    public void Clear()
    {
      _states.Clear();
    }

    public AnnotationBase Annotation
    {
      get => _owner.Owner;
    }

    public FormXObject Default
    {
      get => this[string.Empty];
      set => this[string.Empty] = value;
    }

    public FormXObject this[string state]
    {
      get
      {
        _states.TryGetValue(state, out FormXObject fxo);
        return fxo;
      }
      // Assigning the object already stored does nothing. Assigning null to a missing state also
      // returns early, because TryGetValue yields null, so no entry is created. Any real change
      // notifies the annotation.
      set
      {
        _states.TryGetValue(state, out FormXObject s);
        if (s == value) return;
        _states[state] = value;
        Annotation.OnAppearancePropertyChanged();
      }
    }

    public string[] GetStates()
    {
      return _states.Keys.ToArray();
    }

    /// <summary>
    /// Returns the first key other than "Off" in the dictionary's enumeration order, so states Off
    /// and Yes give Yes; returns null when "Off" is the only key or there are no keys.
    /// </summary>
    public string GetOnState()
    {
      foreach (var s in _states.Keys)
      {
        if (s != "Off")
          return s;
      }

      return null;
    }
  }
}

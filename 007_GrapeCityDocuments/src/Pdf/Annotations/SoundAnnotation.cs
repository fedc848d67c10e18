/*
 * Represents a sound annotation. It holds an icon name, read from "Name" with "Speaker" as the
 * default, and a sound stream object read from "Sound". Draw renders a built-in icon into the
 * annotation rectangle under the given transform, passing black, the annotation colour and the
 * opacity to the icon. The default colour is Transparent.
 */
using C1.Win.Document.Util;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class SoundAnnotation : MarkupAnnotation
  {
    private const string c_DefIcon = "Speaker";
    private string _icon = "Speaker";
    private SoundObject _sound;
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>((IEnumerable<string>) MarkupAnnotation.s_KnownProps)
    {
      "Name",
      "Sound"
    };

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      _icon = pdh.GetName("Name", "Speaker");
      _sound = pdh.GetObject<SoundObject, SoundObject, Spec.PdfStreamObject>(doc, "Sound", (GrapeCity.Documents.Pdf.Parser.PdfObjParser<SoundObject, Spec.PdfStreamObject>) SoundObject.Parser.Instance);
    }

    internal override string GetPdfType()
    {
      return "Sound";
    }

    private protected override Color GetDefColor()
    {
      return (Color) Color.Transparent;
    }

    internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
      // The caller's transform is saved and put back after the icon is drawn.
      Matrix3x2 transform = graphics.GetTransform();
      graphics.SetTransform(m);
      PdfIcon pdfIcon;
      // Only "Ear" and "Mic" select other icons. Any other name, including null or an unknown
      // string, draws the speaker.
      switch (_icon)
      {
        case "Ear":
          pdfIcon = PdfIcon.Ear;
          break;
        case "Mic":
          pdfIcon = PdfIcon.Microphone;
          break;
        default:
          pdfIcon = PdfIcon.Speaker;
          break;
      }
      pdfIcon.Draw(graphics, Rect, Color.Black, Color, Opacity);
      graphics.SetTransform(transform);
    }

    public string Icon
    {
      get
      {
        return _icon;
      }
      set
      {
        if (_icon == value)
          return;
        _icon = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public SoundObject Sound
    {
      get
      {
        return _sound;
      }
      set
      {
        if (_sound == value)
          return;
        _sound = value;
      }
    }
  }
}

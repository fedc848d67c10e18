/*
 * Holds a popup annotation's open flag, read from "Open" with false as the default, and a link to
 * its owning markup annotation. Only internal code can set that link. Color re-exposes the base
 * colour unchanged.
 */
using GrapeCity.Documents.Pdf.Spec;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class PopupAnnotation : AnnotationBase
  {
    internal const bool c_DefOpen = false;
    private MarkupAnnotation _parent;
    private bool _open;
    /// <summary>
    /// Both keys count as handled. Read here takes only "Open", and Parent is assigned through the
    /// internal setter.
    /// </summary>
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>((IEnumerable<string>) AnnotationBase.s_KnownProps)
    {
      "Parent",
      "Open"
    };

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      _open = pdh.GetBool("Open", false);
    }

    internal override string GetPdfType()
    {
      return "Popup";
    }

    public MarkupAnnotation Parent
    {
      get
      {
        return _parent;
      }
      internal set
      {
        _parent = value;
      }
    }

    public bool Open
    {
      get
      {
        return _open;
      }
      set
      {
        if (_open == value)
          return;
        _open = value;
      }
    }

    /// <summary>
    /// The new modifier hides the base Color property but forwards both get and set to it.
    /// </summary>
    public new Color Color
    {
      get
      {
        return base.Color;
      }
      set
      {
        base.Color = value;
      }
    }
  }
}

/*
 * Holds the shared state of polygon-like markup annotations: a vertex list read from the flat
 * "Vertices" number array, an interior colour read from "IC", and a line width and dash pattern
 * stored on the inherited border. Read fills these after the base read. UpdateCoords maps each
 * vertex through Convert after the base mapping. The setters for the points and the fill colour
 * raise the appearance-change notification.
 */
using C1.Win.Document.Util;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal abstract class PolygonAnnotationBase : MarkupAnnotation
  {
    internal static readonly Color c_DefFillColor = Color.Transparent;
    private Color _fillColor = PolygonAnnotationBase.c_DefFillColor;
    private IList<PointF> _points;
    /// <summary>
    /// Extends the markup base names with the two keys that this base reads itself.
    /// </summary>
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>((IEnumerable<string>)MarkupAnnotation.s_KnownProps)
    {
      "Vertices",
      "IC"
    };

    public PolygonAnnotationBase()
    {
      // New instances start black with a 2-unit border, while GetDefColor reports Transparent as
      // the default colour.
      m_Color = (Color) Color.Black;
      Border.mi_Width = 2f;
    }

    private protected override Color GetDefColor()
    {
      return (Color) Color.Transparent;
    }

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override void UpdateCoords()
    {
      base.UpdateCoords();
      // With no vertex list there is nothing to convert; an empty list simply skips the loop.
      if (_points == null)
        return;
      for (int index = 0; index < _points.Count; ++index)
        _points[index] = Convert(_points[index]);
    }

    internal override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      float[] numArray;
      // Values come in x,y pairs. For example, [0,0,10,5] gives the points (0,0) and (10,5). An
      // odd count is rejected and leaves _points as it was.
      if (pdh.TryGetFloatArray("Vertices", out numArray) && numArray.Length % 2 == 0)
      {
        // A fixed-size array backs the list, so elements can be replaced but not added or removed
        // through it.
        _points = (IList<PointF>) new PointF[numArray.Length / 2];
        for (int index = 0; index < _points.Count; ++index)
          _points[index] = new PointF(numArray[index * 2], numArray[index * 2 + 1]);
      }
      _fillColor = pdh.GetColor("IC", PolygonAnnotationBase.c_DefFillColor);
    }

    public Color FillColor
    {
      get
      {
        return _fillColor;
      }
      set
      {
        if (_fillColor == value)
          return;
        _fillColor = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public IList<PointF> Points
    {
      get
      {
        return _points;
      }
      set
      {
        // The comparison is by reference, so changing elements inside the same list raises no
        // notification.
        if (_points == value)
          return;
        _points = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public float LineWidth
    {
      get
      {
        return Border.Width;
      }
      set
      {
        Border.Width = value;
      }
    }

    public float[] LineDashPattern
    {
      get
      {
        return Border.DashPattern;
      }
      set
      {
        Border.DashPattern = value;
        // A null or empty pattern switches the border style to solid; any entries switch it to
        // dashed.
        Border.Style = value == null || value.Length == 0 ? BorderStyle.Solid : BorderStyle.Dashed;
      }
    }
  }
}

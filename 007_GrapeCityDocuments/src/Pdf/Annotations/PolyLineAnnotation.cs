/*
 * Represents an open polyline markup annotation. It adds a start and an end line-ending style to
 * the polygon base, and reads them from the two-name "LE" array after the base has read the
 * vertices, colours and border. Draw renders the vertex list as one open line under the annotation
 * transform. The fill for the line endings comes from the base FillColor, which is exposed again
 * as LineEndingsFillColor.
 */
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class PolyLineAnnotation : PolygonAnnotationBase
  {
    private const LineEndingStyle c_DefLineStartStyle = LineEndingStyle.None;
    private const LineEndingStyle c_DefLineEndStyle = LineEndingStyle.None;
    private LineEndingStyle _lineStartStyle;
    private LineEndingStyle _lineEndStyle;
    /// <summary>
    /// The known names are the base set plus "LE", so the line-ending array counts as handled by
    /// this type.
    /// </summary>
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>((IEnumerable<string>)PolygonAnnotationBase.s_KnownProps)
    {
      "LE"
    };

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override string GetPdfType()
    {
      return "PolyLine";
    }

    internal override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      string[] nameStrings;
      // The array must hold exactly two names, start then end. Any other length leaves both styles
      // at their current values, which are None after construction.
      if (!pdh.TryGetNameArray("LE", out nameStrings) || nameStrings.Length != 2)
        return;
      // When a name does not match an enum member, TryParse fails and assigns the enum's default
      // value to the field; the previous value is not kept.
      Enum.TryParse<LineEndingStyle>(nameStrings[0], out _lineStartStyle);
      Enum.TryParse<LineEndingStyle>(nameStrings[1], out _lineEndStyle);
    }

    internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
      Color color = PdfUtil.GetColor(Opacity, Color);
      // At least two points, a positive width and a colour still visible after opacity is applied
      // are all needed; otherwise nothing is drawn.
      if (Points == null || Points.Count <= 1 || LineWidth <= 0.0 || !color.IsVisible())
        return;
      // The caller's transform is saved and put back after drawing, so the annotation matrix m
      // does not carry over into later drawing.
      Matrix3x2 transform = graphics.GetTransform();
      graphics.SetTransform(m);
      // Points is an IList while DrawPdfLine takes a PointF[], so the vertices are copied into a
      // new array.
      PointF[] points = new PointF[Points.Count];
      Points.CopyTo(points, 0);
      graphics.DrawPdfLine(points, LineWidth, color, PdfUtil.FromPdfDashPattern(LineDashPattern, LineWidth), LineStartStyle, LineEndStyle, PdfUtil.GetColor(Opacity, FillColor));
      graphics.SetTransform(transform);
    }

    public LineEndingStyle LineStartStyle
    {
      get
      {
        return _lineStartStyle;
      }
      set
      {
        if (_lineStartStyle == value)
          return;
        _lineStartStyle = value;
      }
    }

    public LineEndingStyle LineEndStyle
    {
      get
      {
        return _lineEndStyle;
      }
      set
      {
        if (_lineEndStyle == value)
          return;
        _lineEndStyle = value;
      }
    }

    public Color LineEndingsFillColor
    {
      get
      {
        return FillColor;
      }
      set
      {
        FillColor = value;
      }
    }

    public PolyLineAnnotation()
    {
    }
  }
}

using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;

using FigureEnd = GrapeCity.Documents.Drawing.FigureEnd;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

namespace GrapeCity.Documents.Pdf.Annotations
{
  /// <summary>
  /// Closed outline annotation; adds the border-effect dictionary on top of the shared vertex, fill
  /// and border handling.
  /// </summary>
  internal class PolygonAnnotation : PolygonAnnotationBase
  {
    private BorderEffect _borderEffect;

    public PolygonAnnotation()
    {
      _borderEffect = new BorderEffect();
      _borderEffect.PropertyChanged += (PropertyChangedEventHandler)((s, pn) => {});
    }

    /// <summary>
    /// Extends the base set with "BE" so the border-effect entry is treated as handled by this
    /// type.
    /// </summary>
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>((IEnumerable<string>)PolygonAnnotationBase.s_KnownProps)
    {
      "BE"
    };

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override string GetPdfType()
    {
      return "Polygon";
    }

    internal override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      Spec.IPdfDictHolder pdh1;
      // A missing "BE" leaves the border effect at its constructor defaults.
      if (!pdh.TryGetDict("BE", out pdh1))
        return;
      _borderEffect.Read(pdh1);
    }

    internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
      Color color = PdfUtil.GetColor(Opacity, Color);
      Color fillColor = PdfUtil.GetColor(Opacity, FillColor);
      // At least two vertices are needed to draw a segment. The outline needs a positive width
      // and a visible colour, the interior a visible interior colour; with neither nothing is
      // drawn. The checks use the original colours: GetColor replaces their alpha.
      bool stroke = LineWidth > 0.0 && Color.IsVisible();
      if (Points == null || Points.Count <= 1 || !stroke && !FillColor.IsVisible())
        return;
      // The caller's transform is restored afterwards so later annotations are not drawn in this
      // one's coordinates.
      Matrix3x2 transform = graphics.GetTransform();
      graphics.SetTransform(m);
      using (PathEx path = graphics.CreatePath())
      {
        path.BeginFigure(Points[0]);
        for (int index = 1; index < Points.Count; ++index)
          path.AddLine(Points[index]);
        // Closing the figure joins the last vertex back to the first, which is what separates a
        // polygon from a polyline.
        path.EndFigure(FigureEnd.Closed);
        // The interior is filled first so the outline is drawn over its edge.
        if (FillColor.IsVisible())
          graphics.FillPath(path, fillColor);
        if (stroke)
          graphics.DrawPath(path, color, LineWidth, PdfUtil.FromPdfDashPattern(LineDashPattern, LineWidth));
      }
      graphics.SetTransform(transform);
    }

    public BorderEffect BorderEffect
    {
      get
      {
        return _borderEffect;
      }
    }
  }
}

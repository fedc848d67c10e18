/*
 * Draws a circle annotation as an ellipse filling its rectangle under the given transform, using
 * the inherited colors, line width and dash pattern, and restores the previous transform
 * afterward.
 */
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Util;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class CircleAnnotation : SquareAnnotation
  {
    internal override string GetPdfType()
    {
      return "Circle";
    }

    internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
      var oldT = graphics.GetTransform();
      graphics.SetTransform(m);

      var r = Rect;

      // Opacity is scaled to an alpha from 0 to 255 and rounded, so 0.5 gives 128; a zero alpha
      // skips both the fill and the stroke.
      int a = (int)(Opacity * 255f + 0.5);
      if (a > 0)
      {
        Color fillColor = Color.FromArgb(a, FillColor);
        Color borderColor = Color.FromArgb(a, Color);
        if (FillColor.IsVisible())
          graphics.FillEllipse(r, fillColor);
        if (LineWidth >= 0 && Color.IsVisible())
          graphics.DrawEllipse(r, borderColor, LineWidth, LineDashPattern.FromPdfDashPattern(LineWidth));
      }

      graphics.SetTransform(oldT);
    }
  }
}

/*
 * Represents a rectangle markup annotation drawn from its Rect. It first draws an optional
 * interior fill from "IC", then a border stroke using the border width and dash pattern, both
 * carrying the annotation opacity as alpha. A border-effect object, created in the constructor, is
 * filled from "BE" when present. New instances default to red with a 2-unit border.
 */
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class SquareAnnotation : MarkupAnnotation
  {
    internal static readonly Color c_DefFillColor = Color.Transparent;
    private BorderEffect _borderEffect;
    private Color _fillColor = SquareAnnotation.c_DefFillColor;
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>((IEnumerable<string>) MarkupAnnotation.s_KnownProps)
    {
      "IC",
      "BE"
    };

    public SquareAnnotation()
    {
      m_Color = Color.Red;
      Border.mi_Width = 2f;
      _borderEffect = new BorderEffect();
      _borderEffect.PropertyChanged += (PropertyChangedEventHandler) ((s, pn) => {});
    }

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      // A missing "IC" yields Transparent, so no interior is filled.
      _fillColor = pdh.GetColor("IC", SquareAnnotation.c_DefFillColor);
      Spec.IPdfDictHolder pdh1;
      if (!pdh.TryGetDict("BE", out pdh1))
        return;
      _borderEffect.Read(pdh1);
    }

    internal override string GetPdfType()
    {
      return "Square";
    }

    internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
      Matrix3x2 transform = graphics.GetTransform();
      graphics.SetTransform(m);
      RectangleF localRect = Rect;
      // Opacity is mapped to 0–255 with rounding: 0.5 gives 127.5 + 0.5 = 128. Any opacity that
      // rounds to 0 skips both the fill and the stroke.
      int alpha = (int) (Opacity * 255f + 0.5);
      if (alpha > 0)
      {
        // FromArgb replaces the colours' own alpha with the opacity alpha, which is why visibility
        // is tested on the original colours.
        Color c = Color.FromArgb(alpha, _fillColor);
        Color color = Color.FromArgb(alpha, Color);
        if (_fillColor.IsVisible())
          graphics.FillRectangle(localRect, c);
        // A width of 0 passes this test and is handed to DrawRectangle as it is.
        if ((double) LineWidth >= 0.0 && Color.IsVisible())
          graphics.DrawRectangle((C1.Win.Interop.Rect) localRect, color, (double) LineWidth, PdfUtil.FromPdfDashPattern(LineDashPattern, LineWidth));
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
        // A null or empty pattern makes the border solid; any entries make it dashed.
        Border.Style = value == null || value.Length == 0 ? BorderStyle.Solid : BorderStyle.Dashed;
      }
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
  }
}

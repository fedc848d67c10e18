/*
 * Describes an annotation border (width in points, style name, dash pattern and color) and draws
 * it as a rectangle, a single right edge, an underline or an inscribed circle on a C1Graphics.
 * Each drawing method first converts the width from points to device units with the graphics
 * resolution. Each one returns without drawing when the style is unknown, the color is invisible
 * or the width is not positive. Public setters raise property-change notifications when the value
 * changes, while SetWidth and AssignFrom write the fields without notifying.
 */
using System;
using System.Drawing;
using System.Linq;
using C1.Win.Document.Util;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class Border : NotifyObject
  {
    /// <summary>
    /// Fallback dash used by Draw and DrawCircle when the dashed style has no pattern; it is passed
    /// as is, without conversion to device units.
    /// </summary>
    internal static readonly float[] DefaultDashPattern = new float[] { 1f };
    internal float mi_Width = 1f;
    /// <summary>
    /// Style derives its enum value from this name through AnnotationBase.BorderStyleMap.
    /// </summary>
    internal string mi_StyleName = "S";
    internal float[] mi_DashPattern;
    internal Color mi_Color = Color.Black;

    /// <summary>
    /// Returns the area inside the border. The width in device units (1 point at resolution 96
    /// gives about 1.33) is cut from the bottom only for underline and from every side otherwise.
    /// When nothing would be drawn, the bounds come back unchanged.
    /// </summary>
    internal RectangleF GetInnerRect(C1Graphics g, RectangleF bounds)
    {
      var style = Style;
      if (style == BorderStyle.Unknown || !mi_Color.IsVisible() || mi_Width <= 0)
        return bounds;

      float w = mi_Width * g.Resolution / 72f;
      if (style == BorderStyle.Underline)
      {
        return new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height - w);
      }

      return RectangleF.Inflate(bounds, -w, -w);
    }

    /// <summary>
    /// Draws one vertical stroke of the given height downward from (x, y) for solid, beveled, inset
    /// and dashed styles; underline draws nothing here.
    /// </summary>
    internal void DrawRightSide(C1Graphics g, float x, float y, float height, Color? customColor = default)
    {
      var color = customColor ?? mi_Color;
      var style = Style;

      if (style == BorderStyle.Unknown || !color.IsVisible() || mi_Width <= 0)
        return;

      float w = mi_Width * g.Resolution / 72f;

      switch (style)
      {
        case BorderStyle.Solid:
        case BorderStyle.Beveled:
        case BorderStyle.Inset:
        case BorderStyle.Unknown:
          g.DrawLine(x, y, x, y + height, color, w);
          break;
        case BorderStyle.Dashed:
          g.DrawLine(x, y, x, y + height, color, w, mi_DashPattern.FromPdfDashPattern(w));
          break;
      }
    }

    internal void Draw(C1Graphics g, RectangleF bounds, Color? customColor = default)
    {
      var color = customColor ?? mi_Color;
      var style = Style;

      if (style == BorderStyle.Unknown || !color.IsVisible() || mi_Width <= 0)
        return;

      float width = mi_Width * g.Resolution / 72f;

      switch (style)
      {
        case BorderStyle.Solid:
        case BorderStyle.Beveled:
        case BorderStyle.Inset:
        case BorderStyle.Unknown:
          // Insetting by half the stroke width keeps the stroke, which is centered on the path,
          // entirely inside bounds.
          bounds.Inflate(-width / 2, -width / 2);
          g.DrawRectangle(bounds, color, width);
          break;
        case BorderStyle.Dashed:
          bounds.Inflate(-width / 2, -width / 2);
          if (mi_DashPattern == null || mi_DashPattern.Length == 0)
            g.DrawRectangle(bounds, color, width, DefaultDashPattern);
          else
            g.DrawRectangle(bounds, color, width, mi_DashPattern.FromPdfDashPattern(width));
          break;
        case BorderStyle.Underline:
          g.DrawLine(bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom, color, width);
          break;
      }
    }

    internal void DrawCircle(C1Graphics g, RectangleF bounds, Color? customColor = default)
    {
      var color = customColor ?? mi_Color;
      var style = Style;

      if (style == BorderStyle.Unknown || !color.IsVisible() || mi_Width <= 0)
        return;

      float w = mi_Width * g.Resolution / 72f;

      RectangleF r;
      // Picks the largest square centered in bounds, so a 100 by 60 box yields a 60 by 60 square
      // shifted 20 to the right; underline is drawn as a full circle too.
      if (bounds.Width > bounds.Height)
        r = new RectangleF(bounds.X + (bounds.Width - bounds.Height) / 2, bounds.Y, bounds.Height, bounds.Height);
      else
        r = new RectangleF(bounds.X, bounds.Y + (bounds.Height - bounds.Width) / 2, bounds.Width, bounds.Width);

      switch (style)
      {
        case BorderStyle.Solid:
        case BorderStyle.Beveled:
        case BorderStyle.Inset:
        case BorderStyle.Underline:
        case BorderStyle.Unknown:
          r.Inflate(-w / 2, -w / 2);
          g.DrawEllipse(r, color, w);
          break;
        case BorderStyle.Dashed:
          r.Inflate(-w / 2, -w / 2);
          if (mi_DashPattern == null || mi_DashPattern.Length == 0)
            g.DrawEllipse(r, color, w, DefaultDashPattern);
          else
            g.DrawEllipse(r, color, w, mi_DashPattern.FromPdfDashPattern(w));
          break;
      }
    }

    internal void SetWidth(float value)
    {
      mi_Width = value;
    }

    internal string StyleName
    {
      get => mi_StyleName;
      set
      {
        if (mi_StyleName == value)
          return;
        mi_StyleName = value;
        OnPropertyChanged(nameof(StyleName));
      }
    }

    public void AssignFrom(Border source)
    {
      mi_Width = source.mi_Width;
      mi_StyleName = source.mi_StyleName;
      // The dash array is copied so the two borders do not share it.
      mi_DashPattern = source.mi_DashPattern?.ToArray();
      mi_Color = source.mi_Color;
    }

    public float Width
    {
      get => mi_Width;
      set
      {
        if (mi_Width == value)
          return;
        mi_Width = value;
        OnPropertyChanged(nameof(Width));
      }
    }

    public BorderStyle Style
    {
      get => AnnotationBase.BorderStyleMap.FromObj(mi_StyleName);
      // Unknown is rejected with ArgumentException; other values are mapped to a name and stored
      // through StyleName, which notifies only when the name changes.
      set
      {
        if (value == BorderStyle.Unknown)
          throw new ArgumentException();
        StyleName = (string)AnnotationBase.BorderStyleMap.ToObj(value);
      }
    }

    public float[] DashPattern
    {
      get => mi_DashPattern;
      set
      {
        // Arrays compare by reference, so assigning an equal copy still notifies, and editing the
        // stored array in place notifies nothing.
        if (mi_DashPattern == value)
          return;
        mi_DashPattern = value;
        OnPropertyChanged(nameof(DashPattern));
      }
    }

    public Color Color
    {
      get => mi_Color;
      set
      {
        if (mi_Color == value)
          return;
        mi_Color = value;
        OnPropertyChanged(nameof(Color));
      }
    }
  }
}

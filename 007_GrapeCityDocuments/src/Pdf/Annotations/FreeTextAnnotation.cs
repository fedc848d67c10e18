/*
 * Represents a free text annotation. Read adds the DA, Q, DS, CL, LE and RD entries to the markup
 * ones, and UpdateCoords converts the callout points and text offsets along with the base
 * coordinates. Draw shrinks the rectangle by the RD offsets, fills it with the annotation color
 * and strokes it with the text color parsed from the default appearance string. It then renders
 * rich text or plain contents inside the box, and finally the callout line. Line width and dash
 * pattern are stored in the shared Border.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using C1.Win.Document.Util;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using Pen = GrapeCity.Documents.Drawing.Pen;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class FreeTextAnnotation : MarkupAnnotation
  {
    internal const VariableTextJustification c_DefJustification = VariableTextJustification.LeftJustified;
    internal const float c_DefLineWidth = 1f;
    internal const LineEndingStyle c_DefLineEndStyle = LineEndingStyle.None;

    private string _defaultAppearanceString;
    private string _styleString;
    private VariableTextJustification _justification;
    private PointF[] _calloutLine;
    private LineEndingStyle _lineEndStyle;
    private Offsets? _textOffsets;

    /// <summary>
    /// Copies the markup keys and adds the entries this type reads itself.
    /// </summary>
    private protected static new readonly HashSet<string> s_KnownProps = new HashSet<string>(
      MarkupAnnotation.s_KnownProps)
    {
      "Q", // 12.5.6.6 Free Text Annotations (PDF 1.3)
      "DS",
      "IT",
      "CL",
      "LE",
      "DA", // 12.7.3.3 Variable Text
      "RD", // ISO 32000-2:2020 Table 176 - Additional entries specific to a free text annotation
    };

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    /// <summary>
    /// Runs after the base conversion and rewrites the callout points and text offsets in place
    /// through Convert; null values are left alone.
    /// </summary>
    internal override void UpdateCoords()
    {
      base.UpdateCoords();

      if (_calloutLine != null)
      {
        for (int i = 0; i < _calloutLine.Length; i++)
        {
          _calloutLine[i] = Convert(_calloutLine[i]);
        }
      }

      if (_textOffsets != null)
      {
        _textOffsets = Convert(_textOffsets.Value);
      }
    }

    internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);

      _defaultAppearanceString = pdh.GetString("DA", null);

      // The Q integer is cast straight to the enum, with left justification when Q is absent.
      _justification = (VariableTextJustification)pdh.GetInt("Q", (int)c_DefJustification);
      _styleString = pdh.GetString("DS", null);

      // Four numbers give a two-point callout and six give a three-point one; any other length
      // leaves the callout as it was.
      if (pdh.TryGetFloatArray("CL", out var a))
      {
        if (a.Length == 4)
        {
          _calloutLine = new[]
          {
            new PointF(a[0], a[1]),
            new PointF(a[2], a[3]),
          };
        }
        else if (a.Length == 6)
        {
          _calloutLine = new[]
          {
            new PointF(a[0], a[1]),
            new PointF(a[2], a[3]),
            new PointF(a[4], a[5]),
          };
        }
      }

      _lineEndStyle = pdh.GetEnum<LineEndingStyle>("LE", c_DefLineEndStyle);
      // RD stays null when absent, so Draw uses the full rectangle.
      _textOffsets = pdh.GetOffsets("RD", default(Offsets?));
    }

    internal override string GetPdfType()
    {
      return "FreeText";
    }

    private protected override Color GetDefColor()
    {
      return Color.Transparent;
    }

    internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
      var oldT = graphics.GetTransform();
      graphics.SetTransform(m);

      // The fill color is the annotation color with opacity applied. The text color below comes
      // from the DA string, defaults to black, and also strokes the border and the callout.
      var color = PdfUtil.GetColor(m_Opacity, Color);
      var format = new C1TextFormat2()
      {
        Font = FieldWriter.c_DefFont,
        FontSize = 0,
        ForeColor = Color.Black.ToC1Color()
      };

      // Lets the default appearance string override the starting font, size and black color in
      // format.
      ParseAppearanceString(DefaultAppearanceString, format, true);
      var textColor = PdfUtil.GetColor(m_Opacity, format.ForeColor.FromC1Color());
      format.ForeColor = textColor.ToC1Color();

      var borderPen = new Pen(textColor, LineWidth) { DashPattern = LineDashPattern.FromPdfDashPattern(LineWidth) };

      var r = Rect;

      // The RD offsets shrink the box from each side; for example, a 100 by 50 rectangle with all
      // offsets 5 becomes 90 by 40, starting at X+5, Y+5.
      if (_textOffsets != null)
      {
        var o = _textOffsets.Value;
        r.X += o.Left;
        r.Y += o.Top;
        r.Width -= o.Left + o.Right;
        r.Height -= o.Top + o.Bottom;
      }

      if (Color.IsVisible())
      {
        graphics.FillRectangle(r, color);
      }

      graphics.DrawRectangle(r, borderPen);

      // The text sits inside the stroke plus one unit of padding, so with a line width of 2 each
      // side moves in by 2.
      var r2 = RectangleF.Inflate(r, -(LineWidth / 2f + 1), -(LineWidth / 2f + 1));
      // Rich text, when present, takes precedence over Contents and is styled by the DS string.
      if (!string.IsNullOrEmpty(RichText))
      {
        graphics.DrawRichText(r2, RichText, _styleString);
      }
      else
      {
        graphics.DrawText(Contents, r2, Justification, format);
      }

      if (_calloutLine != null)
      {
        // Only callouts of two or three points are drawn, so an empty array accepted by
        // CalloutLine draws nothing.
        if (_calloutLine.Length == 2 || _calloutLine.Length == 3)
        {
          graphics.DrawPdfLine(_calloutLine, LineWidth, textColor, LineDashPattern.FromPdfDashPattern(LineWidth),
            LineEndStyle, LineEndingStyle.None, color);
        }
      }

      graphics.SetTransform(oldT);
    }

    public Offsets? TextOffsets
    {
      get => _textOffsets;
      set
      {
        if (_textOffsets == value)
          return;
        _textOffsets = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    /// <summary>
    /// Exposes the base Opacity publicly without changing its behavior.
    /// </summary>
    public new float Opacity
    {
      get => base.Opacity;
      set => base.Opacity = value;
    }

    public string DefaultAppearanceString
    {
      get => _defaultAppearanceString;
      set
      {
        if (_defaultAppearanceString == value)
          return;
        _defaultAppearanceString = value;
        OnAppearancePropertyChanged();
      }
    }

    public VariableTextJustification Justification
    {
      get => _justification;
      set
      {
        if (_justification == value)
          return;
        _justification = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public new Color Color
    {
      get => base.Color;
      set => base.Color = value;
    }

    public string StyleString
    {
      get => _styleString;
      set
      {
        if (_styleString == value)
          return;
        _styleString = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public PointF[] CalloutLine
    {
      get => _calloutLine;
      set
      {
        if (_calloutLine == value)
          return;

        // Accepts null, an empty array, or two or three points; any other length throws
        // ArgumentException, and assigning the same array instance does nothing.
        if (value == null || value.Length == 0 || value.Length == 2 || value.Length == 3)
        {
          _calloutLine = value;
          OnPropertyAffectingAppearanceChanged();
          return;
        }

        throw new System.ArgumentException(nameof(CalloutLine));
      }
    }

    /// <summary>
    /// Stored in Border, whose setter raises its own change notification.
    /// </summary>
    public float LineWidth
    {
      get => Border.Width;
      set => Border.Width = value;
    }

    public float[] LineDashPattern
    {
      get => Border.DashPattern;
      // Setting a pattern also switches the border style: null or empty makes it Solid, and
      // anything else makes it Dashed.
      set
      {
        Border.DashPattern = value;
        Border.Style = value == null || value.Length == 0 ? BorderStyle.Solid : BorderStyle.Dashed;
      }
    }

    public LineEndingStyle LineEndStyle
    {
      get => _lineEndStyle;
      set
      {
        if (_lineEndStyle == value)
          return;
        _lineEndStyle = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }
  }
}

/*
 * Holds the current PDF graphics and text state as public mutable fields, each with a c_Def
 * constant that ResetToDefault restores. The static maps turn PDF cap and join styles into the
 * drawing library's pen values. CreateGlyphStrokePen combines those maps with the width, miter and
 * dash fields to build a pen scaled for glyph outlines. TryGetStrokeColor and TryGetNonstrokeColor
 * fold the matching alpha into the color decode. AssignFrom and ResetToDefault list every field by
 * hand, so a new field must be added to both, while Clone copies all fields by itself.
 */
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Text;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using System.Numerics;
using Font = GrapeCity.Documents.Pdf.Text.Font;
using Pen = GrapeCity.Documents.Drawing.Pen;

namespace GrapeCity.Documents.Pdf.Graphics
{
  internal class GraphicsState
  {
    /// <summary>
    /// CreateGlyphStrokePen indexes this map directly, so a LineCapStyle with no entry here throws
    /// KeyNotFoundException, and only these three values can reach a pen.
    /// </summary>
    public static readonly Dictionary<LineCapStyle, PenLineCap> PdfCapStyleToDrawingCapStyle =
      new Dictionary<LineCapStyle, PenLineCap>()
      {
        { LineCapStyle.Butt, PenLineCap.Flat},
        { LineCapStyle.Round, PenLineCap.Round},
        { LineCapStyle.ProjectingSquare, PenLineCap.Square}
      };

    /// <summary>
    /// Join-style counterpart of the cap map, indexed the same way in CreateGlyphStrokePen and
    /// throwing the same KeyNotFoundException for unmapped values.
    /// </summary>
    public static readonly Dictionary<LineJoinStyle, PenLineJoin> PdfJoinStyleToDrawingJoinStyle =
      new Dictionary<LineJoinStyle, PenLineJoin>()
      {
        { LineJoinStyle.Bevel, PenLineJoin.Bevel},
        { LineJoinStyle.Miter, PenLineJoin.Miter},
        { LineJoinStyle.Round, PenLineJoin.Round}
      };

    /// <summary>
    /// These defaults are what ResetToDefault restores; the field initializers further down use
    /// only some of them.
    /// </summary>
    public static readonly Matrix3x2 c_DefMatrix = Matrix3x2.Identity;
    public const float c_DefLineWidth = 1;
    public const LineCapStyle c_DefLineCapStyle = LineCapStyle.Butt;
    public const LineJoinStyle c_DefLineJoinStyle = LineJoinStyle.Miter;
    public const float c_DefMiterLimit = 10;
    /// <summary>
    /// A const of array type can only be null, so the default state has no dash pattern and
    /// CreateGlyphStrokePen draws a solid line.
    /// </summary>
    public const float[] c_DefLineDashPattern = null;
    public const float c_DefLineDashPhase = 0;
    public const BlendMode c_DefBlendMode = BlendMode.Normal;
    public const float c_DefStrokeAlpha = 1;
    public const float c_DefNonstrokeAlpha = 1;
    public static readonly ColorSpace.ColorBase c_DefStrokeColor = DeviceGray.Color.Black;
    public static readonly ColorSpace.ColorBase c_DefNonstrokeColor = DeviceGray.Color.Black;

    public const TextRenderingMode c_DefTextRenderingMode = TextRenderingMode.Fill;
    public const RenderingIntent c_DefRenderingIntent = RenderingIntent.RelativeColorimetric;
    public const float c_DefFlatnessTolerance = 0;
    public const float c_DefSmoothnessTolerance = 1;
    public const bool c_DefApplyOverprint = false;
    public const bool c_DefApplyNonStrokeOverprint = false;
    public const bool c_DefAutomaticStrokeAdjustment = false;
    public const bool c_DefTextKnockout = true;
    public const int c_DefOverprintMode = 0;

    public static readonly GraphicsStateParams.Function c_DefBlackGenerationFunction = GraphicsStateParams.Function.Default;
    public static readonly GraphicsStateParams.Function c_DefUndercolorRemovalFunction = GraphicsStateParams.Function.Default;
    public static readonly GraphicsStateParams.FunctionArray c_DefTransferFunction = GraphicsStateParams.FunctionArray.Default;
    public static readonly SoftMaskBase c_DefSoftMask = SoftMaskBase.None;

    public const string c_DefFontName = null;
    /// <summary>
    /// -1 marks a font size that has not been set; CreateGlyphStrokePen divides by FontSize, so
    /// with this value the pen width comes out negative.
    /// </summary>
    public const float c_DefFontSize = -1;
    public const float c_DefTextCharacterSpacing = 0;
    public const float c_DefTextWordSpacing = 0;
    /// <summary>
    /// Horizontal scaling is kept as a percentage, so 100 means unscaled.
    /// </summary>
    public const float c_DefTextHorizontalScaling = 100;
    public const float c_DefTextLeading = 0;
    public static readonly Matrix3x2 c_DefTextMatrix = Matrix3x2.Identity;
    public static readonly Matrix3x2 c_DefTextLineMatrix = Matrix3x2.Identity;
    public const float c_DefTextRise = 0;

    public Matrix3x2 Matrix = c_DefMatrix;
    public float LineWidth = c_DefLineWidth;
    /// <summary>
    /// LineCapStyle, LineJoinStyle, BlendMode and TextRenderingMode have no initializer, so a new
    /// instance holds each enum's zero value rather than its c_Def constant until ResetToDefault
    /// runs.
    /// </summary>
    public LineCapStyle LineCapStyle;
    public LineJoinStyle LineJoinStyle;
    public float MiterLimit = c_DefMiterLimit;
    /// <summary>
    /// Starts null, matching c_DefLineDashPattern; AssignFrom and Clone share this array with the
    /// source rather than copying its contents.
    /// </summary>
    public float[] LineDashPattern;
    public float LineDashPhase = c_DefLineDashPhase;
    public BlendMode BlendMode;
    public SoftMaskBase SoftMask = c_DefSoftMask;
    public float StrokeAlpha = c_DefStrokeAlpha;
    public float NonstrokeAlpha = c_DefNonstrokeAlpha;
    public ColorSpace.ColorBase StrokeColor = c_DefStrokeColor;
    public ColorSpace.ColorBase NonstrokeColor = c_DefNonstrokeColor;
    public RenderingIntent RenderingIntent = c_DefRenderingIntent;
    public float FlatnessTolerance = c_DefFlatnessTolerance;
    public float SmoothnessTolerance = c_DefSmoothnessTolerance;
    public bool AutomaticStrokeAdjustment;
    public bool TextKnockout = c_DefTextKnockout;
    public bool ApplyOverprint;
    public bool ApplyNonStrokeOverprint;
    public int OverprintMode;
    public GraphicsStateParams.Function BlackGenerationFunction = c_DefBlackGenerationFunction;
    public GraphicsStateParams.Function UndercolorRemovalFunction = c_DefUndercolorRemovalFunction;
    public GraphicsStateParams.FunctionArray TransferFunction = c_DefTransferFunction;

    /// <summary>
    /// Text-state fields follow: FontSize starts at the -1 sentinel, and Font and FontName start
    /// null.
    /// </summary>
    public float FontSize = c_DefFontSize;
    public Font Font;
    public string FontName;
    public float TextCharacterSpacing;
    public float TextWordSpacing;
    public float TextHorizontalScaling = c_DefTextHorizontalScaling;
    public Matrix3x2 TextMatrix = c_DefTextMatrix;
    public Matrix3x2 TextLineMatrix = c_DefTextLineMatrix;
    public float TextLeading;
    public TextRenderingMode TextRenderingMode;
    public float TextRise = c_DefTextRise;

    /// <summary>
    /// Builds a new pen for stroking glyph outlines in the given color. It takes cap, join, miter
    /// limit and dash phase from this state, rescales dash lengths by the line width, and sizes the
    /// width against FontSize.
    /// </summary>
    public Pen CreateGlyphStrokePen(Color c)
    {
      var pen = new Pen(c);

      // Both lookups throw for enum values missing from the static maps, for example a style cast
      // from an out-of-range integer.
      pen.LineCap = PdfCapStyleToDrawingCapStyle[LineCapStyle];
      pen.LineJoin = PdfJoinStyleToDrawingJoinStyle[LineJoinStyle];
      pen.MiterLimit = MiterLimit;

      pen.DashOffset = LineDashPhase;

      // A null or empty pattern gives a solid pen; only a non-empty one sets the pen's dash array.
      if (LineDashPattern != null && LineDashPattern.Length > 0)
      {
        // Writing into a new array leaves the state's own LineDashPattern untouched, which matters
        // because that array can be shared with other states.
        float[] pattern = new float[LineDashPattern.Length];
        // Dash lengths are divided by the line width, floored at 1 so thin lines never stretch
        // them: pattern [6, 3] with LineWidth 2 becomes [3, 1.5], while with LineWidth 0.5 it
        // stays [6, 3].
        var w = System.Math.Max(1, LineWidth);
        for (int i = 0; i < pattern.Length; i++)
        {
          pattern[i] = LineDashPattern[i] / w;
        }
        pen.DashPattern = pattern;
      }
      else
        pen.DashStyle = DashStyle.Solid;

      // Width is LineWidth relative to FontSize, times 0.25: LineWidth 1 at FontSize 12 gives
      // about 0.0208. A FontSize of 0 gives infinity under float division, and the -1 default
      // gives a negative width.
      pen.Width = LineWidth / FontSize * 0.25f;

      return pen;
    }

    /// <summary>
    /// Turns NonstrokeColor into a drawing color whose alpha byte comes from NonstrokeAlpha;
    /// whether decoding succeeds is left to the color's TryDecodeColor.
    /// </summary>
    public bool TryGetNonstrokeColor(out Color c)
    {
      float alpha = NonstrokeAlpha;
      // For alpha in 0..1 this rounds to the nearest byte: 1 gives 255.5, which truncates to 255,
      // and 0.5 gives 128.
      byte ialpha = (byte)(alpha * 255 + 0.5f);
      return NonstrokeColor.TryDecodeColor(ialpha, out c);
    }

    /// <summary>
    /// Stroke counterpart of TryGetNonstrokeColor, using StrokeColor and StrokeAlpha with the same
    /// rounding.
    /// </summary>
    public bool TryGetStrokeColor(out Color c)
    {
      float alpha = StrokeAlpha;
      byte ialpha = (byte)(alpha * 255 + 0.5f);
      return StrokeColor.TryDecodeColor(ialpha, out c);
    }

    /// <summary>
    /// Copies every field from source one by one. Reference-typed values such as the dash array,
    /// colors, font, functions and soft mask end up shared by both states. Being virtual, it lets
    /// derived classes extend the copy to their own fields.
    /// </summary>
    public virtual void AssignFrom(GraphicsState source)
    {
      Matrix = source.Matrix;
      LineWidth = source.LineWidth;
      LineCapStyle = source.LineCapStyle;
      LineJoinStyle = source.LineJoinStyle;
      MiterLimit = source.MiterLimit;
      LineDashPattern = source.LineDashPattern;
      LineDashPhase = source.LineDashPhase;
      BlendMode = source.BlendMode;
      StrokeAlpha = source.StrokeAlpha;
      NonstrokeAlpha = source.NonstrokeAlpha;
      StrokeColor = source.StrokeColor;
      NonstrokeColor = source.NonstrokeColor;
      RenderingIntent = source.RenderingIntent;
      FlatnessTolerance = source.FlatnessTolerance;
      SmoothnessTolerance = source.SmoothnessTolerance;
      AutomaticStrokeAdjustment = source.AutomaticStrokeAdjustment;
      TextKnockout = source.TextKnockout;
      ApplyOverprint = source.ApplyOverprint;
      ApplyNonStrokeOverprint = source.ApplyNonStrokeOverprint;
      OverprintMode = source.OverprintMode;
      BlackGenerationFunction = source.BlackGenerationFunction;
      UndercolorRemovalFunction = source.UndercolorRemovalFunction;
      TransferFunction = source.TransferFunction;
      SoftMask = source.SoftMask;

      Font = source.Font;
      FontName = source.FontName;
      FontSize = source.FontSize;
      TextCharacterSpacing = source.TextCharacterSpacing;
      TextWordSpacing = source.TextWordSpacing;
      TextHorizontalScaling = source.TextHorizontalScaling;
      TextLeading = source.TextLeading;
      TextRenderingMode = source.TextRenderingMode;
      TextRise = source.TextRise;
      TextMatrix = source.TextMatrix;
      TextLineMatrix = source.TextLineMatrix;
    }

    /// <summary>
    /// Shallow copy via MemberwiseClone: every field, including any declared by a derived class, is
    /// copied and the runtime type is kept. Arrays and other reference-typed values stay shared
    /// with the original.
    /// </summary>
    public virtual GraphicsState Clone()
    {
      return (GraphicsState)this.MemberwiseClone();
    }

    /// <summary>
    /// Restores every field to its c_Def constant, including the enum fields that the initializers
    /// leave at zero. Font has no such constant and is cleared to null.
    /// </summary>
    public virtual void ResetToDefault()
    {
      Matrix = c_DefMatrix;
      LineWidth = c_DefLineWidth;
      LineCapStyle = c_DefLineCapStyle;
      LineJoinStyle = c_DefLineJoinStyle;
      MiterLimit = c_DefMiterLimit;
      LineDashPattern = c_DefLineDashPattern;
      LineDashPhase = c_DefLineDashPhase;
      BlendMode = c_DefBlendMode;
      StrokeAlpha = c_DefStrokeAlpha;
      NonstrokeAlpha = c_DefNonstrokeAlpha;
      StrokeColor = c_DefStrokeColor;
      NonstrokeColor = c_DefNonstrokeColor;
      RenderingIntent = c_DefRenderingIntent;
      FlatnessTolerance = c_DefFlatnessTolerance;
      SmoothnessTolerance = c_DefSmoothnessTolerance;
      AutomaticStrokeAdjustment = c_DefAutomaticStrokeAdjustment;
      TextKnockout = c_DefTextKnockout;
      ApplyOverprint = c_DefApplyOverprint;
      ApplyNonStrokeOverprint = c_DefApplyNonStrokeOverprint;
      OverprintMode = c_DefOverprintMode;
      BlackGenerationFunction = c_DefBlackGenerationFunction;
      UndercolorRemovalFunction = c_DefUndercolorRemovalFunction;
      TransferFunction = c_DefTransferFunction;
      SoftMask = c_DefSoftMask;

      Font = null;
      FontName = c_DefFontName;
      FontSize = c_DefFontSize;
      TextCharacterSpacing = c_DefTextCharacterSpacing;
      TextWordSpacing = c_DefTextWordSpacing;
      TextHorizontalScaling = c_DefTextHorizontalScaling;
      TextLeading = c_DefTextLeading;
      TextRenderingMode = c_DefTextRenderingMode;
      TextRise = c_DefTextRise;
      TextMatrix = c_DefTextMatrix;
      TextLineMatrix = c_DefTextLineMatrix;
    }
  }
}

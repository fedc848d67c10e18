/*
 * Interprets a PDF content stream one operator at a time, keeping a graphics state, a current path
 * and a clip count, and passes drawing events to overridable hooks. Operator callbacks from the
 * base class update m_CurrentGraphicsState or m_CurrentPath. Painting operators then call DrawPath
 * and clear the path, text operators move the text matrices and call ShowText, and XObject and
 * shading operators look up resources and call ProcessImage, ProcessShading or ProcessFormXObject.
 * Do seeds the state with the user-to-device matrix and starts enumeration. A form XObject runs
 * Enumerate again on a nested reader and restores the saved enumerator, resources and graphics
 * state afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Graphics.Patterns;
using GrapeCity.Documents.Pdf.Graphics.Shadings;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Text;
using ResourceDictionary = GrapeCity.Documents.Pdf.Graphics.ResourceDictionary;
using ColorSpaces = GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using Font = GrapeCity.Documents.Pdf.Text.Font;
using Pen = GrapeCity.Documents.Drawing.Pen;
using DashStyle = GrapeCity.Documents.Drawing.DashStyle;
using FillMode = GrapeCity.Documents.Drawing.FillMode;
using Color = System.Drawing.Color;

namespace GrapeCity.Documents.Pdf.Parser
{
  internal abstract class ContentStreamProcessor : ContentStreamProcessorBase, IResourceProvider
  {
    /// <summary>
    /// Maps (x, y) to (x, 1 - y), which flips the unit square top to bottom. For example, (0, 0)
    /// becomes (0, 1) and (0, 1) becomes (0, 0).
    /// </summary>
    public static readonly Matrix3x2 c_ImageMatrix =
      new Matrix3x2(1, 0, 0, -1, 0, 1);

    /// <summary>
    /// Extends the shared graphics state with two values that must travel with save and restore:
    /// the content-only transform and the number of clip paths pushed so far.
    /// </summary>
    public class GraphicsState : Graphics.GraphicsState
    {
      /// <summary>
      /// Holds only the matrices concatenated by cm operators and form XObjects, starting from
      /// identity. Matrix receives the same products but starts from the user-to-device matrix, so
      /// the two differ by exactly that starting matrix.
      /// </summary>
      public Matrix3x2 Transform;
      /// <summary>
      /// Counts clip paths pushed while this state was current. RestoreGraphicsState compares it
      /// with the popped state to know how many PopClipPath calls balance the stack.
      /// </summary>
      public int ClipPathCount;

      /// <summary>
      /// Builds [FontSize*Th/100, 0; 0, FontSize; 0, Rise] and multiplies it by TextMatrix and then
      /// Matrix. Because System.Numerics uses row vectors, the result applies font scaling first
      /// and device mapping last. For example, size 12 with Th = 50, no rise and identity matrices
      /// gives M11 = 6 and M22 = 12.
      /// </summary>
      public Matrix3x2 GetTextRenderingMatrix()
      {
        Matrix3x2 textRenderingMatrix =
          Matrix3x2.Identity;
        textRenderingMatrix.M11 =
          FontSize * TextHorizontalScaling / 100.0f;
        textRenderingMatrix.M22 = FontSize;
        textRenderingMatrix.M32 = TextRise;
        textRenderingMatrix =
          Matrix3x2.Multiply(textRenderingMatrix, TextMatrix);
        textRenderingMatrix =
          Matrix3x2.Multiply(textRenderingMatrix, Matrix);
        return textRenderingMatrix;
      }

      /// <summary>
      /// Returns true only when the stroke color is a colored or uncolored pattern color whose
      /// pattern is a tiling pattern. Shading patterns and plain colors give false.
      /// </summary>
      public bool IsStrokeColorUsesTilingPattern()
      {
        Graphics.ColorSpaces.Pattern.Color cc = StrokeColor as Graphics.ColorSpaces.Pattern.Color;
        if(cc != null)
          return cc.Pattern is TilingPattern;
        Graphics.ColorSpaces.UncoloredPattern.Color cc2 = StrokeColor as Graphics.ColorSpaces.UncoloredPattern.Color;
        if(cc2 != null)
          return cc2.Pattern is TilingPattern;
        return false;
      }

      /// <summary>
      /// Same test as the stroke variant, applied to the nonstroke (fill) color.
      /// </summary>
      public bool IsNonStrokeColorUsesTilingPattern()
      {
        Graphics.ColorSpaces.Pattern.Color cc = NonstrokeColor as Graphics.ColorSpaces.Pattern.Color;
        if (cc != null)
          return cc.Pattern is TilingPattern;
        Graphics.ColorSpaces.UncoloredPattern.Color cc2 = NonstrokeColor as Graphics.ColorSpaces.UncoloredPattern.Color;
        if (cc2 != null)
          return cc2.Pattern is TilingPattern;
        return false;
      }

      /// <summary>
      /// Besides the base defaults, clears the transform to identity and the clip count to zero, so
      /// a fresh run starts with no clips outstanding.
      /// </summary>
      public override void ResetToDefault()
      {
        base.ResetToDefault();
        Transform = Matrix3x2.Identity;
        ClipPathCount = 0;
      }

      /// <summary>
      /// Copies the two extra fields only when the source is this derived type; a plain base state
      /// leaves Transform and ClipPathCount unchanged.
      /// </summary>
      public override void AssignFrom(Graphics.GraphicsState source)
      {
        base.AssignFrom(source);
        GraphicsState g = source as GraphicsState;
        if (g != null)
        {
          Transform = g.Transform;
          ClipPathCount = g.ClipPathCount;
        }
      }
    }

    /// <summary>
    /// Records the path under construction as a list of subpaths in user space. Painting and
    /// clipping operators read it, and painting operators clear it.
    /// </summary>
    internal class Path
    {
      public List<SubPath> SubPaths = new List<SubPath>();

      /// <summary>
      /// Replays every subpath into a PathBuilder and asks the built path for its bounds under the
      /// given transform. A path with no subpaths returns RectangleF.Empty without building
      /// anything.
      /// </summary>
      public RectangleF GetBounds(Matrix3x2 transform)
      {
        if (SubPaths.Count <= 0)
          return RectangleF.Empty;

        PathBuilder pb = new PathBuilder(SubPaths.Count, false);
        foreach (SubPath sp in SubPaths)
        {
          pb.BeginFigure(sp.X, sp.Y);
          foreach (PathSegment seg in sp.Segments)
          {
            seg.AddToPathBuilder(pb);
          }
          pb.EndFigure(sp.Closed);
        }
        return pb.ToPath(FillMode.Alternate).GetBounds(transform);
      }

      /// <summary>
      /// Makes a deep copy, cloning each subpath and segment along with the current point. Callers
      /// that keep a path past the next Clear must use a copy, because Clear empties this same
      /// instance.
      /// </summary>
      public Path Clone()
      {
        Path p = new Path
        {
          _cx = _cx,
          _cy = _cy
        };
        foreach (SubPath sp in SubPaths)
        {
          p.SubPaths.Add(sp.Clone());
        }
        return p;
      }

      public void Clear()
      {
        SubPaths.Clear();
      }

      /// <summary>
      /// Current point, updated by each begin, line or curve. AppendBezier2 uses it as its first
      /// control point.
      /// </summary>
      private float _cx;
      private float _cy;

      /// <summary>
      /// When the last subpath is open and still has no segments, its start point is moved instead
      /// of adding a new subpath. Two moves in a row therefore leave one subpath starting at the
      /// second point.
      /// </summary>
      public void BeginSubPath(float x, float y)
      {
        _cx = x;
        _cy = y;
        SubPath sp = CurrentSubPath;
        if (sp != null && sp.Segments.Count <= 0)
        {
          sp.X = x;
          sp.Y = y;
          return;
        }
        SubPaths.Add(new SubPath
        {
          X = x,
          Y = y
        });
      }

      /// <summary>
      /// Does nothing when there is no open subpath, for example before any move or right after a
      /// close. The segment and the current point are both dropped in that case.
      /// </summary>
      public void AppendLine(float x, float y)
      {
        SubPath sp = CurrentSubPath;
        if (sp != null)
        {
          sp.Segments.Add(new LineSegment
          {
            X = x,
            Y = y
          });
          _cx = x;
          _cy = y;
        }
      }

      /// <summary>
      /// Cubic curve with explicit control points; x3, y3 become the new current point. Like
      /// AppendLine, it is ignored when no open subpath exists.
      /// </summary>
      public void AppendBezier1(float x1, float y1, float x2, float y2, float x3, float y3)
      {
        SubPath sp = CurrentSubPath;
        if (sp != null)
        {
          sp.Segments.Add(new BezierSegment
          {
            X1 = x1,
            Y1 = y1,
            X2 = x2,
            Y2 = y2,
            X3 = x3,
            Y3 = y3
          });
          _cx = x3;
          _cy = y3;
        }
      }

      /// <summary>
      /// The first control point is the current point, so a curve from (0,0) with (x2,y2,x3,y3) =
      /// (5,5,10,0) becomes control points (0,0),(5,5),(10,0).
      /// </summary>
      public void AppendBezier2(float x2, float y2, float x3, float y3)
      {
        AppendBezier1(_cx, _cy, x2, y2, x3, y3);
      }

      /// <summary>
      /// The second control point equals the end point, so x3, y3 is passed twice.
      /// </summary>
      public void AppendBezier3(float x1, float y1, float x3, float y3)
      {
        AppendBezier1(x1, y1, x3, y3, x3, y3);
      }

      /// <summary>
      /// Marks the last subpath closed. From then on CurrentSubPath returns null, so later segments
      /// are ignored until the next BeginSubPath.
      /// </summary>
      public void CloseSubPath()
      {
        SubPath sp = CurrentSubPath;
        if (sp != null)
        {
          sp.Closed = true;
        }
      }

      /// <summary>
      /// Builds four corners and closes them. For x=10, y=20, width=30, height=40 the points are
      /// (10,20), (40,20), (40,60) and (10,60). Since the subpath ends closed, a following line
      /// needs a new move first.
      /// </summary>
      public void AppendRectangle(float x, float y, float width, float height)
      {
        BeginSubPath(x, y);
        AppendLine(x + width, y);
        AppendLine(x + width, y + height);
        AppendLine(x, y + height);
        CloseSubPath();
      }

      /// <summary>
      /// Returns the last subpath only while it is still open. A null result is what makes append
      /// and close calls no-ops.
      /// </summary>
      public SubPath CurrentSubPath
      {
        get
        {
          if (SubPaths.Count <= 0)
            return null;
          SubPath sp = SubPaths[SubPaths.Count - 1];
          if (sp.Closed)
            return null;
          return sp;
        }
      }
    }

    /// <summary>
    /// Start point, closed flag and segments of one figure. Start point and flag map to BeginFigure
    /// and EndFigure when the path is built.
    /// </summary>
    internal class SubPath
    {
      public float X;
      public float Y;
      public bool Closed;
      public List<PathSegment> Segments = new List<PathSegment>();

      public SubPath Clone()
      {
        SubPath sp = new SubPath
        {
          X = X,
          Y = Y,
          Closed = Closed
        };
        foreach (PathSegment seg in Segments)
        {
          sp.Segments.Add(seg.Clone());
        }
        return sp;
      }
    }

    internal abstract class PathSegment
    {
      public abstract void AddToPathBuilder(PathBuilder pb);

      /// <summary>
      /// A memberwise copy is a full copy here, because the segment types shown hold only float
      /// fields.
      /// </summary>
      public virtual PathSegment Clone()
      {
        return (PathSegment)this.MemberwiseClone();
      }
    }

    internal class LineSegment : PathSegment
    {
      public float X;
      public float Y;

      public override void AddToPathBuilder(PathBuilder pb)
      {
        pb.AddLine(X, Y);
      }

      public override string ToString()
      {
        return string.Format("{0}; {1}", this.X, this.Y);
      }
    }

    internal class BezierSegment : PathSegment
    {
      public float X1;
      public float Y1;
      public float X2;
      public float Y2;
      public float X3;
      public float Y3;

      public override void AddToPathBuilder(PathBuilder pb)
      {
        pb.AddCubicBezier(new PointF(X1, Y1), new PointF(X2, Y2), new PointF(X3, Y3));
      }
    }

    /// <summary>
    /// Keeps the user-to-device matrix for Do, which seeds the graphics state and the shading and
    /// tiling base matrices from it. The resource dictionary is the one used for name lookups at
    /// the outer level.
    /// </summary>
    public ContentStreamProcessor(
      IContentStreamEnumerator enumerator,
      Matrix3x2 userToDeviceMatrix,
      ResourceDictionary resourceDictionary) : base(enumerator)
    {
      m_UserToDeviceMatrix = userToDeviceMatrix;
      m_ResourceDictionary = resourceDictionary;
    }

    /// <summary>
    /// Resources for the stream being read now. ProcessFormXObject swaps it for a form's own
    /// dictionary and restores it afterwards.
    /// </summary>
    protected ResourceDictionary m_ResourceDictionary;

    /// <summary>
    /// Outer dictionaries pushed while nested forms run, with the innermost last. GetFont and
    /// GetPattern search them from the end back to index 0 when the current dictionary has no
    /// match.
    /// </summary>
    protected readonly List<ResourceDictionary> m_ResourceDictionaryStack =
      new List<ResourceDictionary>();

    protected Matrix3x2 m_UserToDeviceMatrix;

    /// <summary>
    /// Base matrix for shadings. It is the user-to-device matrix at the top level and the form's
    /// combined matrix while a form XObject is drawn.
    /// </summary>
    protected Matrix3x2 m_ShadingInitialMatrix;

    protected Matrix3x2 m_TillingInitialMatrix;

    protected GraphicsState m_CurrentGraphicsState = new GraphicsState();
    /// <summary>
    /// Holds clones pushed by SaveGraphicsState. Restore pops one of them and replaces the current
    /// state object with it.
    /// </summary>
    protected Stack<GraphicsState> m_GraphicsStateStack = new Stack<GraphicsState>();

    protected Path m_CurrentPath = new Path();

    /// <summary>
    /// Forms currently being drawn. Adding a form that is already present means it is nested inside
    /// itself, and ProcessFormXObject skips it to stop endless recursion.
    /// </summary>
    private readonly HashSet<FormXObject> m_FormXObjectsInProgress = new HashSet<FormXObject>();

    /// <summary>
    /// Stores the resource name alongside the resolved font; font may be null when lookup failed,
    /// and the size is still applied.
    /// </summary>
    protected virtual void SetTextFontAndSize(
      string fontResourceName,
      Font font,
      float fontSize)
    {
      m_CurrentGraphicsState.FontName = fontResourceName;
      m_CurrentGraphicsState.Font = font;
      m_CurrentGraphicsState.FontSize = fontSize;
    }

    protected virtual void OnSetResourceColorSpace(
      string colorSpaceResourceName,
      ColorSpaces.ColorSpace colorSpace)
    {
    }

    protected virtual void OnSetColorSpaceColor(ColorSpaces.ColorSpace.ColorBase color)
    {
    }

    /// <summary>
    /// Device and Pattern names get a built-in initial color (black, or an empty pattern color).
    /// Any other name is looked up in the current resource dictionary only. If that lookup fails, a
    /// warning is logged and the color is left as it was. Only resource color spaces reach
    /// OnSetResourceColorSpace.
    /// </summary>
    protected virtual void SetColorSpace(string name, ref ColorSpaces.ColorSpace.ColorBase color)
    {
      switch (name)
      {
        case "DeviceGray":
          color = Graphics.ColorSpaces.DeviceGray.Color.Black;
          break;
        case "DeviceRGB":
          color = Graphics.ColorSpaces.DeviceRGB.Color.Black;
          break;
        case "DeviceCMYK":
          color = Graphics.ColorSpaces.DeviceCMYK.Color.Black;
          break;
        case "Pattern":
          color = Graphics.ColorSpaces.Pattern.Color.Empty;
          break;
        default:
          ColorSpaces.ColorSpace cs = m_ResourceDictionary.GetColorSpace(name);
          if (cs == null)
          {
            PdfDocument.ParserLog?.AddItem(
              new LogEntryContentStreamWarning(
                $"ColorSpace resource [{name}] not found."));
            return;
          }

          color = cs.GetDefaultColor();

          OnSetResourceColorSpace(name, cs);
          break;
      }
    }

    /// <summary>
    /// Reads operands through the color space of the color already set, passing this processor as
    /// the resource provider for names such as patterns. A null result leaves the color unchanged
    /// and fires no hook.
    /// </summary>
    protected virtual void SetColor1(ref ColorSpaces.ColorSpace.ColorBase color)
    {
      ColorSpaces.ColorSpace.ColorBase newColor =
        color.ColorSpace.ReadColor(m_Enumerator.Operands, this);
      if (newColor != null)
      {
        color = newColor;
        OnSetColorSpaceColor(color);
      }
    }

    /// <summary>
    /// Same steps as SetColor1; the two names come from the two different operator callbacks that
    /// reach it.
    /// </summary>
    protected virtual void SetColor2(ref ColorSpaces.ColorSpace.ColorBase color)
    {
      ColorSpaces.ColorSpace.ColorBase newColor =
        color.ColorSpace.ReadColor(m_Enumerator.Operands, this);
      if (newColor != null)
      {
        color = newColor;
        OnSetColorSpaceColor(color);
      }
    }


    /// <summary>
    /// Always uses DeviceGray whatever color space was set before. Unlike SetColor1, it does not
    /// call OnSetColorSpaceColor.
    /// </summary>
    protected virtual void SetColorGray(ref ColorSpaces.ColorSpace.ColorBase color)
    {
      ColorSpaces.ColorSpace.ColorBase newColor =
        ColorSpaces.ColorSpace.DeviceGray.ReadColor(m_Enumerator.Operands, this);
      if (newColor != null)
      {
        color = newColor;
      }
    }

    protected virtual void SetColorRGB(ref ColorSpaces.ColorSpace.ColorBase color)
    {
      ColorSpaces.ColorSpace.ColorBase newColor =
        ColorSpaces.ColorSpace.DeviceRGB.ReadColor(m_Enumerator.Operands, this);
      if (newColor != null)
      {
        color = newColor;
      }
    }

    protected virtual void SetColorCMYK(ref ColorSpaces.ColorSpace.ColorBase color)
    {
      ColorSpaces.ColorSpace.ColorBase newColor =
        ColorSpaces.ColorSpace.DeviceCMYK.ReadColor(m_Enumerator.Operands, this);
      if (newColor != null)
      {
        color = newColor;
      }
    }

    protected virtual void DrawPath(bool stroke, FillRule? fillRule)
    {
    }

    protected virtual void PushClipPath(Path path, FillRule fillRule)
    {
    }

    protected virtual void PopClipPath()
    {
    }

    protected virtual void ShowText(PdfString str)
    {
    }

    protected virtual void ProcessImage(string imageResourceName, IPdfImageEx image)
    {
    }

    protected virtual void ProcessShading(string shadingResourceName, ShadingBase shading)
    {
    }

    /// <summary>
    /// Steps run in this order: guard against nesting, save the state, combine the form matrix,
    /// clip to the form bounds, switch resources, run the nested stream, then undo. The finally
    /// block undoes the enumerator, the resources, the stack entry, the shading matrix, the
    /// graphics state and the in-progress mark.
    /// </summary>
    protected virtual void ProcessFormXObject(string formResourceName, FormXObject fxo)
    {
      if (!m_FormXObjectsInProgress.Add(fxo))
      {
        PdfDocument.ParserLog?.AddItem(
          new LogEntryContentStreamWarning(
            $"Form XObject [{formResourceName}] is already being drawn and is skipped."));
        return;
      }

      SaveGraphicsState();
      IContentStreamEnumerator oldEnumerator = m_Enumerator;
      ResourceDictionary oldResourceDictionary = m_ResourceDictionary;
      bool oldResDictStacked = false;
      Matrix3x2 saveShadingMatrix = m_ShadingInitialMatrix;
      try
      {
        // Multiply(fxo.Matrix, current) pre-concatenates the form matrix, so form space is mapped
        // first and the outer transforms after it. Both matrices get it so they stay in step.
        m_CurrentGraphicsState.Transform =
          Matrix3x2.Multiply(fxo.Matrix, m_CurrentGraphicsState.Transform);
        m_CurrentGraphicsState.Matrix =
          Matrix3x2.Multiply(fxo.Matrix, m_CurrentGraphicsState.Matrix);

        m_ShadingInitialMatrix = m_CurrentGraphicsState.Matrix;

        // The bounds rectangle is pushed directly, without raising ClipPathCount, and it is popped
        // by the explicit PopClipPath after the form stream.
        Path path = new Path();
        path.AppendRectangle(fxo.Bounds.X, fxo.Bounds.Y,
          fxo.Bounds.Width, fxo.Bounds.Height);
        PushClipPath(path, FillRule.EvenOdd);

        // The outer dictionary is stacked only when the form brings its own resources and an outer
        // one exists. The flag tells the finally block whether to remove the stack entry.
        if (fxo.ResourceDictionary != null)
        {
          if (m_ResourceDictionary != null)
          {
            m_ResourceDictionaryStack.Add(m_ResourceDictionary);
            oldResDictStacked = true;
          }

          m_ResourceDictionary = fxo.ResourceDictionary;
        }

        using (Stream formStream = fxo.GetStream())
        {
          if (formStream != null)
          {
            // The nested reader reuses the outer document and inline-image setting, and the loop
            // below processes its operators with this same processor and state.
            m_Enumerator = new ContentStreamReader(
              m_Enumerator.Doc,
              formStream,
              m_Enumerator.ParseInlineImages,
              m_ResourceDictionary);
            Enumerate();
          }
        }

        PopClipPath();
      }
      finally
      {
        m_Enumerator = oldEnumerator;
        m_ResourceDictionary = oldResourceDictionary;
        if (oldResDictStacked)
        {
          m_ResourceDictionaryStack.RemoveAt(
            m_ResourceDictionaryStack.Count - 1);
        }

        m_ShadingInitialMatrix = saveShadingMatrix;

        // Restoring pops any clip paths the form left pushed beyond the saved count and brings
        // back the pre-form state object.
        RestoreGraphicsState();
        m_FormXObjectsInProgress.Remove(fxo);
      }
    }

    /// <summary>
    /// Copies only the entries that are present (non-null); absent entries keep their current
    /// values.
    /// </summary>
    protected virtual void SetGraphicsStateParams(
      string graphicsStateResourceName,
      GraphicsStateParams gsp)
    {
      if (gsp.LineWidth != null)
      {
        m_CurrentGraphicsState.LineWidth = gsp.LineWidth.Value;
      }

      if (gsp.LineCapStyle != null)
      {
        m_CurrentGraphicsState.LineCapStyle = gsp.LineCapStyle.Value;
      }

      if (gsp.LineJoinStyle != null)
      {
        m_CurrentGraphicsState.LineJoinStyle = gsp.LineJoinStyle.Value;
      }

      if (gsp.MiterLimit != null)
      {
        m_CurrentGraphicsState.MiterLimit = gsp.MiterLimit.Value;
      }

      if (gsp.LineDashPattern != null)
      {
        m_CurrentGraphicsState.LineDashPattern = gsp.LineDashPattern.Dashes;
        m_CurrentGraphicsState.LineDashPhase = gsp.LineDashPattern.Phase;
      }

      if (gsp.RenderingIntent != null)
      {
        m_CurrentGraphicsState.RenderingIntent = gsp.RenderingIntent.Value;
      }

      // The stroke overprint flag also sets the nonstroke flag. The nonstroke entry, checked next,
      // wins when both are present, so OP true with op false ends as stroke true and nonstroke
      // false.
      if (gsp.ApplyOverprint != null)
      {
        m_CurrentGraphicsState.ApplyOverprint = gsp.ApplyOverprint.Value;
        m_CurrentGraphicsState.ApplyNonStrokeOverprint = gsp.ApplyOverprint.Value;
      }

      if (gsp.ApplyNonStrokeOverprint != null)
      {
        m_CurrentGraphicsState.ApplyNonStrokeOverprint = gsp.ApplyNonStrokeOverprint.Value;
      }

      if (gsp.OverprintMode != null)
      {
        m_CurrentGraphicsState.OverprintMode = gsp.OverprintMode.Value;
      }

      // Sets Font and FontSize from the entry but leaves FontName as it was.
      if (gsp.Font != null)
      {
        m_CurrentGraphicsState.Font = gsp.Font.Font;
        m_CurrentGraphicsState.FontSize = gsp.Font.Size;
      }

      if (gsp.BlendMode != null)
      {
        m_CurrentGraphicsState.BlendMode = gsp.BlendMode.Value;
      }

      if (gsp.BlackGenerationFunction != null)
      {
        m_CurrentGraphicsState.BlackGenerationFunction = gsp.BlackGenerationFunction;
      }

      if (gsp.UndercolorRemovalFunction != null)
      {
        m_CurrentGraphicsState.UndercolorRemovalFunction = gsp.UndercolorRemovalFunction;
      }

      if (gsp.TransferFunction != null)
      {
        m_CurrentGraphicsState.TransferFunction = gsp.TransferFunction;
      }

      if (gsp.FlatnessTolerance != null)
      {
        m_CurrentGraphicsState.FlatnessTolerance = gsp.FlatnessTolerance.Value;
      }

      if (gsp.SmoothnessTolerance != null)
      {
        m_CurrentGraphicsState.SmoothnessTolerance = gsp.SmoothnessTolerance.Value;
      }

      if (gsp.AutomaticStrokeAdjustment != null)
      {
        m_CurrentGraphicsState.AutomaticStrokeAdjustment = gsp.AutomaticStrokeAdjustment.Value;
      }

      if (gsp.TextKnockout != null)
      {
        m_CurrentGraphicsState.TextKnockout = gsp.TextKnockout.Value;
      }

      if (gsp.StrokeAlpha != null)
      {
        m_CurrentGraphicsState.StrokeAlpha = gsp.StrokeAlpha.Value;
      }

      if (gsp.NonstrokeAlpha != null)
      {
        m_CurrentGraphicsState.NonstrokeAlpha = gsp.NonstrokeAlpha.Value;
      }
    }

    /// <summary>
    /// Pushes a clone so later changes to the current state cannot reach the saved copy.
    /// </summary>
    protected virtual void SaveGraphicsState()
    {
      m_GraphicsStateStack.Push(m_CurrentGraphicsState.Clone() as GraphicsState);
    }

    /// <summary>
    /// Pops one PopClipPath for each clip added since the matching save. If the state was saved
    /// with 1 and two clips followed (count 3), restoring to 1 pops twice. With an empty stack
    /// nothing changes, and no clips are popped.
    /// </summary>
    protected virtual void RestoreGraphicsState()
    {
      int oldPathCount = m_CurrentGraphicsState.ClipPathCount;
      if (m_GraphicsStateStack.Count > 0)
      {
        m_CurrentGraphicsState = m_GraphicsStateStack.Pop();
        for (int i = m_CurrentGraphicsState.ClipPathCount; i < oldPathCount; i++)
        {
          PopClipPath();
        }
      }
    }

    /// <summary>
    /// Computes translate(tx, ty) times TextLineMatrix and stores it in both text matrices. A
    /// line-start translation of (72, 700) with (0, -14) becomes (72, 686).
    /// </summary>
    protected virtual void MoveToNextLine(float tx, float ty)
    {
      Matrix3x2 m = Matrix3x2.Identity;
      m.M31 = tx;
      m.M32 = ty;
      m_CurrentGraphicsState.TextMatrix =
        Matrix3x2.Multiply(m, m_CurrentGraphicsState.TextLineMatrix);
      m_CurrentGraphicsState.TextLineMatrix = m_CurrentGraphicsState.TextMatrix;
    }

    /// <summary>
    /// Leading is stored as -ty, so a move of (0, -14) sets leading 14 for later next-line
    /// operators.
    /// </summary>
    protected virtual void MoveToNextLineUpdateLeading(float tx, float ty)
    {
      m_CurrentGraphicsState.TextLeading = -ty;
      MoveToNextLine(tx, ty);
    }

    protected virtual void SetWordSpacing(float wordSpace)
    {
      m_CurrentGraphicsState.TextWordSpacing = wordSpace;
    }

    protected virtual void SetCharacterSpacing(float charSpace)
    {
      m_CurrentGraphicsState.TextCharacterSpacing = charSpace;
    }

    protected override void OpSaveGraphicsState()
    {
      SaveGraphicsState();
    }

    protected override void OpRestoreGraphicsState()
    {
      RestoreGraphicsState();
    }

    /// <summary>
    /// Pre-multiplies both Transform and Matrix, so the new m applies before everything already in
    /// effect. Order matters because matrix products do not commute.
    /// </summary>
    protected override void OpModifyCurrentTransformationMatrix(Matrix3x2 m)
    {
      m_CurrentGraphicsState.Transform =
        Matrix3x2.Multiply(m, m_CurrentGraphicsState.Transform);
      m_CurrentGraphicsState.Matrix =
        Matrix3x2.Multiply(m, m_CurrentGraphicsState.Matrix);
    }

    protected override void OpSetLineWidth(float lineWidth)
    {
      m_CurrentGraphicsState.LineWidth = lineWidth;
    }

    protected override void OpSetLineCapStyle(int lineCapStyle)
    {
      m_CurrentGraphicsState.LineCapStyle = (LineCapStyle)lineCapStyle;
    }

    protected override void OpSetLineJoinStyle(int lineJoin)
    {
      m_CurrentGraphicsState.LineJoinStyle = (LineJoinStyle)lineJoin;
    }

    protected override void OpSetMiterLimit(float miterLimit)
    {
      m_CurrentGraphicsState.MiterLimit = miterLimit;
    }

    protected override void OpSetLineDashPattern(float dashPhase, float[] dashPattern)
    {
      m_CurrentGraphicsState.LineDashPattern = dashPattern;
      m_CurrentGraphicsState.LineDashPhase = dashPhase;
    }

    protected override void OpSetColorRenderingIntent(
      RenderingIntent renderingIntent)
    {
      m_CurrentGraphicsState.RenderingIntent = renderingIntent;
    }

    protected override void OpSetFlatnessTolerance(float flatnessTolerance)
    {
      m_CurrentGraphicsState.FlatnessTolerance = flatnessTolerance;
    }

    /// <summary>
    /// Looked up in the current dictionary only. When the name is missing, a warning is logged and
    /// the state is not changed.
    /// </summary>
    protected override void OpSetGraphicsStateParams(string name)
    {
      GraphicsStateParams gsp = m_ResourceDictionary.GetGraphicsStateParams(name);
      if (gsp == null)
      {
        PdfDocument.ParserLog?.AddItem(
          new LogEntryContentStreamWarning(
            $"Graphics State Params resource [{name}] not found."));
        return;
      }
      SetGraphicsStateParams(name, gsp);
    }

    protected override void OpBeginSubPath(float x, float y)
    {
      m_CurrentPath.BeginSubPath(x, y);
    }

    protected override void OpAppendLine(float x, float y)
    {
      m_CurrentPath.AppendLine(x, y);
    }

    protected override void OpAppendBezier1(
      float x1,
      float y1,
      float x2,
      float y2,
      float x3,
      float y3)
    {
      m_CurrentPath.AppendBezier1(x1, y1, x2, y2, x3, y3);
    }

    protected override void OpAppendBezier2(float x2, float y2, float x3, float y3)
    {
      m_CurrentPath.AppendBezier2(x2, y2, x3, y3);
    }

    protected override void OpAppendBezier3(float x1, float y1, float x3, float y3)
    {
      m_CurrentPath.AppendBezier3(x1, y1, x3, y3);
    }

    protected override void OpCloseSubPath()
    {
      m_CurrentPath.CloseSubPath();
    }

    protected override void OpAppendRectangle(float x, float y, float width, float height)
    {
      m_CurrentPath.AppendRectangle(x, y, width, height);
    }

    /// <summary>
    /// Every painting operator clears the path after DrawPath, so each path is painted once. The
    /// closing variants close the last subpath first.
    /// </summary>
    protected override void OpStrokePath()
    {
      DrawPath(true, null);
      m_CurrentPath.Clear();
    }

    protected override void OpCloseStrokePath()
    {
      m_CurrentPath.CloseSubPath();
      DrawPath(true, null);
      m_CurrentPath.Clear();
    }

    protected override void OpFillNonZeroWindingPath()
    {
      DrawPath(false, FillRule.Nonzero);
      m_CurrentPath.Clear();
    }

    protected override void OpFillEvenOddPath()
    {
      DrawPath(false, FillRule.EvenOdd);
      m_CurrentPath.Clear();
    }

    protected override void OpFillStrokeNonZeroWindingPath()
    {
      DrawPath(true, FillRule.Nonzero);
      m_CurrentPath.Clear();
    }

    protected override void OpFillStrokeEvenOddPath()
    {
      DrawPath(true, FillRule.EvenOdd);
      m_CurrentPath.Clear();
    }

    protected override void OpCloseFillStrokeNonZeroWindingPath()
    {
      m_CurrentPath.CloseSubPath();
      DrawPath(true, FillRule.Nonzero);
      m_CurrentPath.Clear();
    }

    protected override void OpCloseFillStrokeEvenOddPath()
    {
      m_CurrentPath.CloseSubPath();
      DrawPath(true, FillRule.EvenOdd);
      m_CurrentPath.Clear();
    }

    /// <summary>
    /// Ends the path without painting. Clearing here is also what discards a path that was just
    /// used as a clip.
    /// </summary>
    protected override void OpClosePath()
    {
      m_CurrentPath.Clear();
    }

    /// <summary>
    /// Empty paths push no clip. Otherwise the live path object is handed over and the count rises
    /// so RestoreGraphicsState can pop it later. The next painting operator clears this same
    /// instance.
    /// </summary>
    protected override void OpSetClippingPathNonZeroWinding()
    {
      if (m_CurrentPath != null && m_CurrentPath.SubPaths.Count > 0)
      {
        PushClipPath(m_CurrentPath, FillRule.Nonzero);
        m_CurrentGraphicsState.ClipPathCount++;
      }
    }

    protected override void OpSetClippingPathEvenOdd()
    {
      if (m_CurrentPath != null && m_CurrentPath.SubPaths.Count > 0)
      {
        PushClipPath(m_CurrentPath, FillRule.EvenOdd);
        m_CurrentGraphicsState.ClipPathCount++;
      }
    }

    /// <summary>
    /// Each text object starts with both text matrices at identity.
    /// </summary>
    protected override void OpBeginText()
    {
      m_CurrentGraphicsState.TextMatrix = Matrix3x2.Identity;
      m_CurrentGraphicsState.TextLineMatrix = Matrix3x2.Identity;
    }

    protected override void OpEndText()
    {
    }

    protected override void OpSetCharacterSpacing(float charSpace)
    {
      SetCharacterSpacing(charSpace);
    }

    protected override void OpSetWordSpacing(float wordSpace)
    {
      SetWordSpacing(wordSpace);
    }

    /// <summary>
    /// Stored as a percentage; 100 means unscaled, since every use divides by 100.
    /// </summary>
    protected override void OpSetTextHorizontalScaling(float scale)
    {
      m_CurrentGraphicsState.TextHorizontalScaling = scale;
    }

    protected override void OpSetTextLeading(float leading)
    {
      m_CurrentGraphicsState.TextLeading = leading;
    }

    /// <summary>
    /// An empty name skips lookup. A missing font is logged, but the name and size are still stored
    /// with a null font.
    /// </summary>
    protected override void OpSetTextFontAndSize(string fontName, float fontSize)
    {
      Font font = null;
      if (!string.IsNullOrEmpty(fontName))
      {
        font = GetFont(fontName);
      }

      if (font == null)
      {
        PdfDocument.ParserLog?.AddItem(
          new LogEntryContentStreamWarning(
            $"Font resource [{fontName}] not found."));
      }

      SetTextFontAndSize(fontName, font, fontSize);
    }

    protected override void OpSetTextRenderingMode(int renderingMode)
    {
      m_CurrentGraphicsState.TextRenderingMode = (TextRenderingMode)renderingMode;
    }

    protected override void OpSetTextRise(float rise)
    {
      m_CurrentGraphicsState.TextRise = rise;
    }

    protected override void OpMoveToNextLine(float tx, float ty)
    {
      MoveToNextLine(tx, ty);
    }

    protected override void OpMoveToNextLineUpdateLeading(float tx, float ty)
    {
      MoveToNextLineUpdateLeading(tx, ty);
    }

    protected override void OpSetTextMatrix(Matrix3x2 m)
    {
      m_CurrentGraphicsState.TextMatrix = m;
      m_CurrentGraphicsState.TextLineMatrix = m;
    }

    /// <summary>
    /// Moves down by the current leading: (0, -leading) relative to the line start.
    /// </summary>
    protected override void OpMoveToNextLine()
    {
      MoveToNextLine(0, -m_CurrentGraphicsState.TextLeading);
    }

    /// <summary>
    /// Empty strings are skipped, so ShowText is never called with a zero-length string.
    /// </summary>
    protected override void OpShowText(PdfString str)
    {
      if (str.Count > 0)
      {
        ShowText(str);
      }
    }

    protected override void OpShowText1(PdfString str)
    {
      MoveToNextLine(0, -m_CurrentGraphicsState.TextLeading);
      if (str.Count > 0)
      {
        ShowText(str);
      }
    }

    /// <summary>
    /// Sets word spacing, then character spacing, then moves to the next line, so the string is
    /// shown with the new spacing.
    /// </summary>
    protected override void OpShowText2(float aw, float ac, PdfString str)
    {
      SetWordSpacing(aw);
      SetCharacterSpacing(ac);
      MoveToNextLine(0, -m_CurrentGraphicsState.TextLeading);
      if (str.Count > 0)
      {
        ShowText(str);
      }
    }

    /// <summary>
    /// Strings are shown in order. A number n moves the position by -n/1000 of the font size;
    /// horizontally it is also scaled by Th/100. For example, n = 250 at size 12 with Th = 100
    /// gives tx = -3, a move left by 3. A null font is treated as horizontal.
    /// </summary>
    protected override void OpShowTextGlyphPositioning(IPdfArrayHolder str)
    {
      bool vertical = m_CurrentGraphicsState.Font?.Vertical ?? false;
      for (int i = 0; i < str.Value.Count; i++)
      {
        if (((IPdfArrayHolder) str).TryGetString(i, out var s, false))
        {
          if (s.Count > 0)
          {
            ShowText(s);
          }
        }
        else if (((IPdfArrayHolder) str).TryGetFloat(i, out var disp, true))
        {
          // Vertical fonts move along y without horizontal scaling. For n = 500 at size 10, ty =
          // -5.
          if (vertical)
          {
            float ty = -disp * m_CurrentGraphicsState.FontSize / 1000;
            ApplyTyToTm(ty);
          }
          else
          {
            float tx = 
              -disp * m_CurrentGraphicsState.FontSize / 1000 *
              m_CurrentGraphicsState.TextHorizontalScaling / 100;
            ApplyTxToTm(tx);
          }
        }
      }
    }

    /// <summary>
    /// ref targets fields of the current state object, so the new color lands in that instance and
    /// a later restore replaces it.
    /// </summary>
    protected override void OpSetColorSpaceStroking(string name)
    {
      SetColorSpace(name, ref m_CurrentGraphicsState.StrokeColor);
    }

    protected override void OpSetColorSpaceNonStroking(string name)
    {
      SetColorSpace(name, ref m_CurrentGraphicsState.NonstrokeColor);
    }

    protected override void OpSetColor1Stroking()
    {
      SetColor1(ref m_CurrentGraphicsState.StrokeColor);
    }

    protected override void OpSetColor1NonStroking()
    {
      SetColor1(ref m_CurrentGraphicsState.NonstrokeColor);
    }

    protected override void OpSetColor2Stroking()
    {
      SetColor2(ref m_CurrentGraphicsState.StrokeColor);
    }

    protected override void OpSetColor2NonStroking()
    {
      SetColor2(ref m_CurrentGraphicsState.NonstrokeColor);
    }

    protected override void OpSetColorGrayStroking()
    {
      SetColorGray(ref m_CurrentGraphicsState.StrokeColor);
    }

    protected override void OpSetColorGrayNonStroking()
    {
      SetColorGray(ref m_CurrentGraphicsState.NonstrokeColor);
    }

    protected override void OpSetColorRGBStroking()
    {
      SetColorRGB(ref m_CurrentGraphicsState.StrokeColor);
    }

    protected override void OpSetColorRGBNonStroking()
    {
      SetColorRGB(ref m_CurrentGraphicsState.NonstrokeColor);
    }

    protected override void OpSetColorCMYKStroking()
    {
      SetColorCMYK(ref m_CurrentGraphicsState.StrokeColor);
    }

    protected override void OpSetColorCMYKNonStroking()
    {
      SetColorCMYK(ref m_CurrentGraphicsState.NonstrokeColor);
    }

    protected override void OpType3SetWidth(float wx, float wy)
    {
    }

    protected override void OpType3SetWidthAndBoundingBox(float wx, float wy, float llx,
      float lly, float urx, float ury)
    {
    }

    protected override void OpDrawShading(string name)
    {
      ShadingBase shading = m_ResourceDictionary.GetShading(name);
      if (shading == null)
      {
        PdfDocument.ParserLog?.AddItem(
          new LogEntryContentStreamWarning(
            $"Shading resource [{name}] not found."));
        return;
      }

      ProcessShading(name, shading);
    }

    /// <summary>
    /// Images and forms go to their hooks; any other XObject type is silently ignored. A missing
    /// name is logged, and nothing is drawn.
    /// </summary>
    protected override void OpDoXObject(string name)
    {
      IXObject xobj = m_ResourceDictionary.GetXObject(name);
      if (xobj == null)
      {
        PdfDocument.ParserLog?.AddItem(
          new LogEntryContentStreamWarning(
            $"XObject resource [{name}] not found."));
        return;
      }

      IPdfImageEx img = xobj as IPdfImageEx;
      if (img != null)
      {
        ProcessImage(name, img);
        return;
      }

      FormXObject fxo = xobj as FormXObject;
      if (fxo != null)
      {
        ProcessFormXObject(name, fxo);
        return;
      }
    }

    protected override void OpMarkedContentPoint(string role)
    {
    }

    protected override void OpMarkedContentPoint2(
      string role,
      IPdfDictHolder dict,
      string name)
    {
    }

    protected override void OpBeginMarkedContent(string role)
    {
    }

    protected override void OpBeginMarkedContent2(
      string role,
      IPdfDictHolder dict,
      string name)
    {
    }

    protected override void OpEndMarkedContent()
    {
    }

    protected override void OpBeginCompatibilitySection()
    {
    }

    protected override void OpEndCompatibilitySection()
    {
    }

    /// <summary>
    /// Inline images have no resource name, so null is passed.
    /// </summary>
    protected override void OpEndInlineImage(PdfInlineImage image)
    {
      ProcessImage(null, image);
    }

    /// <summary>
    /// Multiplies the text-space font matrix by TextMatrix and Transform, leaving out the
    /// user-to-device matrix, and returns the largest absolute linear entry. Size 10 with a scale
    /// of 2 gives 20. A 90-degree rotation moves 10 into M12 and M21 and still gives 10.
    /// </summary>
    public float GetActualFontSize()
    {
      Matrix3x2 tm = Matrix3x2.Identity;
      tm.M11 = m_CurrentGraphicsState.FontSize *
               m_CurrentGraphicsState.TextHorizontalScaling / 100;
      tm.M22 = m_CurrentGraphicsState.FontSize;
      tm.M32 = m_CurrentGraphicsState.TextRise;
      tm = Matrix3x2.Multiply(tm, m_CurrentGraphicsState.TextMatrix);
      tm = Matrix3x2.Multiply(tm, m_CurrentGraphicsState.Transform);
      return
        Math.Max(
          Math.Abs(tm.M21),
          Math.Max(
            Math.Abs(tm.M12),
            Math.Max(
              Math.Abs(tm.M11),
              Math.Abs(tm.M22))));
    }

    public Matrix3x2 GetTextRenderingMatrix()
    {
      return m_CurrentGraphicsState.GetTextRenderingMatrix();
    }

    /// <summary>
    /// Same font matrix times TextMatrix only, without Transform or Matrix.
    /// </summary>
    public Matrix3x2 GetTextRenderingMatrixUserSpace()
    {
      Matrix3x2 tm = Matrix3x2.Identity;
      tm.M11 = m_CurrentGraphicsState.FontSize *
               m_CurrentGraphicsState.TextHorizontalScaling / 100;
      tm.M22 = m_CurrentGraphicsState.FontSize;
      tm.M32 = m_CurrentGraphicsState.TextRise;
      tm = Matrix3x2.Multiply(tm, m_CurrentGraphicsState.TextMatrix);
      return tm;
    }

    /// <summary>
    /// Each call resets the current state to defaults and points the device, shading and tiling
    /// base matrices at the user-to-device matrix, then enumerates. The graphics state stack and
    /// the current path are not touched here.
    /// </summary>
    public virtual void Do()
    {
      m_CurrentGraphicsState.ResetToDefault();
      m_CurrentGraphicsState.Matrix = m_UserToDeviceMatrix;
      m_ShadingInitialMatrix = m_UserToDeviceMatrix;
      m_TillingInitialMatrix = m_UserToDeviceMatrix;
      m_CurrentGraphicsState.Transform = Matrix3x2.Identity;
      Enumerate();
    }

    /// <summary>
    /// Looks up the current dictionary first, then the stacked outer dictionaries from innermost to
    /// outermost, and stops at the first match. If none has the name, the result is null.
    /// </summary>
    public Font GetFont(string fontResourceName)
    {
      Font font = null;
      if (m_ResourceDictionary != null)
      {
        font = m_ResourceDictionary.GetFont(fontResourceName);
      }

      if (font == null)
      {
        for (int i = m_ResourceDictionaryStack.Count - 1; i >= 0 && font == null; i--)
        {
          font = m_ResourceDictionaryStack[i].GetFont(fontResourceName);
        }
      }

      return font;
    }

    public PatternBase GetPattern(string patternResourceName)
    {
      PatternBase p = null;
      if (this.m_ResourceDictionary != null)
      {
        p = this.m_ResourceDictionary.GetPattern(patternResourceName);
      }
      if (p == null)
      {
        for (int i = this.m_ResourceDictionaryStack.Count - 1; i >= 0 && p == null; i--)
        {
          p = this.m_ResourceDictionaryStack[i].GetPattern(patternResourceName);
        }
      }
      return p;
    }

    /// <summary>
    /// Dash lengths are divided by the line width (at least 1). [6, 3] at width 3 becomes [2, 1],
    /// and at width 0.5 stays [6, 3]. The pen width is raised to minLineWidth when the line is
    /// thinner.
    /// </summary>
    public Pen CreateStrokePen(Color c, float minLineWidth)
    {
      Pen pen = new Pen(c)
      {
        LineCap =
          GraphicsState.PdfCapStyleToDrawingCapStyle[m_CurrentGraphicsState.LineCapStyle],
        LineJoin =
          GraphicsState.PdfJoinStyleToDrawingJoinStyle[m_CurrentGraphicsState.LineJoinStyle],
        MiterLimit = m_CurrentGraphicsState.MiterLimit,
        DashOffset = m_CurrentGraphicsState.LineDashPhase,
      };

      if (m_CurrentGraphicsState.LineDashPattern != null && m_CurrentGraphicsState.LineDashPattern.Length > 0)
      {
        float[] dashes = new float[m_CurrentGraphicsState.LineDashPattern.Length];
        float lw = Math.Max(1, m_CurrentGraphicsState.LineWidth);
        for (int i = 0; i < dashes.Length; i++)
        {
          dashes[i] = m_CurrentGraphicsState.LineDashPattern[i] / lw;
        }

        pen.DashPattern = dashes;
      }
      else
      {
        pen.DashStyle = DashStyle.Solid;
      }

      pen.Width = Math.Max(m_CurrentGraphicsState.LineWidth, minLineWidth);
      return pen;
    }

    /// <summary>
    /// Computes (w * size + n * Tc + s * Tw) * Th / 100. Width 0.5 at size 10 with one character
    /// (Tc = 1), one space (Tw = 2) and Th = 100 gives 5 + 1 + 2 = 8.
    /// </summary>
    public float GetTx(float charsWidth, int charCount, int spaceCount)
    {
      return
        (charsWidth * m_CurrentGraphicsState.FontSize +
         charCount * m_CurrentGraphicsState.TextCharacterSpacing +
         spaceCount * m_CurrentGraphicsState.TextWordSpacing) *
        m_CurrentGraphicsState.TextHorizontalScaling / 100;
    }

    public void ApplyTxToTm(float charsWidth, int charCount, int spaceCount)
    {
      ApplyTxToTm(GetTx(charsWidth, charCount, spaceCount));
    }

    /// <summary>
    /// Translates only TextMatrix; TextLineMatrix stays at the line start, so the next line move
    /// starts from there.
    /// </summary>
    public virtual void ApplyTxToTm(float tx)
    {
      Matrix3x2 m = Matrix3x2.Identity;
      m.M31 = tx;
      m_CurrentGraphicsState.TextMatrix = Matrix3x2.Multiply(m, m_CurrentGraphicsState.TextMatrix);
    }

    /// <summary>
    /// Same sum as GetTx without horizontal scaling, since Th only affects horizontal advance.
    /// </summary>
    public float GetTy(float charsHeight, int charCount, int spaceCount)
    {
      return
        charsHeight * m_CurrentGraphicsState.FontSize +
        charCount * m_CurrentGraphicsState.TextCharacterSpacing +
        spaceCount * m_CurrentGraphicsState.TextWordSpacing;
    }

    public void ApplyTyToTm(float charsHeight, int charCount, int spaceCount)
    {
      ApplyTyToTm(GetTy(charsHeight, charCount, spaceCount));
    }

    public virtual void ApplyTyToTm(float ty)
    {
      Matrix3x2 m = Matrix3x2.Identity;
      m.M32 = ty;
      m_CurrentGraphicsState.TextMatrix =
        Matrix3x2.Multiply(m, m_CurrentGraphicsState.TextMatrix);
    }

    public Matrix3x2 UserToDeviceMatrix => m_UserToDeviceMatrix;

    public Matrix3x2 ShadingInitialMatrix => m_ShadingInitialMatrix;

    public Matrix3x2 TillingInitialMatrix => m_TillingInitialMatrix;

    public ContentStreamProcessor.GraphicsState CurrentGraphicsState => m_CurrentGraphicsState;

    public Path CurrentPath => m_CurrentPath;
  }
}

/*
 * Defines the abstract set of graphics-state parameters read from a PDF graphics-state parameter
 * dictionary, each exposed as a nullable or reference-typed property. Two nested wrappers hold the
 * function-valued entries: Function for a single function, and FunctionArray for one function or
 * an array of them. Each wrapper has singletons for the named values. Their static Read methods
 * try the second key before the first and map names to those singletons. They parse anything else
 * as PDF functions and log values that fail to parse.
 */
using GrapeCity.Documents.Pdf.Functions;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics
{
  internal abstract class GraphicsStateParams : PdfIndirectSerializableObject
  {
    public class FunctionArray
    {
      /// <summary>
      /// The named singletons carry no functions; ObjType tells them apart from parsed arrays,
      /// whose ObjType is Standard.
      /// </summary>
      public static readonly FunctionArray Default = new FunctionArray(Type.Default);

      public static readonly FunctionArray Identity = new FunctionArray(Type.Identity);
      
      private Functions.Function[] _pdfFunctions;
      private Type _objType;

      private FunctionArray(Type objType)
      {
        _objType = objType;
      }

      public FunctionArray(Functions.Function[] pdfFunctions)
      {
        _pdfFunctions = pdfFunctions;
        _objType = Type.Standard;
      }

      public enum Type
      {
        Default,
        Identity,
        Standard
      }

      /// <summary>
      /// Returns null when neither key is present, without logging. A value that is not a
      /// recognized name, not an array and not parsable as one function is logged and also yields
      /// null.
      /// </summary>
      internal static FunctionArray Read(PdfDocument doc, IPdfDictHolder pdh, string key, string key2)
      {
        object f;
        // key2 is checked first, so when a dictionary has both TR and TR2, the TR2 value wins.
        if (!pdh.Value.TryGetRealValue(key2, out f))
        {
          if (!pdh.Value.TryGetRealValue(key, out f))
            return null;
        }

        // Only these two names map to singletons; any other string falls through to function
        // parsing.
        if (f is string s)
        {
          if (s == "Default")
            return Default;
          if (s == "Identity")
            return Identity;
        }

        if (f is IPdfArrayHolder pah)
        {
          // Each array element is parsed as its own function, and the result keeps the array's
          // length and order.
          var fa = new Functions.Function[pah.Value.Count];
          for (int i = 0; i < pah.Value.Count; i++)
            fa[i] = pah.GetObject<Functions.Function, Functions.Function, IPdfDictHolder>(doc, i, Functions.Function.Parser.Instance);
          return new FunctionArray(fa);
        }

        // A value that is neither a recognized name nor an array is tried as one function and
        // wrapped in a one-element array.
        var r = Functions.Function.Parser.Instance.Parse<Functions.Function>(doc.Parser, f);
        if (r != null)
        {
          //single function
          return new FunctionArray(new Functions.Function[] { r });
        }

        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidValueType(f, typeof(Function)));
        return null;
      }

      public Functions.Function[] PdfFunctions => _pdfFunctions;

      public Type ObjType => _objType;
    }

    public class Function
    {
      /// <summary>
      /// Singleton for the name Default; its PdfFunction is null.
      /// </summary>
      public static readonly Function Default = new Function();

      private Functions.Function _pdfFunction;
      private Function() { }

      public Function(Functions.Function pdfFunction)
      {
        _pdfFunction = pdfFunction;
      }

      /// <summary>
      /// Uses the same lookup order as FunctionArray.Read, with key2 preferred over key. Here only
      /// the name Default is special, so any other value, including other names, goes to the
      /// function parser and is logged if parsing returns null.
      /// </summary>
      internal static Function Read(PdfDocument doc, IPdfDictHolder pdh, string key, string key2)
      {
        object r;

        if (!pdh.Value.TryGetRealValue(key2, out r))
        {
          if (!pdh.Value.TryGetRealValue(key, out r))
            return null;
        }

        if (r is string s && s == "Default")
          return Default;

        var f = Functions.Function.Parser.Instance.Parse<Functions.Function>(doc.Parser, r);
        if (f != null)
          return new Function(f);

        PdfDocument.ParserLog?.AddItem(new LogEntryInvalidValueType(r, typeof(Function)));
        return null;
      }

      public Functions.Function PdfFunction => _pdfFunction;
    }

    /// <summary>
    /// Every member is nullable or reference-typed, which leaves null available to mean the entry
    /// was not set.
    /// </summary>
    public abstract float? LineWidth { get; set; }
    public abstract LineCapStyle? LineCapStyle { get; set; }
    public abstract LineJoinStyle? LineJoinStyle { get; set; }
    public abstract float? MiterLimit { get; set; }
    public abstract PdfDashPattern LineDashPattern { get; set; }
    public abstract RenderingIntent? RenderingIntent { get; set; }
    public abstract bool? ApplyOverprint { get; set; }
    public abstract bool? ApplyNonStrokeOverprint { get; set; }
    public abstract int? OverprintMode { get; set; }
    public abstract FontDef Font { get; set; }
    public abstract Function BlackGenerationFunction { get; set; }
    public abstract Function UndercolorRemovalFunction { get; set; }
    public abstract FunctionArray TransferFunction { get; set; }
    public abstract float? FlatnessTolerance { get; set; }
    public abstract float? SmoothnessTolerance { get; set; }
    public abstract bool? AutomaticStrokeAdjustment { get; set; }
    public abstract BlendMode? BlendMode { get; set; }
    public abstract float? StrokeAlpha { get; set; }
    public abstract float? NonstrokeAlpha { get; set; }
    public abstract bool? AlphaIsShape { get; set; }
    public abstract bool? TextKnockout { get; set; }
    public abstract SoftMaskBase SoftMask { get; set; }
  }
}

/*
 * Reads a graphics-state parameter dictionary into the nullable fields behind the
 * GraphicsStateParams properties. Parser.Instance is the entry point: it creates an instance and
 * calls Read to fill every field from the dictionary holder. A field stays null when its key is
 * absent or, for the guarded entries, when the value has the wrong shape. Keys listed in
 * s_KnownProps are excluded when the remaining entries are handed to CopyToExcluding for
 * _unknownProps.
 */
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Graphics
{
  internal class GraphicsStateParamsDict : GraphicsStateParams
  {
    /// <summary>
    /// Each property reads and writes only its backing field; a setter changes nothing in the
    /// dictionary that was read.
    /// </summary>
    public override float? LineWidth { get => _lineWidth; set => _lineWidth = value; }
    public override LineCapStyle? LineCapStyle { get => _lineCapStyle; set => _lineCapStyle = value; }
    public override LineJoinStyle? LineJoinStyle { get => _lineJoinStyle; set => _lineJoinStyle = value; }
    public override float? MiterLimit { get => _miterLimit; set => _miterLimit = value; }
    public override PdfDashPattern LineDashPattern { get => _dashPattern; set => _dashPattern = value; }
    public override RenderingIntent? RenderingIntent { get => _renderingIntent; set => _renderingIntent = value; }
    public override bool? ApplyOverprint { get => _applyOverprint; set => _applyOverprint = value; }
    public override bool? ApplyNonStrokeOverprint { get => _applyNonStrokeOverprint; set => _applyNonStrokeOverprint = value; }
    public override int? OverprintMode { get => _overprintMode; set => _overprintMode = value; }
    public override FontDef Font { get => _font; set => _font = value; }
    public override Function BlackGenerationFunction { get => _blackGenerationFunction; set => _blackGenerationFunction = value; }
    public override Function UndercolorRemovalFunction { get => _undercolorRemovalFunction; set => _undercolorRemovalFunction = value; }
    public override FunctionArray TransferFunction { get => _transferFunction; set => _transferFunction = value; }
    public override float? FlatnessTolerance { get => _flatnessTolerance; set => _flatnessTolerance = value; }
    public override float? SmoothnessTolerance { get => _smoothnessTolerance; set => _smoothnessTolerance = value; }
    public override bool? AutomaticStrokeAdjustment { get => _automaticStrokeAdjustment; set => _automaticStrokeAdjustment = value; }
    public override BlendMode? BlendMode { get => _blendMode; set => _blendMode = value; }
    public override float? StrokeAlpha { get => _alphaStroking; set => _alphaStroking = value; }
    public override float? NonstrokeAlpha { get => _alphaNonStroking; set => _alphaNonStroking = value; }
    public override bool? AlphaIsShape { get => _alphaIsShape; set => _alphaIsShape = value; }
    public override bool? TextKnockout { get => _textKnockout; set => _textKnockout = value; }
    public override SoftMaskBase SoftMask { get => _softMask; set => _softMask = value; }

    /// <summary>
    /// Holds every key that Read handles, plus Type; it is the exclusion set passed to the final
    /// CopyToExcluding call, so a key newly read in Read belongs here as well.
    /// </summary>
    private static readonly HashSet<string> s_KnownProps = new HashSet<string>()
    {
      "Type",
      "LW",
      "LC",
      "LJ",
      "ML",
      "D",
      "RI",
      "OP",
      "op",
      "OPM",
      "Font",
      "BG",
      "BG2",
      "UCR",
      "UCR2",
      "TR",
      "TR2",
      "FL",
      "SM",
      "SA",
      "BM",
      "CA",
      "ca",
      "AIS",
      "TK",
      "SMask"
    };

    private float? _lineWidth;
    private LineCapStyle? _lineCapStyle;
    private LineJoinStyle? _lineJoinStyle;
    private float? _miterLimit;
    private PdfDashPattern _dashPattern;
    private RenderingIntent? _renderingIntent;
    private bool? _applyOverprint;
    private bool? _applyNonStrokeOverprint;
    private int? _overprintMode;
    private FontDef _font;
    private Function _blackGenerationFunction;
    private Function _undercolorRemovalFunction;
    private FunctionArray _transferFunction;
    private float? _flatnessTolerance;
    private float? _smoothnessTolerance;
    private bool? _automaticStrokeAdjustment;
    private BlendMode? _blendMode;
    private float? _alphaStroking;
    private float? _alphaNonStroking;
    private bool? _alphaIsShape;
    private bool? _textKnockout;
    private SoftMaskBase _softMask;

    /// <summary>
    /// Passed by ref to CopyToExcluding, so it stays null unless that call assigns it.
    /// </summary>
    private PdfDict _unknownProps;

    /// <summary>
    /// Fills each field from its key. The Get calls are given null as their default, and the
    /// Try-guarded entries are skipped when their test fails, so an absent key leaves the field
    /// null.
    /// </summary>
    private void Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      _lineWidth = pdh.GetFloat("LW", null);

      // The integer is cast to the enum without a range check, so a number with no matching member
      // is stored as it is; the same variable i is reused for LJ.
      if (pdh.TryGetInt("LC", out int i))
        _lineCapStyle = (LineCapStyle)i;
      if (pdh.TryGetInt("LJ", out i))
        _lineJoinStyle = (LineJoinStyle)i;
      _miterLimit = pdh.GetFloat("ML", null);

      // D is parsed only when it is an array; any other value leaves the dash pattern null.
      if (pdh.TryGetArray("D", out var arr))
      {
        _dashPattern = PdfDashPattern.Parse(arr);
      }

      _renderingIntent = pdh.GetEnum<RenderingIntent>("RI", null);

      _applyOverprint = pdh.GetBool("OP", null);
      _applyNonStrokeOverprint = pdh.GetBool("op", null);
      _overprintMode = pdh.GetInt("OPM", null);

      // Font must be a two-element array holding a font reference followed by a size, for example
      // a reference and 12. Any other shape is logged and leaves _font null.
      if (pdh.TryGetArray("Font", out arr))
      {
        if (arr.Value.Count == 2 && arr.TryGetRef(0, out var f) && arr.TryGetFloat(1, out float g))
        {
          _font = new FontDef(Text.Font.Parser.Instance.Parse<Text.Font>(doc.Parser, f), g);
        }
        else
          PdfDocument.ParserLog?.AddItem(new LogEntryInvalidValueType(arr, typeof(FontDef)));
      }
      
      // The second key is checked first, so BG2, UCR2 and TR2 override BG, UCR and TR when both
      // appear.
      _blackGenerationFunction = Function.Read(doc, pdh, "BG", "BG2");
      _undercolorRemovalFunction = Function.Read(doc, pdh, "UCR", "UCR2");
      _transferFunction = FunctionArray.Read(doc, pdh, "TR", "TR2");

      _flatnessTolerance = pdh.GetFloat("FL", null);
      _smoothnessTolerance = pdh.GetFloat("SM", null);
      _automaticStrokeAdjustment = pdh.GetBool("SA", null);
      _blendMode = pdh.GetEnum<BlendMode>("BM", null);
      // PDF keys are case-sensitive, so CA feeds the stroke alpha and ca the nonstroke alpha, and
      // both are listed separately in s_KnownProps.
      _alphaStroking = pdh.GetFloat("CA", null);
      _alphaNonStroking = pdh.GetFloat("ca", null);
      _alphaIsShape = pdh.GetBool("AIS", null);
      _textKnockout = pdh.GetBool("TK", null);
      _softMask = pdh.GetObject<SoftMaskBase, SoftMaskBase, object>(doc, "SMask", SoftMaskBase.Parser.Instance);

      //other props:
      pdh.CopyToExcluding(ref _unknownProps, s_KnownProps);
    }

    /// <summary>
    /// Builds an instance from a dictionary holder. TryParse reports success whatever the content,
    /// because bad entries are logged or left null inside Read.
    /// </summary>
    internal class Parser : PdfObjParser<GraphicsStateParamsDict, IPdfDictHolder>
    {
      public static readonly Parser Instance = new Parser();

      protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out GraphicsStateParamsDict obj)
      {
        obj = new GraphicsStateParamsDict();
        obj.Read(parser.Doc, value);
        return true;
      }
    }
  }
}

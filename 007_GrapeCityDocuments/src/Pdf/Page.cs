/*
 * Holds one PDF page: reading its dictionary from a parsed document, drawing it, and computing its
 * geometry. `Read` fills the boxes, rotation, resources, content streams, annotations and article
 * beads, taking missing values from inherited page-tree properties where the code asks for them.
 * Drawing works in three layers: annotations drawn under the content, the merged content streams,
 * then annotations drawn on top. All three go through one user-to-device matrix built from the
 * crop box (or media box), the DPI, the rotation and the target bounds. The bead collection keeps
 * each bead's owning page in step with its membership, and the content stream collection calls
 * `OnRemoved` on any stream it drops.
 */
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Articles;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Recognition.TextMap;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Text;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Page state is kept in private fields; the public properties and `Read` are the only code that
  /// sets them.
  /// </summary>
  internal class Page : PdfIndirectSerializableObject, IDocProvider, IContentItem
  {
    /// <summary>
    /// The collections get this page as their owner, so beads added to them point back to it
    /// through `PageInt`.
    /// </summary>
    internal Page()
    {
      mi_Annotations = new AnnotationCollection(this);
      _contentStreams = new PageContentStreamCollection(this);
      _articleBeads = new PageArticleBeadCollection(this);
    }

    /// <summary>
    /// `Doc`, `Index` and `GetLabel` all reach the document through this field; when it is null,
    /// `Doc` is null and `Index` is -1.
    /// </summary>
    private PageCollection _owner;
    private object _tag;    

    private RectangleF _mediaBox;
    /// <summary>
    /// Null means the crop box equals the media box, which is how `Read` stores it; size and matrix
    /// code then fall back to `_mediaBox`.
    /// </summary>
    private RectangleF? _cropBox;
    /// <summary>
    /// `Read` leaves this null both when the key is absent and when the value equals the resolved
    /// crop box; the same holds for the trim and art boxes.
    /// </summary>
    private RectangleF? _bleedBox;
    private RectangleF? _trimBox;
    private RectangleF? _artBox;
    /// <summary>
    /// Degrees. The `Rotate` setter only accepts multiples of 90, but `Read` assigns this field
    /// directly, so any integer can end up here.
    /// </summary>
    private int _rotate;
    private  AnnotationsTabsOrder? _annotationsTabsOrder;
    internal AnnotationCollection mi_Annotations;
    private PageContentStreamCollection _contentStreams;

    private ResourceDictionary _resourceDictionary;
    private int? _structParents;
    private AssociatedFiles _associatedFiles;
    private PageArticleBeadCollection _articleBeads;
    private float _userUnit = 1;
    private TransitionEffect _transitionEffect;
    private float? _transitionDuration;
    /// <summary>
    /// Page dictionary entries whose keys are not in `s_KnownProps`, copied in `Read` so they are
    /// not lost.
    /// </summary>
    private PdfDict _unknownProps;

    /// <summary>
    /// Get/Set the duration (in seconds) of the page's display 
    /// on the screen while the presentation is running. Returns null if not specified.
    /// </summary>
    public float? TransitionDuration 
    { 
       get => _transitionDuration;
       set => _transitionDuration = value; 
    }

    /// <summary>
    /// Get/Set the transition effect between the last page and current page in
    /// a presentation. Returns null if not specified.
    /// </summary>
    public TransitionEffect TransitionEffect 
    {
      get => _transitionEffect;
      set => _transitionEffect = value;
    }

    internal IPdfIndirectSerializableObject ParentID;

    public PageArticleBeadCollection ArticleBeads
    {
      get
      {
        return _articleBeads;
      }
    }

    /// <summary>
    /// Created on first access, so reading this property never returns null.
    /// </summary>
    public AssociatedFiles AssociatedFiles
    {
      get
      {
        if (_associatedFiles == null)
          _associatedFiles = new AssociatedFiles();
        return _associatedFiles;
      }
    }

    public float UserUnit
    {
      get
      {
        return _userUnit;
      }
      set
      {
        // Values below 1 are rejected here; `Read` writes `_userUnit` directly and skips this
        // check.
        if (value < 1)
          throw new ArgumentException();
        _userUnit = value;
      }
    }

    #region Properties

    /// <summary>
    /// Keys handled explicitly; `Read` copies every other key of the page dictionary into
    /// `_unknownProps`.
    /// </summary>
    static readonly HashSet<string> s_KnownProps = new HashSet<string>()
    {
      "Resources",
      "MediaBox",
      "CropBox",
      "BleedBox",
      "TrimBox",
      "ArtBox",
      "Contents",
      "Rotate",
      "Annots",
      "StructParents",
      "Tabs",
      "AF",
      "Type",
      "Parent",
      "UserUnit",
      "B",
      "Dur",
      "Trans"
    };

    #endregion

    #region read/write 
    /// <summary>
    /// Returns null both when the key is missing and when the rectangle equals `defValue`, so
    /// callers cannot tell those two cases apart.
    /// </summary>
    private RectangleF? GetRect(IPdfDictHolder pd, string key, RectangleF defValue)
    {
      if (pd.TryGetRect(key, out var rc))
      {
        if (rc == defValue)
          return null;
        else
          return (RectangleF?)rc;
      }
      return null;
    }

    /// <summary>
    /// `ips` supplies values inherited from ancestor page-tree nodes; it is consulted only for
    /// `Resources`, `MediaBox`, `CropBox` and `Rotate`.
    /// </summary>
    internal void Read(PdfDocument doc, IPdfDictHolder pdh, PageCollection.InheritedPropsStack ips)
    {
      PdfDocument.ParserLog?.BeginParseValue(this.GetType(), pdh);
      _resourceDictionary = pdh.GetObject<ResourceDictionary, ResourceDictionary, IPdfDictHolder>(doc, "Resources", ResourceDictionary.Parser.Instance);
      // A page without its own `Resources` uses the inherited dictionary if one exists.
      if (_resourceDictionary == null)
      {
        if (ips.TryGetProp("Resources", out var o))
        {
          _resourceDictionary = (ResourceDictionary)o;
        }
      }

      // A missing resource dictionary is only logged; the page keeps a null `ResourceDictionary`,
      // and rendering and font listing then receive null.
      if (_resourceDictionary == null)
      {
        PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, $"Resource dictionary is not specified for page [{pdh.ObjID}]."));
      }
      // Resolution order for the media box is the page's own value, then the inherited one; if
      // both are missing, only a warning is logged.
      if (!pdh.TryGetRect("MediaBox", out _mediaBox))
      {
        if (ips.TryGetProp("MediaBox", out var mb))
        {
          _mediaBox = (RectangleF)mb;
        }
        else
        {
          PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, "MediaBox not specified."));
        }
      }

      RectangleF cb;
      // Crop box resolution order: own value, inherited value, then the media box.
      if (!pdh.TryGetRect("CropBox", out cb))
      {
        if (ips.TryGetProp("CropBox", out var cbh))
          cb = (RectangleF)cbh;
        else
          cb = _mediaBox;
      }
      // Storing null when the crop box equals the media box keeps the "no crop box" case in a
      // single representation.
      if (cb == _mediaBox)
        _cropBox = null;
      else
        _cropBox = cb;

      // Compared against the resolved `cb`, not `_cropBox`. For example, a bleed box identical to
      // an inherited crop box is stored as null.
      _bleedBox = GetRect(pdh, "BleedBox", cb);
      _trimBox = GetRect(pdh, "TrimBox", cb);
      _artBox = GetRect(pdh, "ArtBox", cb);

      PdfRef[] refArray;
      // Each reference is parsed separately; results that come back null are skipped, and order is
      // kept because `GetStream` concatenates the streams in collection order.
      if (pdh.TryGetRefArray("Contents", out refArray, true)) {
        int i;

        for(i = 0; i < refArray.Length; i++)
        {
          PageContentStream pcs = PageContentStream.Parser.Instance.Parse<PageContentStream>(doc.Parser, refArray[i]);
          if (pcs != null)
          {
            _contentStreams.Add(pcs);
          }
        }
      }
      object oProp;
      // Rotation falls back to the inherited value; if there is none, `_rotate` keeps what
      // `TryGetInt` left in it.
      if (!pdh.TryGetInt("Rotate", out _rotate))
      {
        if (ips.TryGetProp("Rotate", out oProp))
        {
          _rotate = (int)oProp;
        }
      }

      if (pdh.TryGetArray("Annots", out var annots))
      {
        for (int i = 0; i < annots.Value.Count; i++)
        {
          if (annots.TryGetDict(i, out var ph))
          {
            AnnotationBase a = null;
            // An annotation dictionary that has not been parsed yet and carries an `FT` key is
            // parsed as a form field. The field is added to the AcroForm without a name check, and
            // its first widget, if any, is used as the annotation.
            if ((doc.Parser.GetParsedObject(ph.ObjID) == null) && ph.Value.ContainsKey("FT"))
            {
              // this is probably a Widget without FormField
              var f = Field.Parse(doc, ph, null);
              if (f != null)
              {
                doc.AcroForm.Fields.AddNoCheckName(f);
                if (f.Widgets.Count > 0)
                  a = f.Widgets[0];
              }
            }
            else
              a = annots.GetObject(doc, i, AnnotationBase.Parser.Instance);
            // The `Contains` check prevents duplicates when `Annots` lists the same annotation
            // twice. The link is made both ways, so the annotation's page list also gets this
            // page.
            if (a != null && !mi_Annotations.Contains(a))
            {
              mi_Annotations.AddSilent(a);
              a.mi_Pages.AddSilent(this);
            }
          }
        }
      }


      if (pdh.TryGetRefArray("B", out var art, false))
      {
        for (int i = 0; i < art.Length; i++)
        {
          var b = ArticleBead.Parser.Instance.Parse<ArticleBead>(doc.Parser, art[i]);
          // Beads already in this page's collection are skipped. `UpdateCoords` runs after `Add`,
          // by which point the collection has set the bead's `PageInt`.
          if (b != null && !_articleBeads.Contains(b))
          {
            _articleBeads.Add(b);
            b.UpdateCoords();
          }
        }
      }

      _structParents = pdh.GetInt("StructParents", null);

      // Only `S`, `R` and `C` are recognised; any other name leaves the tab order null.
      string tabs = pdh.GetName("Tabs", null);
      if (!string.IsNullOrEmpty(tabs))
      {
        switch (tabs)
        {
          case "S":
            _annotationsTabsOrder = GrapeCity.Documents.Pdf.AnnotationsTabsOrder.StructureOrder;
            break;
          case "R":
            _annotationsTabsOrder = GrapeCity.Documents.Pdf.AnnotationsTabsOrder.RowOrder; 
            break;
          case "C":
            _annotationsTabsOrder = GrapeCity.Documents.Pdf.AnnotationsTabsOrder.ColumnOrder;
            break;
        }
      }

      // AF
      AssociatedFiles.Read(doc, af_ => _associatedFiles = af_, pdh);

      // Defaults to 1 when absent.
      _userUnit = pdh.GetFloat("UserUnit", 1);

      // Null when `Dur` is absent; a missing `Trans` entry likewise leaves the effect null.
      _transitionDuration = pdh.GetFloat("Dur", null);
      _transitionEffect = pdh.GetObject<TransitionEffect, TransitionEffect, IPdfDictHolder>(doc, "Trans", TransitionEffect.Parser.Instance);

      // copy pageProps...
      pdh.Value.CopyToExcluding(ref _unknownProps, s_KnownProps);

      // Registering this instance under the dictionary's object id comes after all the fields are
      // filled, and `Loaded` runs only after that.
      doc.Parser.SetParsedObject(pdh.ObjID, this);

      Loaded(doc);

      PdfDocument.ParserLog?.EndOperation();
    }
    #endregion


    /// <summary>
    /// Forwards removal to each content stream in order.
    /// </summary>
    internal void OnRemoved()
    {
      foreach (var cs in _contentStreams)
      {
        cs.OnRemoved();
      }
    }

    internal ResourceDictionary ResourceDictionary
    {
      get 
      { 
        return _resourceDictionary; 
      }
      set
      {
        _resourceDictionary = value;
      }
    }

    internal int? StructParents
    {
      get => _structParents;
      set => _structParents = value;
    }

    #region Rendering, rasterization, annotations

    /// <summary>
    /// Annotations are split by `DrawOverPageContent`; those not drawn over the content are painted
    /// before the page content and the rest after it. Both lists are built only when something is
    /// to be drawn and the page has annotations.
    /// </summary>
    public void Draw(C1Graphics graphics, RectangleF bounds, bool drawAnnotations = true, bool drawFormFields = true, RenderingCache renderingCache = null, bool print = false, bool ignoreErrors = true)
    {
      List<AnnotationBase> annotsUnder = null;
      List<AnnotationBase> annotsOnTop = null;
      if ((drawAnnotations || drawFormFields) && mi_Annotations.Count > 0)
      {
        annotsUnder = new List<AnnotationBase>(mi_Annotations.Count);
        annotsOnTop = new List<AnnotationBase>(mi_Annotations.Count);

        foreach (var annotation in mi_Annotations)
        {
          // hidden
          if ((annotation.Flags & AnnotationFlags.Hidden) == 0)
          {
            if (print)
            {
              // print
              if ((annotation.Flags & AnnotationFlags.Print) == 0)
                continue;
            }
            else
            {
              // norender
              if ((annotation.Flags & AnnotationFlags.NoView) != 0)
                continue;
            }

            // A widget attached to a field is governed by `drawFormFields`; every other
            // annotation, including a widget with no field, is governed by `drawAnnotations`.
            if (annotation is WidgetAnnotation w && w.Field != null)
            {
              if (!drawFormFields)
                continue;
            }
            else
            {
              if (!drawAnnotations)
                continue;
            }

            if (annotation.DrawOverPageContent)
              annotsOnTop.Add(annotation);
            else
              annotsUnder.Add(annotation);
          }
        }

        DrawAnnotations(graphics, bounds, annotsUnder, null, ignoreErrors);
      }


      using (var mainStream = GetStream())
      {
        // Guards against a null stream by using an empty one, so the reader always gets a stream.
        var ms = mainStream ?? PdfUtil.EmptyStream;

        ContentStreamReader reader = new ContentStreamReader(Doc, ms, true, this.ResourceDictionary);

        // Example: a 612x792 point page at 96 DPI renders at 816x1056; with bounds of 408x528 both
        // scale factors are 0.5.
        var m = GetUserToDeviceMatrix(graphics.Resolution, graphics.Resolution);

        var renderSize = GetRenderSize(graphics.Resolution, graphics.Resolution);

        Matrix3x2 scaleMatrix = Matrix3x2.Identity;
        scaleMatrix.M31 = bounds.X;
        scaleMatrix.M32 = bounds.Y;

        scaleMatrix.M11 = bounds.Width / renderSize.Width;
        scaleMatrix.M22 = bounds.Height / renderSize.Height;

        float tol = 0;
        if (!graphics.IsVectorGraphics)
        {
          // Only raster targets get a tolerance: half of the larger inverse scale. A scale of 0.5
          // gives (1/0.5)/2 = 1.
          tol = Math.Max(1f / scaleMatrix.M11, 1f / scaleMatrix.M22) / 2;
          // in addition to min stroke width check
          // tolerance for round errors
        }

        // Under `System.Numerics` row-vector convention, `Multiply(m, scaleMatrix)` applies `m`
        // first and then the fit to bounds.
        var renderer = new ContentStreamRenderer(reader, Matrix3x2.Multiply(m, scaleMatrix), this.ResourceDictionary, graphics, renderingCache, tol, ignoreErrors);

        renderer.Do();
      }

      if (annotsOnTop != null)
      {
        DrawAnnotations(graphics, bounds, annotsOnTop, null, ignoreErrors);
      }

    }

    /// <summary>
    /// Returns each annotation, in collection order, paired with its rectangle in the device space
    /// of `bounds`. Rotation is included because `ignoreRotate` is false.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public IList<Tuple<AnnotationBase, RectangleF>> GetAnnotations(RectangleF bounds, float dpiX, float dpiY)
    {
      var m = GetUserToDeviceMatrix(dpiX, dpiY, false);

      var renderSize = GetRenderSize(dpiX, dpiY);

      Matrix3x2 scaleMatrix = Matrix3x2.Identity;
      scaleMatrix.M31 = bounds.X;
      scaleMatrix.M32 = bounds.Y;

      scaleMatrix.M11 = bounds.Width / renderSize.Width;
      scaleMatrix.M22 = bounds.Height / renderSize.Height;

      m = Matrix3x2.Multiply(m, scaleMatrix);

      var result = new Tuple<AnnotationBase, RectangleF>[mi_Annotations.Count];

      // Mirrors y about the media box bottom before applying `m`. For example, with `Bottom` at
      // 792, y = 700 becomes 92.
      Matrix3x2 convertForText = Matrix3x2.Identity;
      convertForText.M22 = -1;
      convertForText.M32 = _mediaBox.Bottom;
      convertForText = Matrix3x2.Multiply(convertForText, m);

      for (int i = 0; i < mi_Annotations.Count; i++)
      {
        var ann = mi_Annotations[i];
        RectangleF tr;
        // Only annotations that belong to exactly one page get the mirrored transform; the others
        // are transformed by `m` directly.
        if (ann.Pages.Count == 1)
        {
          tr = convertForText.Transform(ann.Rect).ToRect();
        }
        else
        {
          tr = m.Transform(ann.Rect).ToRect();
        }
        result[i] = new Tuple<AnnotationBase, RectangleF>(ann, tr);
      }

      return result;
    }

    /// <summary>
    /// Builds two matrices, `m` with rotation and `mc` without, both fitted to `bounds`, plus
    /// mirrored versions of each for annotations that belong to a single page.
    /// </summary>
    public void DrawAnnotations(C1Graphics graphics, RectangleF bounds, IList<AnnotationBase> annotations, RenderingCache renderingCache = null, bool ignoreErrors = true)
    {
      var m = GetUserToDeviceMatrix(graphics.Resolution, graphics.Resolution);
      var mc = GetUserToDeviceMatrix(graphics.Resolution, graphics.Resolution, true);

      var renderSize = GetRenderSize(graphics.Resolution, graphics.Resolution);

      Matrix3x2 scaleMatrix = Matrix3x2.Identity;
      scaleMatrix.M31 = bounds.X;
      scaleMatrix.M32 = bounds.Y;

      scaleMatrix.M11 = bounds.Width / renderSize.Width;
      scaleMatrix.M22 = bounds.Height / renderSize.Height;

      m = Matrix3x2.Multiply(m, scaleMatrix);
      mc = Matrix3x2.Multiply(mc, scaleMatrix);

      Matrix3x2 convertForText = Matrix3x2.Identity;
      convertForText.M22 = -1;
      convertForText.M32 = _mediaBox.Bottom;
      convertForText = Matrix3x2.Multiply(convertForText, m);

      Matrix3x2 convertForTextC = Matrix3x2.Identity;
      convertForTextC.M22 = -1;
      convertForTextC.M32 = _mediaBox.Bottom;
      convertForTextC = Matrix3x2.Multiply(convertForTextC, mc);

      foreach (var annotation in annotations)
      {
        var fx = annotation.GetRenderFormXObject();
        if (fx != null)
        {
          // An annotation with a render form XObject draws that XObject into its converted
          // rectangle using `m` and the page resources; the other branch is not used for it.
          var cr = annotation.Convert(annotation.Rect);
          fx.Draw(graphics, cr, m, _resourceDictionary, renderingCache, ignoreErrors);
        }
        else
          if (annotation.Pages.Count == 1)
          {
            annotation.Draw(graphics, convertForText, convertForTextC);
          }
          else
          {
            annotation.Draw(graphics, m, mc);
          }
      }
    }

    /// <summary>
    /// Draws every annotation of the page in collection order, without the flag filtering that
    /// `Draw` applies.
    /// </summary>
    public void DrawAnnotations(C1Graphics graphics, RectangleF bounds, RenderingCache renderingCache = null)
    {
      DrawAnnotations(graphics, bounds, mi_Annotations, null);
    }

    /// <summary>
    /// Returns null when the page is not in a document.
    /// </summary>
    public PageLabelingRange GetPageLabelingRange()
    {
      var i = Index;
      return Doc?.PageLabelingRangesInt.GetRange(i);
    }

    /// <summary>
    /// Falls back to the 1-based index when no labeling range covers the page; for example, index 4
    /// gives "5". A page with no document gets an empty string.
    /// </summary>
    public string GetLabel()
    {
      if (Doc == null)
        return string.Empty;

      var i = Index;
      PageLabelingRange range = Doc.PageLabelingRangesInt.GetRange(i);
      if (range != null)
      {
        return range.GetPageLabel(i);
      }
      else
        return (Index + 1).ToString();
    }

    /// <summary>
    /// Scans the merged content with the page resources; the stream is disposed when the scan
    /// finishes.
    /// </summary>
    public ICollection<Text.Font> GetUsedFonts()
    {
      using (var stream = GetStream())
      {
        return FontListBuilder.GetUsedFonts(Doc, stream, _resourceDictionary);
      }
    }

    public TextMap.ITextMap GetTextMap(float dpiX = 72, float dpiY = 72, bool ignoreErrors = true)
    {
      return Map.Build(this, dpiX, dpiY, ignoreErrors);
    }

    /// <summary>
    /// Get text from the page. Returns <c>null</c> if the page has no text.
    /// </summary>
    /// <param name="ignoreErrors">True if the method should do its best without throwing exceptions (for example, if some fonts in the document cannot be parsed).
    /// Note that in this case the result may be incomplete.</param>
    /// <returns>Returns <c>null</c> if the page has no text.</returns>
    public string GetText(bool ignoreErrors = true)
    {
      // Builds the map at 72 DPI and appends CRLF after every line, the last one included.
      var textMap = Map.Build(this, 72, 72, ignoreErrors);
      if (textMap == null)
        return null;

      var sb = new StringBuilder();
      foreach (var l in textMap)
      {
        sb.Append(l.Text);
        sb.Append("\r\n");
      }

      return sb.ToString();
    }

    /// <summary>
    /// Uses the crop box if present, otherwise the media box, scaled by DPI/72 and swapped for
    /// quarter turns. Example: 612x792 at 144 DPI gives 1224x1584, and with `Rotate` = -90 it
    /// becomes 1584x1224.
    /// </summary>
    public SizeF GetRenderSize(float deviceDpiX, float deviceDpiY)
    {
      var size = _cropBox.HasValue ? _cropBox.Value.Size : _mediaBox.Size;

      size.Width *= deviceDpiX / 72.0f;
      size.Height *= deviceDpiY / 72.0f;

      // adjust for rotation
      var r = Rotate % 360;
      if (r < 0)
        r += 360;
      if (r == 90 || r == 270)
        return new SizeF(size.Height,  size.Width);
      else
        return size;
    }

    /// <summary>
    /// Maps PDF user space (y up) to device pixels (y down), scaled by DPI/72. `Bottom` of a
    /// `RectangleF` is its largest y, which is the visual top of the page. At rotation 0, the point
    /// (`Left`, `Bottom`) maps to (0,0).
    /// </summary>
    public Matrix3x2 GetUserToDeviceMatrix(float deviceDpiX, float deviceDpiY, bool ignoreRotate = false)
    {
      //pdf origin at lower left
      //image,cg origin at upper left

      var pageFrame = _cropBox.HasValue ? _cropBox.Value : _mediaBox;

      //x' = x -left
      float tx = -pageFrame.Left;
      //y' = top - y
      float ty = pageFrame.Bottom;

      float rx = deviceDpiX / 72.0f;
      float ry = deviceDpiY / 72.0f;

      // Gives the same matrix as rotation 0.
      if (ignoreRotate)
      {
        return new Matrix3x2(
          rx,
          0,
          0,
          -ry,
          tx * rx,
          ty * ry);
      }

      var r = Rotate % 360;
      if (r < 0)
        r += 360;
      switch (r)
      {
        case 0:
          return new Matrix3x2(
            rx,
            0,
            0,
            -ry,
            tx * rx,
            ty * ry);
        case 90:
          // For equal DPI this yields x' = (y - Top)*r and y' = (x - Left)*r, so (`Left`, `Top`)
          // maps to the origin.
          return new Matrix3x2(
            0,
            rx,
            ry,
            0,
            -pageFrame.Top * rx,
            tx * ry);

        case 180:
          return new Matrix3x2(
            -rx,
            0,
            0,
            ry,
            pageFrame.Right * rx,
            -pageFrame.Top * ry);
        case 270:
          return new Matrix3x2(
            0,
            -rx,
            -ry,
            0,
            ty * rx,
            pageFrame.Right * ry);
      }

      // Reached for angles that are not multiples of 90, which only `Read` can store; they render
      // as unrotated.
      return new Matrix3x2(
        rx,
        0,
        0,
        -ry,
        tx * rx,
        ty * ry);
    }

    /// <summary>
    /// Separates streams with one space so tokens at the end of one stream and the start of the
    /// next do not merge. The result is rewound and owned by the caller; with no streams it is
    /// empty.
    /// </summary>
    public Stream GetStream()
    {
      MemoryStream content = new MemoryStream();
      for (int i = 0; i < _contentStreams.Count; i++)
      {
        _contentStreams[i].CopyContentToStream(content);
        if (i < _contentStreams.Count - 1)
          content.WriteByte((byte)' ');
      }

      content.Seek(0, SeekOrigin.Begin);

      return content;
    }

    #endregion

    #region properties

    public AnnotationsTabsOrder? AnnotationsTabsOrder { get => _annotationsTabsOrder; set => _annotationsTabsOrder = value; }

    public PageContentStreamCollection ContentStreams { get { return _contentStreams; } }

    public PdfDocument Doc { get { return _owner == null ? null : _owner.Doc; } }

    /// <summary>
    /// Linear search through the document's pages on every call.
    /// </summary>
    public int Index { get { var doc = Doc; return doc == null ? -1 : doc.Pages.IndexOf(this); } }

    public PageCollection Owner { get { return _owner; } internal set { _owner = value; } }

    /// <summary>
    /// Always the media box, even when a crop box is set.
    /// </summary>
    public RectangleF Bounds { get { return _mediaBox; } }

    /// <summary>
    /// Direcltly access to media box to avoid useless casts
    /// </summary>
    public RectangleF MediaBox
    {
      get { return _mediaBox; }

      set
      {
        if (_mediaBox == value)
          return;

        _mediaBox = value;
      }
    }
    /// <summary>
    /// Unlike `Read`, this setter does not turn a value equal to the media box into null.
    /// </summary>
    public RectangleF? CropBox { get => _cropBox; set => _cropBox = value; }
    public RectangleF? BleedBox { get => _bleedBox; set => _bleedBox = value; }
    public RectangleF? TrimBox { get => _trimBox; set => _trimBox = value; }
    public RectangleF? ArtBox { get => _artBox; set => _artBox = value; }

    /// <summary>
    /// Reads and writes whichever box is active, the crop box if present, and keeps that box's X
    /// and Y when resizing.
    /// </summary>
    public SizeF Size
    {
      get
      {
        if (_cropBox.HasValue)
          return _cropBox.Value.Size;
        else
          return _mediaBox.Size;
      }
      set
      {
        if (_cropBox.HasValue)
          CropBox = new RectangleF(_cropBox.Value.X, _cropBox.Value.Y, value.Width, value.Height);
        else
          MediaBox = new RectangleF(_mediaBox.X, _mediaBox.Y, value.Width, value.Height);
      }
    }

    /// <summary>
    /// Auxiliary property to be used in descendant classes.
    /// </summary>
    public object Tag { get => _tag; set => _tag = value; }

    /// <summary>
    /// Collection of page annotations.
    /// </summary>
    public AnnotationCollection Annotations { get { return mi_Annotations; } }

    public int Rotate { get=>_rotate;  
      set
      {
        // Negative values and values of 360 or more pass this check; geometry code reduces them
        // modulo 360, so 450 acts as 90.
        if (value % 90 != 0) throw new ArgumentException();
        _rotate = value;
      }
    }
    #endregion

    #region IDocProvider Members

    PdfDocument IDocProvider.Doc
    {
      get { return Doc; }
    }

    #endregion

    #region IContentItem Members
    /// <summary>
    /// Always reports null and ignores assignments; pages use `StructParents` instead.
    /// </summary>
    int? IContentItem.StructParent
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    int? IContentItem.StructParents
    {
      get
      {
        return StructParents;
      }
      set
      {
        StructParents = value;
      }
    }
    #endregion
  }

  /// <summary>
  /// Keeps each bead's `PageInt` in step with membership, so a bead belongs to at most one page at
  /// a time.
  /// </summary>
  internal class PageArticleBeadCollection : System.Collections.ObjectModel.Collection<Articles.ArticleBead>
  {
    private Page _owner;

    internal PageArticleBeadCollection(Page owner)
    {
      _owner = owner;
    }

    protected override void ClearItems()
    {
      foreach (var ab in this)
      {
        ab.PageInt = null;
      }
      base.ClearItems();
    }

    protected override void InsertItem(int index, Articles.ArticleBead item)
    {
      // Checked before inserting, so the collection is unchanged when the exception is thrown.
      if (item != null && item.PageInt != null)
        throw new Exception(Common.Localization.Strings.ItemAlreadyHasOwner);
      base.InsertItem(index, item);
      if (item != null)
        item.PageInt = _owner;
    }

    protected override void RemoveItem(int index)
    {
      var ann = base[index];
      base.RemoveItem(index);
      if (ann != null)
      {
        ann.PageInt = null;
      }
    }

    /// <summary>
    /// Re-setting a slot to the bead already in it throws, because that bead's `PageInt` is already
    /// this page. The outgoing bead is released only after the replacement succeeds.
    /// </summary>
    protected override void SetItem(int index, Articles.ArticleBead item)
    {
      if (item != null && item.PageInt != null)
        throw new Exception(Common.Localization.Strings.ItemAlreadyHasOwner);
      var ann = base[index];
      base.SetItem(index, item);
      if (item != null)
        item.PageInt = _owner;
      if (ann != null)
      {
        ann.PageInt = null;
      }
    }

    public Page Owner { get { return _owner; } }
  }

  /// <summary>
  /// Every path that drops a stream (remove, replace or clear) calls `OnRemoved` on it before it
  /// leaves the collection.
  /// </summary>
  internal class PageContentStreamCollection : System.Collections.ObjectModel.Collection<PageContentStream>
  {
    Page _owner;

    internal PageContentStreamCollection(Page owner)
    {
      _owner = owner;
    }


    protected override void ClearItems()
    {
      foreach (var cs in this)
      {
        cs.OnRemoved();
      }
      base.ClearItems();
    }

    protected override void InsertItem(int index, PageContentStream item)
    {
      base.InsertItem(index, item);
    }

    protected override void RemoveItem(int index)
    {
      this[index].OnRemoved();
      base.RemoveItem(index);
    }

    protected override void SetItem(int index, PageContentStream item)
    {
      this[index].OnRemoved();
      base.SetItem(index, item);
    }

    public Page Owner { get { return _owner; } }

    public PdfDocument Doc
    {
      get
      {
        return _owner.Doc;
      }
    }

    /// <summary>
    /// Null when there are no streams.
    /// </summary>
    public PageContentStream Last
    {
      get
      {
        if (Count == 0)
          return null;
        else
          return this[Count - 1];
      }
    }

    /// <summary>
    /// The new stream takes the owner page's current document, which is null if the page is not in
    /// a document.
    /// </summary>
    public PageContentStream Add()
    {
      var r = new PageContentStream(Doc);
      Add(r);
      return r;
    }

    public PageContentStream Insert(int index)
    {
      var r = new PageContentStream(Doc);
      Insert(index, r);
      return r;
    }
  }

  internal class PageContentStream : ContentStream
  {
    PdfDocument _doc;

    internal class Parser : PdfObjParser<PageContentStream, PdfStreamObject>
    {
      #region Singleton
      public static readonly PageContentStream.Parser Instance = new PageContentStream.Parser();
      #endregion
      /// <summary>
      /// Always succeeds and returns a new instance tied to the stream object's document, filled by
      /// `Read`.
      /// </summary>
      protected override bool TryParse(PdfParser parser, PdfStreamObject value, out PageContentStream obj)
      {
        obj = new PageContentStream(value.Doc);
        obj.Read(value);
        return true;
      }
    }

    public PageContentStream(PdfDocument doc)
    {
      _doc = doc;
    }

    public PdfDocument Doc
    {
      get
      {
        return _doc;
      }
    }

    /// <summary>
    /// for parser
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="streamProvider"></param>
    internal PageContentStream(PdfDocument doc, IPdfStreamProvider streamProvider)
    {
      // Parser-side constructor that attaches the stream provider directly instead of reading it.
      _doc = doc;
      m_StreamObject = streamProvider;
    }

    internal void OnRemoved()
    {
    }

    public override Stream GetStream()
    {
      return base.GetStream();
    }
  }
}

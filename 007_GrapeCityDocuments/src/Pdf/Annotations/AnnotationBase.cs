/*
 * Holds the data shared by every PDF annotation type and reads it from an annotation dictionary.
 * The nested Parser picks a subclass from the Subtype entry, creates it, calls the virtual Read to
 * fill the common fields (subclasses extend it), and keeps entries outside GetKnownProps in
 * mi_UnknownProps. Setters that change something drawn call OnPropertyAffectingAppearanceChanged,
 * a hook subclasses override, and the border's own PropertyChanged events reach the same hook.
 * Page membership lives in mi_Pages, which the page-side AnnotationCollection keeps in step, and
 * Doc and the coordinate Convert helpers depend on the first page in it.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Numerics;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Annotations
{
  abstract class AnnotationBase : 
    PdfIndirectSerializableObject, 
    IOwnedObject,
    IDocProvider,
    IContentItem
  {
    /// <summary>
    /// Same value that Read uses when CA is absent and that m_Opacity starts with.
    /// </summary>
    internal const float c_DefOpacity = 1f;
    internal const AnnotationFlags c_DefFlags = AnnotationFlags.None;
    private static readonly float[] NoBorder = new float[3];

    /// <summary>
    /// Maps BorderStyle values to the style names stored in the border dictionary; ReadBorder uses
    /// it to fill mi_StyleName for the Dashed and Solid cases.
    /// </summary>
    internal static readonly EnumMap<BorderStyle> BorderStyleMap = new EnumMap<BorderStyle>(BorderStyle.Unknown,
      Tuple.Create(BorderStyle.None, (object)String.Empty),
      Tuple.Create(BorderStyle.Solid, (object)"S"),
      Tuple.Create(BorderStyle.Dashed, (object)"D"),
      Tuple.Create(BorderStyle.Beveled, (object)"B"),
      Tuple.Create(BorderStyle.Inset, (object)"I"),
      Tuple.Create(BorderStyle.Underline, (object)"U"));

    /// <summary>
    /// Keys handled by the base Read, plus Type and Subtype; TryParse copies every other dictionary
    /// entry into mi_UnknownProps. Subclasses that read more keys extend the set through
    /// GetKnownProps.
    /// </summary>
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>()
    {
      "Type",
      "Subtype",
      "Rect",
      "Contents",
      "NM",
      "F",
      "C",
      "AS",
      "StructParent",
      "AF",
      "AP",
      "Border",
      "BS",
      "CA",
      "Rotate"
    };
    /// <summary>
    /// Set only through IOwnedObject.Owner.
    /// </summary>
    private AnnotationCollection _owner;
    /// <summary>
    /// Pages this annotation is placed on; the first entry is what Page returns and where Doc comes
    /// from.
    /// </summary>
    internal AnnotationPagesCollection mi_Pages;
    private protected RectangleF _rect;
    private string _contents;
    private string _name;
    private AnnotationFlags _flags;
    private protected float m_Opacity = 1f;
    private protected Color m_Color;
    /// <summary>
    /// Stays null until the AppearanceStreams getter creates it, so the helpers below test the
    /// field rather than the property to avoid creating an empty one.
    /// </summary>
    internal AppearanceStreams mi_AppearanceStreams;
    private string _appearanceState;
    private int? _structParent;
    private AssociatedFiles _associatedFiles;
    private Border _border;
    private protected int m_Rotate;
    private object _userData;
    /// <summary>
    /// Filled by Parser.TryParse after Read; null when the annotation was not parsed.
    /// </summary>
    private PdfDict mi_UnknownProps;

    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    public AnnotationBase()
    {
      // GetDefColor is virtual, so a subclass override runs here before that subclass's own
      // constructor body and can't rely on fields it sets.
      this.m_Color = this.GetDefColor();
      this._border = new Border();
      // Subscribing here routes any later edit of the border's properties into
      // OnPropertyAffectingAppearanceChanged.
      this._border.PropertyChanged += new PropertyChangedEventHandler(this.OnBorderPropertyChanged);
      this.mi_Pages = new AnnotationPagesCollection(this);
    }

    private void OnBorderPropertyChanged(object sender, PropertyChangedEventArgs propertyName)
    {
      this.OnPropertyAffectingAppearanceChanged();
    }

    private protected virtual Color GetDefColor()
    {
      return Color.Black;
    }

    internal abstract string GetPdfType();

    /// <summary>
    /// Adds the form's default resources (when the annotation has a document) and then the
    /// appearance streams' resources; the target is a set, so a dictionary found twice is kept
    /// once. ParseAppearanceString uses these to resolve font names.
    /// </summary>
    private protected virtual void GetResourceDictionaries(HashSet<ResourceDictionary> resourceDictionaries)
    {
      if (this.Doc != null && this.Doc.AcroForm.DefaultResources != null)
        resourceDictionaries.Add((ResourceDictionary) this.Doc.AcroForm.DefaultResources);
      if (this.mi_AppearanceStreams == null)
        return;
      this.mi_AppearanceStreams.GetResourceDictionaries(resourceDictionaries);
    }

    private protected virtual bool UseColorAsBorderColor
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Setting an equal color does nothing, so no appearance hook fires.
    /// </summary>
    private protected Color Color
    {
      get
      {
        return this.m_Color;
      }
      set
      {
        if (this.m_Color == value)
          return;
        this.m_Color = value;
        this.OnPropertyAffectingAppearanceChanged();
      }
    }

    private protected Border Border
    {
      get
      {
        return this._border;
      }
      // Unhooks the old border before taking the new one so edits to a detached border no longer
      // reach this annotation; null is accepted and simply leaves nothing subscribed.
      set
      {
        if (object.ReferenceEquals((object) this._border, (object) value))
          return;
        if (this._border != null)
          this._border.PropertyChanged -= new PropertyChangedEventHandler(this.OnBorderPropertyChanged);
        this._border = value;
        if (this._border != null)
          this._border.PropertyChanged += new PropertyChangedEventHandler(this.OnBorderPropertyChanged);
        this.OnPropertyAffectingAppearanceChanged();
      }
    }

    private protected float Opacity
    {
      get
      {
        return this.m_Opacity;
      }
      set
      {
        if ((double) this.m_Opacity == (double) value)
          return;
        this.m_Opacity = value;
        this.OnPropertyAffectingAppearanceChanged();
      }
    }

    internal virtual HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    /// <summary>
    /// Each group of 8 floats becomes one Quadrilateral, with the stored points reordered: for x1
    /// y1 x2 y2 x3 y3 x4 y4 it yields A=(x3,y3), B=(x1,y1), C=(x2,y2), D=(x4,y4). A missing array
    /// or a length not a multiple of 8, such as 12, adds nothing.
    /// </summary>
    private protected void ReadQuadPoints(IPdfDictHolder pdh, string key, IList<Quadrilateral> area)
    {
      float[] array;
      if (!pdh.TryGetFloatArray("QuadPoints", out array, false) || array.Length % 8 != 0)
        return;
      for (int index = 0; index < array.Length; index += 8)
        area.Add(new Quadrilateral(new PointF(array[index + 4], array[index + 5]), new PointF(array[index], array[index + 1]),
          new PointF(array[index + 2], array[index + 3]), new PointF(array[index + 6], array[index + 7])));
    }

    /// <summary>
    /// A BS dictionary takes priority over a Border array. From the array, element 2 is the width
    /// and a fourth element is a dash pattern that makes the style Dashed; with no fourth element
    /// the style is Solid with no dashes, and with two or fewer elements the width is left as it
    /// was. Without either entry the border is Solid, width 1, no dashes.
    /// </summary>
    private protected virtual void ReadBorder(IPdfDictHolder pdh)
    {
      IPdfDictHolder result1;
      if (pdh.TryGetDict("BS", out result1))
      {
        this._border.mi_Width = result1.GetFloat("W", 1f);
        this._border.mi_StyleName = result1.GetName("S", "S");
        result1.TryGetFloatArray("D", out this._border.mi_DashPattern, false);
      }
      else
      {
        IPdfArrayHolder result2;
        if (pdh.TryGetArray("Border", out result2))
        {
          if (result2.Value.Count > 2)
            this._border.mi_Width = result2.GetFloat(2, 1f);
          if (result2.Value.Count > 3)
          {
            result2.TryGetFloatArray(3, out this._border.mi_DashPattern);
            this._border.mi_StyleName = (string) AnnotationBase.BorderStyleMap.ToObj(BorderStyle.Dashed);
          }
          else
          {
            this._border.mi_DashPattern = (float[]) null;
            this._border.mi_StyleName = (string) AnnotationBase.BorderStyleMap.ToObj(BorderStyle.Solid);
          }
        }
        else
        {
          this._border.mi_StyleName = (string) AnnotationBase.BorderStyleMap.ToObj(BorderStyle.Solid);
          this._border.mi_DashPattern = (float[]) null;
          this._border.mi_Width = 1f;
        }
      }
    }

    /// <summary>
    /// Reads the H entry and accepts either the one-letter or the full name, e.g. "I" and "Invert"
    /// both give Invert; any other value, or no entry, returns defValue.
    /// </summary>
    internal HighlightingMode ReadHighlightingMode(IPdfDictHolder pdh, string key, HighlightingMode defValue)
    {
      string result;
      if (pdh.TryGetNameOrString("H", out result))
      {
        switch (result)
        {
          case "N":
          case "None":
            return HighlightingMode.None;
          case "I":
          case "Invert":
            return HighlightingMode.Invert;
          case "O":
          case "Outline":
            return HighlightingMode.Outline;
          case "P":
          case "Push":
            return HighlightingMode.Push;
        }
      }
      return defValue;
    }

    /// <summary>
    /// Assigns the backing fields directly rather than through the setters, so reading doesn't call
    /// the appearance-change hooks.
    /// </summary>
    internal virtual void Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      this._rect = pdh.GetRect("Rect", RectangleF.Empty);
      this._contents = pdh.GetString("Contents", (string)null);
      this._name = pdh.GetString("NM", (string)null);
      this._flags = (AnnotationFlags) pdh.GetInt("F", 0);
      this.m_Opacity = pdh.GetFloat("CA", 1f);
      this.m_Color = pdh.GetColor("C", this.GetDefColor());
      this.ReadBorder(pdh);
      // Done after ReadBorder so the border color always follows the C entry (or the default
      // color).
      this._border.mi_Color = this.m_Color;
      this._appearanceState = pdh.GetName("AS", (string)null);
      this._structParent = pdh.GetInt("StructParent", new int?());
      this.m_Rotate = pdh.GetInt("Rotate", 0);
      GrapeCity.Documents.Pdf.AssociatedFiles.Read(doc, (Action<AssociatedFiles>) (af_ => this._associatedFiles = af_), pdh);
      IPdfDictHolder result;
      if (!pdh.TryGetDict("AP", out result))
        return;
      // Going through the property creates the AppearanceStreams object only when an AP dictionary
      // exists.
      this.AppearanceStreams.Read(doc, result);
    }

    /// <summary>
    /// Flips the rectangle's Y axis against the page's MediaBox; the flip is its own inverse, so
    /// calling this twice restores the original rectangle.
    /// </summary>
    internal virtual void UpdateCoords()
    {
      this._rect = this.Convert(this._rect);
    }

    /// <summary>
    /// Needs a page, because Page is null when mi_Pages is empty. With MediaBox bottom 792 and a
    /// rectangle at Y=100, height 50, the result is at Y = 792 - 100 - 50 = 642 with the same size.
    /// </summary>
    internal RectangleF Convert(RectangleF rect)
    {
      RectangleF mediaBox = this.Page.MediaBox;
      return new RectangleF(rect.X, mediaBox.Bottom - rect.Y - rect.Height, rect.Width, rect.Height);
    }

    /// <summary>
    /// Unlike the other overloads it does not read the page's MediaBox.
    /// </summary>
    internal Offsets Convert(Offsets offset)
    {
      return new Offsets(offset.Left, offset.Bottom, offset.Right, offset.Top);
    }

    /// <summary>
    /// Mirrors the point's Y against r.Bottom; with r.Bottom 792 a point at Y=100 becomes Y=692, X
    /// unchanged.
    /// </summary>
    internal static PointF Convert(PointF pt, RectangleF r) => new PointF(pt.X, r.Bottom - pt.Y);

    internal PointF Convert(PointF pt) => Convert(pt, Page.MediaBox);

    internal Quadrilateral Convert(Quadrilateral q)
      => new Quadrilateral(Convert(q.A), Convert(q.B), Convert(q.C), Convert(q.D));

    internal static Quadrilateral Convert(Quadrilateral q, RectangleF r)
      => new Quadrilateral(Convert(q.A, r), Convert(q.B, r), Convert(q.C, r), Convert(q.D, r));

    /// <summary>
    /// Converts each point against the first page's MediaBox into a new array; the input list is
    /// not modified.
    /// </summary>
    internal PointF[] Convert(IList<PointF> points)
    {
      PointF[] pointArray = new PointF[points.Count];
      for (int index = 0; index < pointArray.Length; ++index)
        pointArray[index] = this.Convert(points[index]);
      return pointArray;
    }

    /// <summary>
    /// Returns null when no appearance streams were created; otherwise the answer comes from the
    /// Normal appearance.
    /// </summary>
    internal string GetOnState()
    {
      if (this.mi_AppearanceStreams == null)
        return (string) null;
      return this.mi_AppearanceStreams.Normal.GetOnState();
    }

    internal virtual void OnPropertyAffectingAppearanceChanged()
    {
    }

    internal virtual void OnAppearancePropertyChanged()
    {
    }

    internal virtual void GetFonts(HashSet<GrapeCity.Documents.Pdf.Text.Font> fonts)
    {
      if (this.mi_AppearanceStreams == null)
        return;
      this.mi_AppearanceStreams.GetFonts(fonts);
    }

    internal virtual bool IsFontUsed(GrapeCity.Documents.Pdf.Text.Font font)
    {
      if (this.mi_AppearanceStreams != null)
        return this.mi_AppearanceStreams.IsFontUsed(font);
      return false;
    }

    internal virtual void GetFontText(GrapeCity.Documents.Pdf.Text.Font font, Dictionary<uint, string> fontText)
    {
      if (this.mi_AppearanceStreams == null)
        return;
      this.mi_AppearanceStreams.GetFontText(font, fontText);
    }

    /// <summary>
    /// Only the values the parser finds are copied to tf, so tf keeps its font, size or color for
    /// anything the string omits; a null or empty string leaves tf untouched. Resource dictionaries
    /// are gathered only when a font is to be resolved.
    /// </summary>
    internal void ParseAppearanceString(string appearanceString, C1TextFormat2 tf, bool parseFont)
    {
      if (string.IsNullOrEmpty(appearanceString))
        return;
      HashSet<ResourceDictionary> resourceDictionaries = new HashSet<ResourceDictionary>();
      if (parseFont)
        this.GetResourceDictionaries(resourceDictionaries);
      GrapeCity.Documents.Text.Font font;
      float? fontSize;
      Color? color;
      DefaultAppearanceStringParser.Parse(this.Doc, appearanceString, resourceDictionaries, parseFont, out font, out fontSize, out color);
      if (font != null)
        tf.Font = font;
      if (fontSize.HasValue)
        tf.FontSize = fontSize.Value;
      if (color.HasValue)
        tf.ForeColor = ColorExt.ToC1Color(color.Value);
    }

    /// <summary>
    /// Yields null when there are no appearance streams, no Normal appearance or no default form in
    /// it.
    /// </summary>
    internal virtual FormXObject GetRenderFormXObject()
    {
      return this.mi_AppearanceStreams?.Normal?.Default;
    }

    internal virtual void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
    }

    internal virtual bool DrawOverPageContent
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// True unless the NoRotate flag is set.
    /// </summary>
    internal virtual bool DrawUsePageRotate
    {
      get
      {
        return (this._flags & AnnotationFlags.NoRotate) == AnnotationFlags.None;
      }
    }

    /// <summary>
    /// True unless the NoZoom flag is set.
    /// </summary>
    internal virtual bool DrawUsePageZoom
    {
      get
      {
        return (this._flags & AnnotationFlags.NoZoom) == AnnotationFlags.None;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void ResetAppearance()
    {
      this.OnPropertyAffectingAppearanceChanged();
    }

    public object UserData
    {
      get
      {
        return this._userData;
      }
      set
      {
        this._userData = value;
      }
    }

    public string Contents
    {
      get
      {
        return this._contents;
      }
      set
      {
        if (this._contents == value)
          return;
        this._contents = value;
        this.OnPropertyAffectingAppearanceChanged();
      }
    }

    public RectangleF Rect
    {
      get
      {
        return this._rect;
      }
      set
      {
        if (this._rect == value)
          return;
        this._rect = value;
      }
    }

    public AnnotationFlags Flags
    {
      get
      {
        return this._flags;
      }
      set
      {
        if (this._flags == value)
          return;
        this._flags = value;
      }
    }

    /// <summary>
    /// Created empty on first access, so this never returns null; Read may replace it with the
    /// parsed files.
    /// </summary>
    public AssociatedFiles AssociatedFiles
    {
      get
      {
        if (this._associatedFiles == null)
          this._associatedFiles = new AssociatedFiles();
        return this._associatedFiles;
      }
    }

    /// <summary>
    /// Null while the annotation is on no page.
    /// </summary>
    public PdfDocument Doc
    {
      get
      {
        if (this.mi_Pages.Count > 0)
          return this.mi_Pages[0].Doc;
        return (PdfDocument) null;
      }
    }

    public IList<Page> Pages
    {
      get
      {
        return (IList<Page>) this.mi_Pages;
      }
    }

    public Page Page
    {
      get
      {
        if (this.mi_Pages.Count > 0)
          return this.mi_Pages[0];
        return (Page) null;
      }
      // Null removes the annotation from all pages; a page it is already on becomes its only page;
      // any other page replaces all current ones. Clearing before adding leaves the new page at
      // index 0, so Page returns it afterwards.
      set
      {
        if (value == null)
          this.mi_Pages.Clear();
        else if (this.mi_Pages.Contains(value))
          this.mi_Pages.RemoveAllExcept(value);
        else
        {
          this.mi_Pages.Clear();
          this.mi_Pages.Add(value);
        }
      }
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        if (this._name == value)
          return;
        this._name = value;
      }
    }

    public AppearanceStreams AppearanceStreams
    {
      get
      {
        if (this.mi_AppearanceStreams == null)
          this.mi_AppearanceStreams = new AppearanceStreams(this);
        return this.mi_AppearanceStreams;
      }
    }

    public string AppearanceState
    {
      get
      {
        return this._appearanceState;
      }
      // Fires OnAppearancePropertyChanged rather than the appearance-affecting hook the other
      // setters use.
      set
      {
        if (this._appearanceState == value)
          return;
        this._appearanceState = value;
        this.OnAppearancePropertyChanged();
      }
    }

    public bool Locked
    {
      get
      {
        return (this.Flags & AnnotationFlags.Locked) != AnnotationFlags.None;
      }
      // Goes through Flags, so the other flag bits are kept.
      set
      {
        if (value)
          this.Flags |= AnnotationFlags.Locked;
        else
          this.Flags &= ~AnnotationFlags.Locked;
      }
    }

    object IOwnedObject.Owner
    {
      get
      {
        return (object) this._owner;
      }
      set
      {
        this._owner = (AnnotationCollection)value;
      }
    }

    PdfDocument IDocProvider.Doc
    {
      get
      {
        return this.Doc;
      }
    }

    int? IContentItem.StructParent
    {
      get
      {
        return this.StructParent;
      }
      set
      {
        this.StructParent = value;
      }
    }


    internal int? StructParent
    {
      get
      {
        return this._structParent;
      }
      set
      {
        // Equivalent to comparing the two int? values: null and 0 count as different because
        // HasValue differs, so changing null to 0 stores 0.
        int? structParent1 = this._structParent;
        int? nullable1 = value;
        if ((structParent1.GetValueOrDefault() == nullable1.GetValueOrDefault() ? (structParent1.HasValue == nullable1.HasValue ? 1 : 0) : 0) != 0)
          return;
        this._structParent = value;
      }
    }


    /// <summary>
    /// Annotations report no StructParents value and ignore assignments to it.
    /// </summary>
    int? IContentItem.StructParents
    {
      get
      {
        return new int?();
      }
      set
      {
      }
    }

    internal class Parser : PdfObjParser<AnnotationBase, IPdfDictHolder>
    {
      /// <summary>
      /// Factory per Subtype name; the four text markup subtypes share TextMarkupAnnotation and
      /// differ only in the TextMarkupType passed in.
      /// </summary>
      private static readonly TypeTable<string, AnnotationBase> s_Annotations = new TypeTable<string, AnnotationBase>();
      public static readonly AnnotationBase.Parser Instance = new AnnotationBase.Parser();

      static Parser()
      {
        AnnotationBase.Parser.s_Annotations.Add("Circle", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new CircleAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("FileAttachment", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new FileAttachmentAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("FreeText", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new FreeTextAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Line", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new LineAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Link", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new LinkAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Widget", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new WidgetAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Square", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new SquareAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Stamp", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new StampAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Text", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new TextAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Watermark", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new WatermarkAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Popup", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new PopupAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Ink", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new InkAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Highlight", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new TextMarkupAnnotation(TextMarkupType.Highlight)));
        AnnotationBase.Parser.s_Annotations.Add("Underline", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new TextMarkupAnnotation(TextMarkupType.Underline)));
        AnnotationBase.Parser.s_Annotations.Add("Squiggly", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new TextMarkupAnnotation(TextMarkupType.Squiggly)));
        AnnotationBase.Parser.s_Annotations.Add("StrikeOut", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new TextMarkupAnnotation(TextMarkupType.StrikeOut)));
        AnnotationBase.Parser.s_Annotations.Add("Polygon", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new PolygonAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("PolyLine", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new PolyLineAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Sound", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new SoundAnnotation()));
        AnnotationBase.Parser.s_Annotations.Add("Redact", (TypeTable<string, AnnotationBase>.CreateDelegate) (() => (AnnotationBase)new RedactAnnotation()));
      }

      public static bool IsAnnotationSubtype(string s)
      {
        return AnnotationBase.Parser.s_Annotations.ContainsKey(s);
      }


      /// <summary>
      /// A dictionary with FT but no Subtype is read as a Widget. An empty or unregistered subtype
      /// returns false with obj null. Read must finish before the unknown-entry copy, which asks
      /// the new object for its GetKnownProps set.
      /// </summary>
      protected override bool TryParse(
  PdfParser parser,
  IPdfDictHolder value,
  out AnnotationBase obj)
      {
        string name = value.GetName("Subtype", (string)null);
        if (string.IsNullOrEmpty(name) && value.Value.ContainsKey("FT"))
          name = "Widget";
        obj = (AnnotationBase)null;
        if (string.IsNullOrEmpty(name))
          return false;
        TypeTable<string, AnnotationBase>.CreateDelegate createDelegate;
        if (!AnnotationBase.Parser.s_Annotations.TryGetValue(name, out createDelegate))
          return false;
        obj = createDelegate();
        obj.Read(parser.Doc, (IPdfDictHolder)value);
        value.Value.CopyToExcluding(ref obj.mi_UnknownProps, obj.GetKnownProps());
        return true;
      }


    }
  }
}

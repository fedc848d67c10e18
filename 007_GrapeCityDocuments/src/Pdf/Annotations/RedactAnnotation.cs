/*
 * Models a redaction mark: a collection of quadrilaterals marking the area, plus overlay settings
 * read from the annotation dictionary. The overlay settings are a fill colour, text, a repeat
 * flag, a justification, an appearance string and an overlay form. The annotation rectangle is
 * kept as the union of the quads, padded by one unit when a mark border colour is set. It is
 * recomputed whenever the collection or the border colour changes. Read and UpdateCoords detach
 * the collection handler while they fill or convert quads, so those bulk edits neither rebuild the
 * rectangle nor raise notifications. Draw renders only the mark fill and border.
 */
using C1.Win.Document;
using C1.Win.Document.Util;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class RedactAnnotation : MarkupAnnotation
  {
    /// <summary>
    /// Stroke width of each quad outline drawn by Draw.
    /// </summary>
    internal const float c_MarkBorderWidth = 2f;
    internal static readonly Color c_DefOverlayFillColor = Color.White;
    internal const bool c_DefOverlayTextRepeat = false;
    internal const VariableTextJustification c_DefOverlayTextJustification = VariableTextJustification.LeftJustified;
    /// <summary>
    /// Observable, so edits made by callers through Area rebuild _rect and raise the appearance
    /// notification.
    /// </summary>
    private ObservableCollection<Quadrilateral> _area;
    private Color _overlayFillColor = RedactAnnotation.c_DefOverlayFillColor;
    private string _overlayText;
    private VariableTextJustification _overlayTextJustification;
    private string _overlayTextAppearanceString;
    private bool _overlayTextRepeat;
    private FormXObject _overlayAppearanceStream;
    private Color? _markBorderColor;
    private Color? _markFillColor;
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>((IEnumerable<string>) MarkupAnnotation.s_KnownProps)
    {
      "QuadPoints",
      "IC",
      "RO",
      "OverlayText",
      "Repeat",
      "DA",
      "Q",
      "OC",
      "AFC"
    };

    public RedactAnnotation()
    {
      _area = new ObservableCollection<Quadrilateral>();
      _area.CollectionChanged += OnAreaChanged;
    }

    /// <summary>
    /// Needs at least one quad, since _area[0] throws on an empty collection, which is why callers
    /// check Count first. For example, quads bounding (0,0,10,10) and (20,5,10,10) give left 0, top
    /// 0, right 30 and bottom 15. With a border colour set, the result becomes (-1,-1) with size
    /// 32x17.
    /// </summary>
    private RectangleF GetAreaBounds()
    {
      RectangleF rect = _area[0].ToRect();
      float left = rect.Left;
      float top = rect.Top;
      float right = rect.Right;
      float bottom = rect.Bottom;
      for (int index = 1; index < _area.Count; ++index)
      {
        rect = _area[index].ToRect();
        left = Math.Min(left, rect.Left);
        top = Math.Min(top, rect.Top);
        right = Math.Max(right, rect.Right);
        bottom = Math.Max(bottom, rect.Bottom);
      }
      // The one-unit pad on each side equals half of c_MarkBorderWidth, so the outline stroked
      // along the quad edges stays inside the rectangle.
      if (_markBorderColor.HasValue)
      {
        --left;
        --top;
        ++right;
        ++bottom;
      }
      return new RectangleF(left, top, right - left, bottom - top);
    }

    private void OnAreaChanged(object sender, EventArgs e)
    {
      // When the last quad is removed, _rect keeps its previous value. The appearance notification
      // is raised in either case.
      if (_area.Count > 0)
        _rect = GetAreaBounds();
      OnPropertyAffectingAppearanceChanged();
    }

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override string GetPdfType()
    {
      return "Redact";
    }

    internal override void UpdateCoords()
    {
      base.UpdateCoords();
      // Replacing items would fire Replace events. With the handler detached, _rect stays as
      // base.UpdateCoords left it instead of being rebuilt after each converted quad.
      _area.CollectionChanged -= OnAreaChanged;
      for (int index = 0; index < _area.Count; ++index)
        _area[index] = Convert(_area[index]);
      _area.CollectionChanged += OnAreaChanged;
    }

    internal override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      // The same detach around reading keeps _rect as base.Read left it, rather than rebuilding it
      // from the quads just read.
      _area.CollectionChanged -= OnAreaChanged;
      ReadQuadPoints(pdh, "QuadPoints", _area);
      _area.CollectionChanged += OnAreaChanged;
      _overlayFillColor = pdh.GetColor("IC", RedactAnnotation.c_DefOverlayFillColor);
      _overlayAppearanceStream = pdh.GetObject<FormXObject, FormXObject, PdfStreamObject>(doc, "RO", (GrapeCity.Documents.Pdf.Parser.PdfObjParser<FormXObject, PdfStreamObject>) FormXObject.Parser.Instance);
      _overlayText = pdh.GetString("OverlayText", (string) null);
      _overlayTextRepeat = pdh.GetBool("Repeat", false);
      _overlayTextAppearanceString = pdh.GetString("DA", (string) null);
      // An absent "Q" reads as 0 and is cast straight to the enum.
      _overlayTextJustification = (VariableTextJustification) pdh.GetInt("Q", 0);
      // An absent "OC" or "AFC" leaves null, which means no border or no fill is drawn for the
      // mark.
      _markBorderColor = pdh.GetColor("OC", default(Color?));
      _markFillColor = pdh.GetColor("AFC", default(Color?));
    }

    internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
      // Null colours become Transparent. If neither is visible, Draw returns before touching the
      // transform.
      Color color1 = _markBorderColor.HasValue ? _markBorderColor.Value : Color.Transparent;
      Color color2 = _markFillColor.HasValue ? _markFillColor.Value : Color.Transparent;
      if (!color1.IsVisible() && !color2.IsVisible())
        return;
      Matrix3x2 transform = graphics.GetTransform();
      graphics.SetTransform(m);
      for (int index = 0; index < _area.Count; ++index)
      {
        Quadrilateral quad = _area[index];
        // Each quad is filled first so that its border is drawn over the fill's edge.
        if (color2.IsVisible())
          graphics.FillPolygon(quad, color2);
        if (color1.IsVisible())
          graphics.DrawPolygon(quad, color1, RedactAnnotation.c_MarkBorderWidth, GrapeCity.Documents.Drawing.DashStyle.Solid);
      }
      graphics.SetTransform(transform);
    }

    public ObservableCollection<Quadrilateral> Area
    {
      get
      {
        return _area;
      }
    }

    public Color OverlayFillColor
    {
      get
      {
        return _overlayFillColor;
      }
      set
      {
        if (_overlayFillColor == value)
          return;
        _overlayFillColor = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public string OverlayText
    {
      get
      {
        return _overlayText;
      }
      set
      {
        if (_overlayText == value)
          return;
        _overlayText = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public bool OverlayTextRepeat
    {
      get
      {
        return _overlayTextRepeat;
      }
      set
      {
        if (_overlayTextRepeat == value)
          return;
        _overlayTextRepeat = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public string OverlayTextAppearanceString
    {
      get
      {
        return _overlayTextAppearanceString;
      }
      set
      {
        if (_overlayTextAppearanceString == value)
          return;
        _overlayTextAppearanceString = value;
        // This setter and the OverlayAppearanceStream setter notify through
        // OnAppearancePropertyChanged, unlike the other overlay setters.
        OnAppearancePropertyChanged();
      }
    }

    public VariableTextJustification Justification
    {
      get
      {
        return _overlayTextJustification;
      }
      set
      {
        if (_overlayTextJustification == value)
          return;
        _overlayTextJustification = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public Color? MarkBorderColor
    {
      get
      {
        return _markBorderColor;
      }
      set
      {
        Color? markBorderColor = _markBorderColor;
        Color? nullable = value;
        // The value is unchanged when both are null or both hold equal colours, and the setter
        // then returns early.
        if ((markBorderColor.HasValue == nullable.HasValue ? (markBorderColor.HasValue ? (markBorderColor.GetValueOrDefault() == nullable.GetValueOrDefault() ? 1 : 0) : 1) : 0) != 0)
          return;
        _markBorderColor = value;
        // A border colour switches the padding on or off, so the bounds are rebuilt whenever quads
        // exist.
        if (_area.Count > 0)
          _rect = GetAreaBounds();
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public Color? MarkFillColor
    {
      get
      {
        return _markFillColor;
      }
      set
      {
        Color? markFillColor = _markFillColor;
        Color? nullable = value;
        if ((markFillColor.HasValue == nullable.HasValue ? (markFillColor.HasValue ? (markFillColor.GetValueOrDefault() == nullable.GetValueOrDefault() ? 1 : 0) : 1) : 0) != 0)
          return;
        _markFillColor = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public FormXObject OverlayAppearanceStream
    {
      get
      {
        return _overlayAppearanceStream;
      }
      set
      {
        if (_overlayAppearanceStream == value)
          return;
        _overlayAppearanceStream = value;
        OnAppearancePropertyChanged();
      }
    }
  }
}

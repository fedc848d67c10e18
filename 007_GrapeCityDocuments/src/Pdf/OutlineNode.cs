using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Outline item that holds a title, colour, style flags, a destination or action, an expanded
  /// state and child items, and is owned by an OutlineNodeCollection.
  /// </summary>
  internal class OutlineNode : PdfIndirectSerializableObject, IOwnedObject, IDocProvider
  {
    /// <summary>
    /// Creates an instance of <see cref="OutlineNode"/> class with default <see cref="Title"/>.
    /// </summary>
    public OutlineNode()
    {
    }

    /// <summary>
    /// Creates an instance of <see cref="OutlineNode"/> class with specified title.
    /// </summary>
    /// <param name="title">Outline item's title.</param>
    public OutlineNode(string title)
    {
      _title = title;
    }

    /// <summary>
    /// Creates an instance of <see cref="OutlineNode"/> class with specified title, destination and expanded state.
    /// </summary>
    /// <param name="title">Outline item's title.</param>
    /// <param name="dest">A destination to be displayed.</param>
    /// <param name="expanded">Specifies whether the node is expanded or collapsed when its parent is expanded.</param>
    public OutlineNode(string title, DestinationBase dest, bool expanded = false)
    {
      _title = title;
      _dest = dest;
      _expanded = expanded;
    }

    /// <summary>
    /// Creates an instance of <see cref="OutlineNode"/> class with specified title, action and expanded state.
    /// </summary>
    /// <param name="title">Outline item's title.</param>
    /// <param name="action">An action to be performed when the item is activated.</param>
    /// <param name="expanded">Specifies whether the node is expanded or collapsed when its parent is expanded.</param>
    public OutlineNode(string title, ActionBase action, bool expanded = false)
    {
      _title = title;
      _action = action;
      _expanded = expanded;
    }

    /// <summary>
    /// Fills the node from a parsed outline item dictionary and registers it with the parser under
    /// its object ID.
    /// </summary>
    internal void Read(PdfDocument doc, IPdfDictHolder ipdh)
    {
      PdfDocument.ParserLog?.BeginParseValue(GetType(), ipdh);

      var d = ipdh.Value;
      _title = d.GetString("Title").AsString();
      _textColor = d.GetDeviceRGBColor("C", c_DefColor);
      _textStyle = (FontStyle)d.GetInt("F", 0);

      // A negative Count marks a closed item; zero or a missing Count is read as expanded.
      _expanded = d.GetInt("Count", 0) >= 0;

      _action = d.GetObject<ActionBase, ActionBase, IPdfDictHolder>(doc, "A", ActionBase.Parser.Instance);

      _dest = d.GetObject<DestinationBase, DestinationBase, object>(doc, "Dest", DestinationBase.Parser.Instance);

      // Children are read only when a First entry exists, so a leaf never creates a child
      // collection on load.
      if (ipdh.Value.ContainsKey("First"))
      {
        Children.Read(doc, ipdh);
      }

      // Entries not listed in s_KnownProps are kept in _unknownProps, so the other keys are
      // neither parsed nor stored here.
      d.CopyToExcluding(ref _unknownProps, s_KnownProps);

      doc.Parser.SetParsedObject(ipdh.ObjID, this);

      // Runs after the children are read, so the child collection's Changed flag is cleared once
      // loading ends.
      Loaded(doc);

      PdfDocument.ParserLog?.EndOperation();
    }

    /// <summary>
    /// Clears the child collection's Changed flag so a freshly loaded tree does not look edited; a
    /// node with no child collection is skipped.
    /// </summary>
    internal override void Loaded(PdfDocument doc)
    {
      base.Loaded(doc);
      if (_children != null)
        _children.Changed = false;
    }

    /// <summary>
    /// Gets owner collection.
    /// </summary>
    public OutlineNodeCollection Owner => _owner;

    /// <summary>
    /// Gets owner document.
    /// </summary>
    public PdfDocument Doc => _owner?.Owner?.Doc;

    /// <summary>
    /// Gets parent node or null if it is root node or has not been added to tree yet.
    /// </summary>
    public OutlineNode Parent => _owner?.Owner as OutlineNode;

    /// <summary>
    /// Text that is displayed on the screen for this item.
    /// </summary>
    /// <remarks>
    /// Title should be a PDF text string.
    /// See also <see cref="GrapeCity.Documents.Pdf.Core.PdfStringValue.AsString"/> and <see cref="GrapeCity.Documents.Pdf.Core.PdfStringValue.FromString"/> methods.
    /// </remarks>
    public string Title
    {
      get => _title;
      set { _title = value; }
    }

    internal static readonly Color c_DefColor = Color.Black;

    /// <summary>
    /// Gets or sets color that is used to display the text of this outline item.
    /// </summary>
    public Color TextColor
    {
      get => _textColor;
      set
      {
        if(_textColor == value)
          return;
        _textColor = value;
      }
    }

    internal const FontStyle c_DefTextStyle = FontStyle.Regular;

    /// <summary>
    /// Gets or sets flags that specify text-style characteristics that is used to display the text of this outline item.
    /// </summary>
    public FontStyle TextStyle
    {
      get => _textStyle;
      set
      {
        if(_textStyle == value)
          return;
        _textStyle = value;
      }
    }

    /// <summary>
    /// Gets or sets <see cref="DestinationBase"/> that specifies a destination that shall be displayed when the outline item is opened.
    /// </summary>
    /// <remarks>
    /// Either <see cref="Action"/> or <see cref="Dest"/> shall be set, but not both.
    /// </remarks>
    public DestinationBase Dest
    {
      get => _dest;
      set
      {
        if(_dest == value)
          return;
        _dest = value;
      }
    }

    /// <summary>
    /// Gets or sets <see cref="ActionBase"/> that specifies an action that shall be performed when the outline item is opened.
    /// </summary>
    /// <remarks>
    /// Either <see cref="Action"/> or <see cref="Dest"/> shall be set, but not both.
    /// </remarks>
    public ActionBase Action
    {
      get => _action;
      set
      {
        if(_action == value)
          return;
        _action = value;
      }
    }

    /// <summary>
    /// Gets or sets whether the node is expanded or collapsed when its parent is expanded.
    /// </summary>
    public bool Expanded
    {
      get => _expanded;
      set
      {
        if(_expanded == value)
          return;
        _expanded = value;
      }
    }

    /// <summary>
    /// Gets children nodes.
    /// </summary>
    public OutlineNodeCollection Children
    {
      // Created on first access, so reading this property on a leaf gives it an empty child
      // collection.
      get
      {
        if (_children == null)
          _children = new OutlineNodeCollection(this);
        return _children;
      }
    }

    /// <summary>
    /// Gets whether node has children nodes.
    /// </summary>
    public bool HasChildren
    {
      get
      {
        // Uses _children directly, so it is false and allocates nothing when no child collection
        // exists.
        return _children?.Count > 0;
      }
    }

    object IOwnedObject.Owner
    {
      get => _owner;
      // The cast throws InvalidCastException for any owner that is not an OutlineNodeCollection;
      // null is accepted.
      set => _owner = (OutlineNodeCollection)value;
    }

    /// <summary>
    /// Style of font used to display the text of this outline item.
    /// </summary>
    [Flags]
    public enum FontStyle
    {
      Regular = 0,

      Italic = 1 << 0,

      Bold = 1 << 1
    }

    /// <summary>
    /// Keys read or rebuilt by this class; First, Last, Prev, Next and Parent are tree links and
    /// are not copied as unknown properties.
    /// </summary>
    private static readonly HashSet<string> s_KnownProps = new HashSet<string>()
    {
      "Title",
      "C",
      "F",
      "Count",
      "A",
      "Dest",
      "First",
      "Last",
      "Prev",
      "Next",
      "Parent"
    };

    internal const string c_DefTitle = "Outline";
    OutlineNodeCollection _owner;
    private string _title;
    private Color _textColor = c_DefColor;
    private FontStyle _textStyle;
    private DestinationBase _dest;
    private ActionBase _action;
    private bool _expanded;

    private OutlineNodeCollection _children;

    private PdfDict _unknownProps;
  }
}

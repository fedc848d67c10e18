/*
 * Models one node of a PDF interactive-form field tree and builds that tree from parsed PDF
 * dictionaries. Parse works out the field's type and flags, taking them from the nearest ancestor
 * that sets them, and picks the matching subclass. It then registers the object with the parser
 * and attaches its child fields and widget annotations. Last, it reads the field's own entries,
 * keeping unrecognised keys in UnknownProps. GetWriter uses the same inherited type and flags to
 * choose the writer that draws the widgets. Setters that change how the field looks notify every
 * widget through FireWidgetAppearancePropertyChanged.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  /// <summary>
  /// A node in a field tree. The owning FieldCollection supplies Parent, Doc and AcroForm. Child
  /// fields live in this node's own FieldCollection, and widgets in a FieldWidgetCollection, both
  /// created with this field as owner.
  /// </summary>
  internal class Field : PdfIndirectSerializableObject, IOwnedObject, IFieldCollectionOwner
  {
    /// <summary>
    /// Set through IOwnedObject.Owner. It stays null until a collection takes the field, so Parent,
    /// Doc and AcroForm are null until then.
    /// </summary>
    FieldCollection _owner;
    /// <summary>
    /// Null means this node does not set FT itself. GetActualType then looks up the parent chain.
    /// </summary>
    FieldType? _type;
    FieldFlags? _flags;
    string _name;
    string _alternateName;
    string _mappingName;
    private protected object m_Value;
    private protected object m_DefaultValue;
    TriggerEvents _events;
    FieldCollection _children;
    FieldWidgetCollection _widgets;
    /// <summary>
    /// Zero when the MaxLen key is absent. GetWriter treats only values above zero as enabling the
    /// comb writer.
    /// </summary>
    int _maxLen;
    /// <summary>
    /// Null means Q is not set here. ActualJustification then falls back to the parent chain.
    /// </summary>
    int? _justification;

    internal int mi_CalculationIndex;

    /// <summary>
    /// Receives the dictionary entries that are not in the known-key sets, so they are held
    /// alongside the parsed properties.
    /// </summary>
    internal PdfDict UnknownProps;

    object _userData;

    /// <summary>
    /// GetDefValue is virtual, so a subclass override supplies the starting values here. It runs
    /// before the subclass constructor body.
    /// </summary>
    public Field()
    {
      _children = new FieldCollection(this);
      _widgets = new FieldWidgetCollection(this);
      _events = new TriggerEvents(this);
      m_Value = GetDefValue();
      m_DefaultValue = GetDefValue();
    }

    /// <summary>
    /// Called by the MaxLen and Justification setters and by SetValueProp, so each widget can react
    /// to the change.
    /// </summary>
    private protected void FireWidgetAppearancePropertyChanged()
    {
      foreach (var wa in _widgets)
        wa.OnPropertyAffectingAppearanceChanged();
    }

    /// <summary>
    /// Holds the field-level additional actions, limited to four single-letter keys. Each accessor
    /// casts the stored action to ActionJavaScript.
    /// </summary>
    public class TriggerEvents : GrapeCity.Documents.Pdf.TriggerEvents
    {
      /// <summary>
      /// Returned by GetAllowedEventNames as the set of keys this event table works with.
      /// </summary>
      static readonly HashSet<string> s_AllowedEventNames = new HashSet<string> { c_KeyPress, c_FormatValue, c_ValueChanged, c_RecalculateValue };
      const string c_KeyPress = "K";
      const string c_FormatValue = "F";
      const string c_ValueChanged = "V";
      const string c_RecalculateValue = "C";
      readonly Field _owner;

      internal TriggerEvents(Field owner)
      {
        _owner = owner;
      }

      internal override HashSet<string> GetAllowedEventNames()
      {
        return s_AllowedEventNames;
      }

      protected override void OnActionChanged(string propName)
      {
        base.OnActionChanged(propName);
      }

      public ActionJavaScript KeyPress
      {
        get => (ActionJavaScript)this[c_KeyPress];
        set => this[c_KeyPress] = value;
      }
      public ActionJavaScript FormatValue
      {
        get => (ActionJavaScript)this[c_FormatValue];
        set => this[c_FormatValue] = value;
      }
      public ActionJavaScript ValueChanged
      {
        get => (ActionJavaScript)this[c_ValueChanged];
        set => this[c_ValueChanged] = value;
      }
      public ActionJavaScript RecalculateValue
      {
        get => (ActionJavaScript)this[c_RecalculateValue];
        set => this[c_RecalculateValue] = value;
      }
    }

    /// <summary>
    /// Virtual so subclasses can return a larger set. Parse passes it to CopyToExcluding, and any
    /// key outside it ends up in UnknownProps.
    /// </summary>
    private protected virtual HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }
    private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>()
    {
      "FT", "Ff", "T", "TU", "TM", "AA", "MaxLen", "V", "DV", "Opt", "TI", "Lock", "Kids", "I", "Parent", "DS", "RV", "Q"
    };

    /// <summary>
    /// FT and Ff are not read here because Parse has already set Type and Flags. A missing MaxLen
    /// gives 0 and a missing Q gives null. This base version always returns true.
    /// </summary>
    internal virtual bool Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      _name = pdh.GetString("T", null);
      _alternateName = pdh.GetString("TU", null);
      _mappingName = pdh.GetString("TM", null);
      _events.Read(doc, pdh);
      _maxLen = pdh.GetInt("MaxLen", 0);
      _justification = pdh.GetInt("Q", (int?)null);

      ParseValues(doc, pdh);
      return true;
    }

    /// <summary>
    /// Uses the inherited type and flags. Example: a kid with no FT, whose parent has FT Btn and
    /// the Radio bit in Ff, gets RadioButtonWriter. With no type anywhere in the chain, the plain
    /// FieldWriter is used.
    /// </summary>
    internal FieldWriter GetWriter()
    {
      var fieldType = GetActualType();
      if (fieldType == null)
        return FieldWriter.Instance;

      FieldFlags? fieldFlags = GetActualFlags();
      if (fieldFlags == null)
        fieldFlags = FieldFlags.None;

      switch (fieldType)
      {
        case FieldType.Btn:
          // Pushbutton is tested before Radio, so a field with both bits gets the push-button
          // writer.
          if ((fieldFlags & FieldFlags.Pushbutton) != FieldFlags.None)
            return PushButtonWriter.Instance;
          if ((fieldFlags & FieldFlags.Radio) != FieldFlags.None)
            return RadioButtonWriter.Instance;
          return CheckBoxWriter.Instance;
        case FieldType.Tx:
          // The comb writer needs a TextField with MaxLen above zero as well as the Comb bit.
          // Otherwise the plain text box writer is used.
          if (((this as TextField)?.MaxLen ?? 0) > 0 && (fieldFlags & FieldFlags.Comb) != FieldFlags.None)
            return CombTextBoxWriter.Instance;
          return TextBoxWriter.Instance;
        case FieldType.Ch:
          if ((fieldFlags & FieldFlags.Combo) != FieldFlags.None)
            return ComboBoxWriter.Instance;
          return ListBoxWriter.Instance;
        case FieldType.Sig:
          return SignatureWriter.Instance;
      }

      // Reached only for a FieldType value outside the four handled cases.
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Recursive: each Kids entry that is a field calls Parse again with this field as parent.
    /// </summary>
    internal static Field Parse(PdfDocument doc, IPdfDictHolder pdh, Field parent)
    {
      PdfDocument.ParserLog?.BeginParseValue(typeof(Field), pdh);
      var fieldType = pdh.Value.GetEnum<FieldType>("FT");
      int intFlags;

      FieldFlags? flags = null;
      if (pdh.Value.TryGetInt("Ff", out intFlags))
        flags = (FieldFlags)intFlags;

      // A kid without FT or Ff takes them from its parent, which has already been parsed. Only the
      // class choice uses these resolved values.
      var actualType = fieldType;
      if (actualType == null && parent != null)
        actualType = parent.GetActualType();

      var actualFlags = flags;
      if (actualFlags == null && parent != null)
        actualFlags = parent.GetActualFlags();

      if (actualFlags == null)
        actualFlags = FieldFlags.None;

      Field field;
      // A flag combination not covered here, such as Btn with no bits, falls into the last branch
      // of its case. An unresolved type gives a plain Field.
      if (actualType != null)
      {
        switch (actualType)
        {
          case FieldType.Btn:
            if ((actualFlags & FieldFlags.Pushbutton) != FieldFlags.None)
              field = new PushButtonField();
            else if ((actualFlags & FieldFlags.Radio) != FieldFlags.None)
              field = new RadioButtonField();
            else
              field = new CheckBoxField();
            break;
          case FieldType.Ch:
            if ((actualFlags & FieldFlags.Combo) != FieldFlags.None)
              field = new ComboBoxField();
            else
              field = new ListBoxField();
            break;
          case FieldType.Sig:
            field = new SignatureField();
            break;
          case FieldType.Tx:
            if ((actualFlags & FieldFlags.Comb) != FieldFlags.None)
              field = new CombTextField();
            else
              field = new TextField();
            break;
          default:
            field = new Field();
            break;
        }
      }
      else
        field = new Field();

      // Registered before the kids are parsed, so the object is known to the parser while its
      // descendants are read.
      doc.Parser.SetParsedObject(pdh.ObjID, field);

      // Only this dictionary's own FT and Ff are stored. Inherited values stay on the parent and
      // are found again by GetActualType and GetActualFlags.
      field.Type = fieldType;
      field.Flags = flags;

      // Added without a name check because T has not been read yet; Read runs at the end of Parse.
      if (parent != null)
        parent.Children.AddNoCheckName(field);

      bool kidsAreWidgets = false;
      PdfRef[] kids;
      if (pdh.Value.TryGetRefArray("Kids", out kids, false))
      {
        for (int i = 0; i < kids.Length; i++)
        {
          IPdfDictHolder field_i;
          if (kids[i].TryGetReferencedDict(out field_i))
          {
            bool isWidgetSubtype = false;
            string strValue;
            // A kid with FT is always a field. A kid without FT counts as a widget only if its
            // Subtype is Widget; any other kid is parsed as a field. Kids that do not resolve to a
            // dictionary are skipped.
            if (!field_i.Value.TryGetName("FT", out strValue))
              isWidgetSubtype = field_i.Value.TryGetName("Subtype", out strValue) && strValue == "Widget";

            if (!isWidgetSubtype)
              Parse(doc, field_i, field);
            else
            {
              var wa = AnnotationBase.Parser.Instance.Parse<WidgetAnnotation>(doc.Parser, kids[i]);
              // A kid that fails to parse as a widget is dropped and does not mark the kids as
              // widgets.
              if (wa != null)
              {
                field._widgets.Add(wa);
                kidsAreWidgets = true;
              }
            }
          }
        }
      }

      // When no kid is a widget, any Subtype key makes this one dictionary both field and widget.
      // A widget is then read from the same dictionary and takes over its object ID.
      if (!kidsAreWidgets)
      {
        string strValue;
        if (pdh.Value.TryGetName("Subtype", out strValue))
        {
          var wa = new WidgetAnnotation();
          wa.Read(doc, pdh);
          field._widgets.Add(wa);
          wa.OldObjID = pdh.ObjID;
          wa.Loaded(doc);
          //unknown props of widget, excluding all field props
          var widgetKnownProps = new HashSet<string>(wa.GetKnownProps());
          // For a merged dictionary, both the widget's and the field's keys are excluded, so
          // UnknownProps gets only keys neither side knows.
          foreach (var k in field.GetKnownProps())
            widgetKnownProps.Add(k);
          pdh.Value.CopyToExcluding(ref field.UnknownProps, widgetKnownProps);
        }
        else
          pdh.Value.CopyToExcluding(ref field.UnknownProps, field.GetKnownProps());
      }
      else
        pdh.Value.CopyToExcluding(ref field.UnknownProps, field.GetKnownProps());

      // Runs after children and widgets are attached, so overrides of Read and Loaded can see
      // them.
      field.Read(doc, pdh.Value);
      field.Loaded(doc);

      PdfDocument.ParserLog?.EndOperation();

      return field;
    }

    internal virtual object GetDefValue()
    {
      return null;
    }

    /// <summary>
    /// Empties each widget's page list so the widgets no longer refer to their pages.
    /// </summary>
    internal void OnRemove()
    {
      foreach (var wa in _widgets)
        wa.Pages.Clear();
    }

    /// <summary>
    /// Checks inherited flags. If no node in the chain sets Ff, every flag reads false.
    /// </summary>
    internal bool GetFlag(FieldFlags flag)
    {
      var flags = GetActualFlags();
      if (flags == null)
        return false;

      return (flags & flag) != 0;
    }

    /// <summary>
    /// Starts from the inherited flags but writes the result to this node's own Flags, so the node
    /// stops inheriting Ff. Example: parent Ff is ReadOnly and the child has none; setting
    /// child.Required to true stores ReadOnly|Required on the child.
    /// </summary>
    internal void SetFlag(FieldFlags flag, bool value)
    {
      var flags = GetActualFlags();
      if (flags == null)
        flags = FieldFlags.None;

      if (value)
        Flags = flags | flag;
      else
        Flags = (FieldFlags)(flags & ~flag);
    }

    /// <summary>
    /// Stores the value without notifying widgets. SetValueProp adds the notification.
    /// </summary>
    internal void SetValue(object value)
    {
      m_Value = value;
    }

    internal virtual void SetValueProp(object value)
    {
      SetValue(value);
      FireWidgetAppearancePropertyChanged();
    }

    /// <summary>
    /// The base version converts nothing: value is null and the result is false.
    /// </summary>
    internal virtual bool ConvertImportedValue(IList<string> importedValue, out object value)
    {
      value = null;
      return false;
    }

    internal virtual object ParseValue(object value)
    {
      return value;
    }

    /// <summary>
    /// Keys that are absent leave the values GetDefValue set in the constructor.
    /// </summary>
    internal virtual void ParseValues(PdfDocument doc, IPdfDictHolder pdh)
    {
      object value;
      if (pdh.TryGetRealValue("V", out value))
        m_Value = ParseValue(value);
      if (pdh.TryGetRealValue("DV", out value))
        m_DefaultValue = ParseValue(value);
    }

    /// <summary>
    /// Returns the first non-null Type found walking up from this node, or null at the root.
    /// </summary>
    internal FieldType? GetActualType()
    {
      Field p = this;
      FieldType? fieldType = p.Type;
      while (fieldType == null && p.Parent != null)
      {
        p = p.Parent;
        fieldType = p.Type;
      }
      return fieldType;
    }

    /// <summary>
    /// Reads the _flags fields directly while walking up. Returns null only if no node in the chain
    /// has Ff.
    /// </summary>
    internal FieldFlags? GetActualFlags()
    {
      Field p = this;
      FieldFlags? fieldFlags = p._flags;
      while (fieldFlags == null && p.Parent != null)
      {
        p = p.Parent;
        fieldFlags = p._flags;
      }
      return fieldFlags;
    }

    internal FieldType? Type
    {
      get { return _type; }
      set
      {
        if (_type == value)
          return;
        _type = value;
      }
    }

    internal FieldFlags? Flags
    {
      get
      {
        return _flags;
      }
      set
      {
        if (_flags == value)
          return;
        _flags = value;
      }
    }

    /// <summary>
    /// Only MaxLen notifies widgets. The Type and Flags setters above do not.
    /// </summary>
    internal int MaxLen
    {
      get
      {
        return _maxLen;
      }
      set
      {
        if (_maxLen == value)
          return;
        _maxLen = value;
        FireWidgetAppearancePropertyChanged();
      }
    }

    public object UserData
    {
      get
      {
        return _userData;
      }
      set
      {
        _userData = value;
      }
    }

    /// <summary>
    /// Stored as an int. Setting null clears this level, so ActualJustification then inherits.
    /// </summary>
    public VariableTextJustification? Justification
    {
      get
      {
        if (_justification != null)
          return (VariableTextJustification)_justification;
        return null;
      }
      set
      {
        if (_justification == (int?)value)
          return;
        _justification = (int?)value;
        FireWidgetAppearancePropertyChanged();
      }
    }

    /// <summary>
    /// Example: a field without Q under a parent with Q = 1 gets the value cast from 1. A chain
    /// with no Q anywhere gives LeftJustified.
    /// </summary>
    public VariableTextJustification ActualJustification
    {
      get
      {
        if (_justification != null)
          return (VariableTextJustification)_justification;
        if (Parent == null)
          return VariableTextJustification.LeftJustified;
        return Parent.ActualJustification;
      }
    }

    public FieldCollection Children
    {
      get
      {
        return _children;
      }
    }

    public Field Parent
    {
      get
      {
        return _owner?.Field;
      }
    }

    public PdfDocument Doc
    {
      get
      {
        return _owner?.Doc;
      }
    }

    public AcroForm AcroForm
    {
      get
      {
        return _owner?.AcroForm;
      }
    }

    public FieldCollection Owner
    {
      get { return _owner; }
    }

    public FieldWidgetCollection Widgets
    {
      get { return _widgets; }
    }

    /// <summary>
    /// Null or empty throws. A name that matches a field in the same owner collection, ignoring
    /// case, also throws; for example, "Total" is refused when "total" exists.
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if (_name == value)
          return;
        if (string.IsNullOrEmpty(value))
          throw new Exception(string.Format(Localization.Strings.NameCanNotBeEmpty, this.GetType().Name));
        if (_owner != null && _owner.FirstOrDefault(i_ => string.Compare(i_.Name, value, true) == 0) != null)
          throw new Exception(string.Format(Localization.Strings.NameAlreadyExists, typeof(Field).Name, value));

        _name = value;
      }
    }

    public string AlternateName
    {
      get
      {
        return _alternateName;
      }
      set
      {
        if (_alternateName == value)
          return;
        _alternateName = value;
      }
    }

    public string MappingName
    {
      get
      {
        return _mappingName;
      }
      set
      {
        if (_mappingName == value)
          return;
        _mappingName = value;
      }
    }

    public TriggerEvents Events
    {
      get { return _events; }
    }

    /// <summary>
    /// The == here compares object references. A separately boxed but equal value therefore still
    /// goes through SetValueProp and notifies the widgets.
    /// </summary>
    public object Value
    {
      get { return m_Value; }
      set
      {
        if (m_Value == value)
          return;
        SetValueProp(value);
      }
    }

    /// <summary>
    /// Unlike Value, this setter does not notify widgets.
    /// </summary>
    public object DefaultValue
    {
      get { return m_DefaultValue; }
      set
      {
        if (m_DefaultValue == value)
          return;
        m_DefaultValue = value;
      }
    }

    public bool ReadOnly
    {
      get { return GetFlag(FieldFlags.ReadOnly); }
      set { SetFlag(FieldFlags.ReadOnly, value); }
    }

    public bool Required
    {
      get { return GetFlag(FieldFlags.Required); }
      set { SetFlag(FieldFlags.Required, value); }
    }

    /// <summary>
    /// Stored inverted as the NoExport bit, so Export is true when no node in the chain sets
    /// NoExport.
    /// </summary>
    public bool Export
    {
      get { return !GetFlag(FieldFlags.NoExport); }
      set { SetFlag(FieldFlags.NoExport, !value); }
    }

    public int CalculationIndex
    {
      get { return mi_CalculationIndex; }
      set
      {
        if (mi_CalculationIndex == value)
          return;
        mi_CalculationIndex = value;
      }
    }

    #region IOwnedObject

    /// <summary>
    /// The setter casts to FieldCollection. Null is accepted, and any other type throws
    /// InvalidCastException.
    /// </summary>
    object IOwnedObject.Owner
    {
      get { return _owner; }
      set { _owner = (FieldCollection)value; }
    }

    #endregion
  }
}

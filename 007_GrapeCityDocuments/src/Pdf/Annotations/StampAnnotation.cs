/*
 * Represents a rubber-stamp annotation. It stores an icon name read from "Name", with "Draft" as
 * the default, and text settings: font, whether to show the user name and creation date, and the
 * date format. Each of these setters raises the appearance notification only when the value
 * changes. A static table maps each standard stamp icon name to a localized caption string. The
 * constructor sets a solid 2-unit blue-violet border and uses the same colour for the annotation.
 */
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class StampAnnotation : MarkupAnnotation
  {
    private const StampAnnotationIcon c_DefIcon = StampAnnotationIcon.Draft;
    private const bool c_DefShowUserName = false;
    private const bool c_DefShowCreationDate = false;
    /// <summary>
    /// Keys are enum member names as produced by ToString, compared case-sensitively. Only the
    /// exact name of a standard icon finds a caption; custom names have no entry.
    /// </summary>
    private static readonly Dictionary<string, string> s_Captions;
    /// <summary>
    /// The default icon is stored as the enum member's name string, not the enum value.
    /// </summary>
    private string _icon = StampAnnotationIcon.Draft.ToString();
    private GrapeCity.Documents.Text.Font _font = StandardFonts.Helvetica;
    private bool _showUserName;
    private bool _showCreationDate;
    private string _creationDateFormat;
    private protected static readonly HashSet<string> s_KnownProps;

    /// <summary>
    /// s_KnownProps copies MarkupAnnotation.s_KnownProps and adds "Name". The captions are fetched
    /// from the localized strings once, when the type is first used.
    /// </summary>
    static StampAnnotation()
    {
      s_Captions = new Dictionary<string, string>();
      s_KnownProps = new HashSet<string>((IEnumerable<string>) MarkupAnnotation.s_KnownProps)
      {
        "Name"
      };
      s_Captions[StampAnnotationIcon.Approved.ToString()] = Strings.StampApproved;
      s_Captions[StampAnnotationIcon.AsIs.ToString()] = Strings.StampAsIs;
      s_Captions[StampAnnotationIcon.Confidential.ToString()] = Strings.StampConfidential;
      s_Captions[StampAnnotationIcon.Departmental.ToString()] = Strings.StampDepartmental;
      s_Captions[StampAnnotationIcon.Draft.ToString()] = Strings.StampDraft;
      s_Captions[StampAnnotationIcon.Experimental.ToString()] = Strings.StampExperimental;
      s_Captions[StampAnnotationIcon.Expired.ToString()] = Strings.StampExpired;
      s_Captions[StampAnnotationIcon.Final.ToString()] = Strings.StampFinal;
      s_Captions[StampAnnotationIcon.ForComment.ToString()] = Strings.StampForComment;
      s_Captions[StampAnnotationIcon.ForPublicRelease.ToString()] = Strings.StampForPublicRelease;
      s_Captions[StampAnnotationIcon.NotApproved.ToString()] = Strings.StampNotApproved;
      s_Captions[StampAnnotationIcon.NotForPublicRelease.ToString()] = Strings.StampNotForPublicRelease;
      s_Captions[StampAnnotationIcon.Sold.ToString()] = Strings.StampSold;
      s_Captions[StampAnnotationIcon.TopSecret.ToString()] = Strings.StampTopSecret;
    }

    public StampAnnotation()
    {
      // "S" is the PDF border style name for solid. The border fields are assigned directly rather
      // than through the public setters.
      Border.mi_StyleName = "S";
      Border.mi_Width = 2f;
      Border.mi_Color = Color.BlueViolet;
      // The annotation colour copies the border colour, so both start blue-violet.
      m_Color = Border.mi_Color;
    }

    private void OnBorderPropertyChanged(object sender, PropertyChangedEventArgs propertyName)
    {
      OnPropertyAffectingAppearanceChanged();
    }

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override string GetPdfType()
    {
      return "Stamp";
    }

    internal override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      // A missing "Name" gives "Draft". Any name string is kept, even one that is not a standard
      // icon.
      _icon = pdh.GetName("Name", StampAnnotationIcon.Draft.ToString());
    }

    public string Icon
    {
      get
      {
        return _icon;
      }
      set
      {
        if (_icon == value)
          return;
        _icon = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public GrapeCity.Documents.Text.Font Font
    {
      get
      {
        return _font;
      }
      set
      {
        // The font is compared by reference, so an equal but distinct font instance still counts
        // as a change.
        if ((object) _font == (object) value)
          return;
        _font = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public bool ShowUserName
    {
      get
      {
        return _showUserName;
      }
      set
      {
        if (_showUserName == value)
          return;
        _showUserName = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public bool ShowCreationDate
    {
      get
      {
        return _showCreationDate;
      }
      set
      {
        if (_showCreationDate == value)
          return;
        _showCreationDate = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public string CreationDateFormat
    {
      get
      {
        return _creationDateFormat;
      }
      set
      {
        if (_creationDateFormat == value)
          return;
        _creationDateFormat = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    /// <summary>
    /// Reads and writes Border.Width directly; this property raises no notification itself.
    /// </summary>
    public float BorderWidth
    {
      get
      {
        return Border.Width;
      }
      set
      {
        Border.Width = value;
      }
    }
  }
}

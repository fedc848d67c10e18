/*
 * Represents a file attachment annotation. On top of the markup entries, it reads its icon from
 * the Name entry and its file specification from FS, and it draws the chosen icon in its
 * rectangle. Changing Icon raises the appearance-affecting notification, while File only stores
 * the reference.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using C1.Win.Document.Util;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Annotations
{
  internal class FileAttachmentAnnotation : MarkupAnnotation
  {
    internal const FileAttachmentAnnotationIcon c_DefIcon = FileAttachmentAnnotationIcon.Paperclip;
    internal const bool c_DefEmbedded = true;

    private FileAttachmentAnnotationIcon _icon;
    private FileSpecification _file;

    /// <summary>
    /// Copies the markup key set and adds the keys this type reads; GetKnownProps returns this set
    /// instead of the base one.
    /// </summary>
    private protected static readonly new HashSet<string> s_KnownProps = new HashSet<string>(MarkupAnnotation.s_KnownProps)
    {
      "Name", // 12.5.6.15 File Attachment Annotations (PDF 1.3)
      "FS",

    };

    public FileAttachmentAnnotation()
    {
      // Starts the annotation color at white; Draw passes it to the icon as a second color beside
      // black.
      m_Color = Color.White;
    }

    internal override HashSet<string> GetKnownProps()
    {
      return s_KnownProps;
    }

    internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
    {
      base.Read(doc, pdh);
      // A missing Name entry falls back to Paperclip.
      _icon = pdh.GetEnum<FileAttachmentAnnotationIcon>("Name", c_DefIcon);
      _file = pdh.GetObject<FileSpecification, FileSpecification, object>(doc, "FS", FileSpecification.Parser.Instance);
    }

    internal override string GetPdfType()
    {
      return "FileAttachment";
    }

    internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
    {
      var oldT = graphics.GetTransform();
      graphics.SetTransform(m);

      PdfIcon icon;

      // Graph, Tag and PushPin map to their own icons; Paperclip and any other value draw the
      // paperclip.
      switch (_icon)
      {
        case FileAttachmentAnnotationIcon.Graph:
          icon = PdfIcon.Graph;
          break;
        case FileAttachmentAnnotationIcon.Tag:
          icon = PdfIcon.Tag;
          break;
        case FileAttachmentAnnotationIcon.PushPin:
          icon = PdfIcon.PushPin;
          break;
        default:
          icon = PdfIcon.Paperclip;
          break;
      }

      icon.Draw(graphics, Rect, Color.Black, Color, Opacity);
      graphics.SetTransform(oldT);
    }

    public FileAttachmentAnnotationIcon Icon
    {
      get => _icon;
      set
      {
        if (_icon == value)
          return;
        _icon = value;
        OnPropertyAffectingAppearanceChanged();
      }
    }

    public FileSpecification File
    {
      get => _file;
      set
      {
        if (_file == value)
          return;
        _file = value;
      }
    }
  }
}

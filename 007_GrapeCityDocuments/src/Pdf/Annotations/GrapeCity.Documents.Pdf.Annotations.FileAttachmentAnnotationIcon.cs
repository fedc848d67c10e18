/*
 * Four icon names for file attachment annotations, with Paperclip as the default 0.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum FileAttachmentAnnotationIcon
  {
    Paperclip,
    PushPin,
    Tag,
    Graph
  }
}

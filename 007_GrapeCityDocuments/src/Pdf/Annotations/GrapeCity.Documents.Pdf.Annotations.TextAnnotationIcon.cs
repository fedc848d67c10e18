/*
 * Seven icon names for text annotations, numbered 0 to 6 in declared order.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum TextAnnotationIcon
  {
    Note,
    Comment,
    Key,
    Help,
    NewParagraph,
    Paragraph,
    Insert
  }
}

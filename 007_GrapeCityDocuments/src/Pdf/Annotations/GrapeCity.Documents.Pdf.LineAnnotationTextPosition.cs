/*
 * Placement of a line annotation's caption: None, Inline, or Top.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum LineAnnotationTextPosition
  {
    None,
    Inline,
    Top
  }
}

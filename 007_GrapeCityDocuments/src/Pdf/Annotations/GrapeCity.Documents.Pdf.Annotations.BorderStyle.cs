/*
 * Annotation border styles from None at 0 through Unknown, which is last at 6.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum BorderStyle
  {
    None,
    Solid,
    Dashed,
    Beveled,
    Inset,
    Underline,
    Unknown
  }
}

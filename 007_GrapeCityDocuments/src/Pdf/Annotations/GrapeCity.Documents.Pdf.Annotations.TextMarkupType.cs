/*
 * Four text markup kinds, with Highlight first at 0 and StrikeOut last at 3.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum TextMarkupType
  {
    Highlight,
    Underline,
    Squiggly,
    StrikeOut
  }
}

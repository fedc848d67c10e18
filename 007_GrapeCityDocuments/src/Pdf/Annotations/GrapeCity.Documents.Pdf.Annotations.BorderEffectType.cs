/*
 * Border effect choice: None at 0, or Cloudy at 1.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum BorderEffectType
  {
    None,
    Cloudy
  }
}

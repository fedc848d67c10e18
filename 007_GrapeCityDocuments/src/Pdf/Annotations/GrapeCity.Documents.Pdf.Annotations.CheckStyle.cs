/*
 * Six check mark shapes in declared order, with Check as the default 0.
 */
namespace GrapeCity.Documents.Pdf.Annotations
{
  internal enum CheckStyle
  {
    Check,
    Circle,
    Cross,
    Diamond,
    Square,
    Star,
  }
}

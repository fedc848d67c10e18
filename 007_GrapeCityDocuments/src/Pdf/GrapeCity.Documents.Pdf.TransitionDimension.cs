/*
 * Transition dimensions: Horizontal, Vertical, or Unknown at 2.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum TransitionDimension
  {
    Horizontal,
    Vertical,
    Unknown,
  }
}

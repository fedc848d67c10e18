/*
 * Transition motion: Inward, Outward, or Unknown at 2.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum TransitionMotionDirection
  {
    Inward,
    Outward,
    Unknown,
  }
}

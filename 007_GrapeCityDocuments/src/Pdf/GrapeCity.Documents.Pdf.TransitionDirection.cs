/*
 * Transition directions numbered 0 to 6 explicitly, with None at 5 and Unknown at 6 after the
 * actual directions.
 */
namespace GrapeCity.Documents.Pdf
{

  internal enum TransitionDirection
  {
    LeftToRight = 0,
    BottomToTop = 1,
    RightToLeft = 2,
    TopToBottom = 3,
    TopLeftToBottomRight = 4,
    None = 5,
    Unknown = 6,
  }
}

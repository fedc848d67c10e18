/*
 * Thirteen transition styles in declared order from 0 to 12, with Unknown last.
 */
namespace GrapeCity.Documents.Pdf
{

  internal enum TransitionStyle
  {
    Split,
    Blinds,
    Box,
    Wipe,
    Dissolve,
    Glitter,
    R,
    Fly,
    Push,
    Cover,
    Uncover,
    Fade,
    Unknown,
  }
}

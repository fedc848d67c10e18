/*
 * Reading directions: left to right at 0 and right to left at 1.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum ReadingDirection
  {
    L2R,
    R2L
  }
}

/*
 * Path fill rules, with EvenOdd as the default 0 rather than Nonzero.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum FillRule
  {
    EvenOdd,
    Nonzero,
  }
}

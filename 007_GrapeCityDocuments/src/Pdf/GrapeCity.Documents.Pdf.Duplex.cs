/*
 * Duplex printing choices: single sided, or flipped on the short or the long edge.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum Duplex
  {
    Simplex,
    DuplexFlipShortEdge,
    DuplexFlipLongEdge,
  }
}

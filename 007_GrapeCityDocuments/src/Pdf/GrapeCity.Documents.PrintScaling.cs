/*
 * Print scaling options, with None at 0 and AppDefault at 1.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum PrintScaling
  {
    None,
    AppDefault
  }
}

/*
 * Interpolation orders valued 1 and 3, so the default 0 names no member.
 */
namespace GrapeCity.Documents.Pdf.Functions
{
  internal enum InterpolationOrder
  {
    Linear = 1,
    CubicSpline = 3,
  }
}

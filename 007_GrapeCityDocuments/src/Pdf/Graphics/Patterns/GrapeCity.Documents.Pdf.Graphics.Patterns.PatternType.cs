/*
 * Pattern types valued 1 and 2, so the default 0 names neither.
 */
namespace GrapeCity.Documents.Pdf.Graphics.Patterns
{
  internal enum PatternType
	{
		Tiling = 1,
		Shading = 2
	}
}

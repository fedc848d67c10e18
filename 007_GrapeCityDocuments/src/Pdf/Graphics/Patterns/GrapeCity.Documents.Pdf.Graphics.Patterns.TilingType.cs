/*
 * Tiling types valued 1 to 3, so the default 0 names no member.
 */
namespace GrapeCity.Documents.Pdf.Graphics.Patterns
{
	internal enum TilingType
	{
		ConstantSpacing = 1,

		Nodistortion = 2,

		FasterTiling = 3
	}
}

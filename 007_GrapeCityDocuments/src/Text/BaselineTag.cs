/*
 * OpenType baseline tags named as the format writes them, with Unknown at 0.
 */
namespace GrapeCity.Documents.Text
{
	internal enum BaselineTag
	{
		Unknown,
		hang,
		icfb,
		icft,
		ideo,
		idtp,
		math,
		romn
	}
}

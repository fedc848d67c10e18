/*
 * Pen joins; Bevel is 0 here while LineJoin gives 0 to Miter, so cast with care.
 */
namespace GrapeCity.Documents.Drawing
{
	enum PenLineJoin
	{
		Bevel = 0,
		Miter = 1,
		Round = 2
	}
}

/*
 * Pen end caps; Round is 1 here but 2 in CapStyle, so cast between them with care.
 */
namespace GrapeCity.Documents.Drawing
{
	enum PenLineCap
	{
		Flat = 0,
		Round = 1,
		Square = 2
	}
}

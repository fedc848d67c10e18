/*
 * Pen dash patterns; Custom marks a pattern outside the five named ones.
 */
namespace GrapeCity.Documents.Drawing
{
	enum DashStyle
	{
		Solid = 0,
		Dash = 1,
		Dot = 2,
		DashDot = 3,
		DashDotDot = 4,
		Custom = 5
	}
}

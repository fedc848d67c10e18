/*
 * Eight glyph width choices, numbered from 0 (Default) to 7 (QuarterWidths).
 */
namespace GrapeCity.Documents.Text
{
	internal enum GlyphWidths
	{
		Default,
		ProportionalWidths,
		ProportionalAlternateWidths,
		FullWidths,
		HalfWidths,
		AlternateHalfWidths,
		ThirdWidths,
		QuarterWidths
	}
}

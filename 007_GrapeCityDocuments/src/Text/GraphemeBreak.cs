/*
 * Unicode grapheme cluster break property values, stored as bytes.
 */
namespace GrapeCity.Documents.Text
{
	internal enum GraphemeBreak : byte
	{
		Control,
		CR,
		Extend,
		L,
		LF,
		LV,
		LVT,
		Prepend,
		Regional_Indicator,
		SpacingMark,
		T,
		V,
		Other,
		ZWJ
	}
}

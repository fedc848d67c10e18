/*
 * Byte enum of the Unicode Word_Break property values (UAX #29). The implicit numbers follow
 * declaration order, not the names, so reordering the members changes their values.
 */
namespace GrapeCity.Documents.Text
{
	enum WordBreak : byte
	{
		CR,
		Double_Quote,
		ExtendNumLet,
		Extend,
		Format,
		Hebrew_Letter,
		Katakana,
		ALetter,
		LF,
		MidNumLet,
		MidLetter,
		MidNum,
		Newline,
		Numeric,
		Regional_Indicator,
		Single_Quote,
		WSegSpace,
		Other,
		ZWJ,
	}
}

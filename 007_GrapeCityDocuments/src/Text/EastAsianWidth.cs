/*
 * Unicode East Asian Width property values, stored as bytes.
 */
namespace GrapeCity.Documents.Text
{
	internal enum EastAsianWidth : byte
	{
		A,
		F,
		H,
		N,
		Na,
		W
	}
}

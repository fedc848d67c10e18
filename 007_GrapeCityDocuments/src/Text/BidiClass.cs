/*
 * Unicode bidirectional classes stored as bytes, listed alphabetically from AL to WS.
 */
namespace GrapeCity.Documents.Text
{
	internal enum BidiClass : byte
	{
		AL,
		AN,
		B,
		BN,
		CS,
		EN,
		ES,
		ET,
		FSI,
		L,
		LRE,
		LRI,
		LRO,
		NSM,
		ON,
		PDF,
		PDI,
		R,
		RLE,
		RLI,
		RLO,
		S,
		WS
	}
}

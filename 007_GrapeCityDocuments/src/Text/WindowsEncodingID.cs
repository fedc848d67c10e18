/*
 * Holds the encoding IDs of the OpenType cmap table for the Windows platform (3); UCS4 jumps to
 * 10, as that table numbers it.
 */
namespace GrapeCity.Documents.Text
{
	static class WindowsEncodingID
	{
		public const int Symbol = 0;
		public const int UnicodeBMP = 1;
		public const int ShiftJIS = 2;
		public const int PRC = 3;
		public const int Big5 = 4;
		public const int Wansung = 5;
		public const int Johab = 6;
		public const int UCS4 = 10;
	}
}

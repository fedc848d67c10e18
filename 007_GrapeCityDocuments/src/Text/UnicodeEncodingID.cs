/*
 * Holds the encoding IDs of the OpenType cmap table for the Unicode platform (0) as int constants,
 * so comparisons need no casts.
 */
namespace GrapeCity.Documents.Text
{
	static class UnicodeEncodingID
	{ 
		public const int Unicode10 = 0;
		public const int Unicode11 = 1;
		public const int ISO10646 = 2;
		public const int Unicode20Bmp = 3;
		public const int Unicode20FullRepertoire = 4;
		public const int UnicodeVariation = 5;
		public const int UnicodeFullRepertoire = 6;
	}
}

/*
 * Encoding IDs under the ISO platform, as int constants from 0 to 2.
 */
namespace GrapeCity.Documents.Text
{
	internal static class ISOEncodingID
	{
		public const int US_ASCII = 0;

		public const int ISO_10646 = 1;

		public const int ISO_8859_1 = 2;
	}
}

/*
 * Integer byte-order codes: 0 for big-endian, 1 for little-endian.
 */
namespace GrapeCity.Documents.Imaging.Jpeg2k
{
	struct EndianType_Fields
	{
		public const int BIG_ENDIAN = 0;
		public const int LITTLE_ENDIAN = 1;
	}
}

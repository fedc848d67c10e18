/*
 * Values match the TIFF Compression tag codes, such as 5 for LZW and 32773 for PackBits.
 */
namespace GrapeCity.Documents.Imaging
{
	enum TiffCompression
	{
		DontCare = 0,
		NoCompression = 1,
		CCITT_1D = 2,
		Group_3_Fax = 3,
		Group_4_Fax = 4,
		LZW = 5,
		Deflate = 8,
		PackBits = 32773
	}
}

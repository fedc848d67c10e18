/*
 * Image file formats, numbered from Bmp at 0 to Tiff at 5.
 */
namespace GrapeCity.Documents.Drawing
{
	enum ImageEncoding
	{
		Bmp = 0,
		Gif = 1,
		Jpeg = 2,
		Jpeg2k = 3,
		Png = 4,
		Tiff = 5
	}
}

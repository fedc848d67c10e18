/*
 * Zero-based: TopLeft is 0, one less than the TIFF Orientation tag value 1.
 */
namespace GrapeCity.Documents.Imaging
{
	enum TiffOrientation
	{
		TopLeft = 0,
		TopRight = 1,
		BottomRight = 2,
		BottomLeft = 3,
		LeftTop = 4,
		RightTop = 5,
		RightBottom = 6,
		LeftBottom = 7
	}
}

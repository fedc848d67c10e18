/*
 * Values 0 to 4 follow the TIFF tag; Unknown is 0xFFFF, outside that range.
 */
namespace GrapeCity.Documents.Imaging
{
	enum TiffPhotometricInterpretation
	{
		WhiteIsZero = 0,
		BlackIsZero = 1,
		RGB = 2,
		RGB_Palette = 3,
		TransparencyMask = 4,
		Unknown = 0xFFFF
	}
}

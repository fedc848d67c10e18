/*
 * Selects the BT.601, BT.709 or BT.2100 luma weights for grayscale conversion.
 */
namespace GrapeCity.Documents.Imaging
{
	enum GrayscaleStandard
	{
		BT601 = 0,
		BT709,
		BT2100
	}
}

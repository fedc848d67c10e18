/*
 * Byte enum of the Unicode Vertical_Orientation values: upright, rotated, and their transformed
 * forms.
 */
namespace GrapeCity.Documents.Text
{
	enum VerticalOrientation : byte
	{
		U,
		R,
		Tu,
		Tr
	}
}

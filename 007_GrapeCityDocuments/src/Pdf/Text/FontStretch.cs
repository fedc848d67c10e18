/*
 * Width classes numbered from 0 (UltraCondensed) to 8 (UltraExpanded), with Normal at 4.
 */
namespace GrapeCity.Documents.Pdf.Text
{
	internal enum FontStretch
	{
		UltraCondensed,
		ExtraCondensed,
		Condensed,
		SemiCondensed,
		Normal,
		SemiExpanded,
		Expanded,
		ExtraExpanded,
		UltraExpanded
	}
}

/*
 * Font weights from 100 to 900; some pairs, such as Normal and Regular, share a single value.
 */
namespace GrapeCity.Documents.Pdf.Text
{
	internal enum FontWeight
	{
		Thin = 100,
		ExtraLight = 200,
		UltraLight = 200,
		Light = 300,
		Normal = 400,
		Regular = 400,
		Medium = 500,
		DemiBold = 600,
		SemiBold = 600,
		Bold = 700,
		ExtraBold = 800,
		Black = 900,
		Heavy = 900
	}
}

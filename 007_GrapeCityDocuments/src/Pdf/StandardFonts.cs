namespace GrapeCity.Documents.Pdf
{
	internal static partial class StandardFonts
	{
		internal partial class FontInfo
		{
		}
	}
}

namespace GrapeCity.Documents.Pdf.Text.CMap
{
	internal partial class CMapParser
	{
	}
}

namespace GrapeCity.Documents.Pdf.Annotations
{
	internal partial class PdfIcon
	{
	}
}

namespace GrapeCity.Documents.Pdf
{
	internal partial class RenderingCache
	{
	}
}

namespace GrapeCity.Documents.Text
{
	internal partial class Font
	{
	}
}

namespace GrapeCity.Documents.Text
{
	internal partial class PostTable
	{
	}
}

namespace GrapeCity.Documents.Common
{
	internal partial class GcBinaryReader
	{
	}
}

/*
 * Declared in BGRA order, so Blue is 0 and Alpha is 3.
 */
namespace GrapeCity.Documents.Imaging
{
	enum ColorChannel
	{
		Blue,
		Green,
		Red,
		Alpha,
	}
}

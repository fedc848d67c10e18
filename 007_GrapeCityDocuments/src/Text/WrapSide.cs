/*
 * Sides a flow may wrap on; Both, with value 0, is the default value.
 */
namespace GrapeCity.Documents.Text
{
	enum WrapSide
	{
		Both,
		Near,
		Far,
		Largest,
		None,
	}
}

/*
 * Set operations for combining two regions: union, intersect, xor and exclude.
 */
namespace GrapeCity.Documents.Imaging
{
	enum RegionCombineMode
	{
		Union = 0,
		Intersect = 1,
		Xor = 2,
		Exclude = 3
	}
}

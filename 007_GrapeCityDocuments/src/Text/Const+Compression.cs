/*
 * Entry n is floor(log2 n) for n from 1 to 32, so 20 gives 4; entry 0 is 0.
 */
namespace GrapeCity.Documents.Text
{
	internal static partial class Const
	{
		internal static readonly int[] Log2Entries = new int[]
		{
			0,
			0,
			1,
			1,
			2, 2, 2, 2,
			3, 3, 3, 3, 3, 3, 3, 3,
			4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4,
			5
		};
	}
}

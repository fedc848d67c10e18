/*
 * These tables sign-extend 2-bit and 4-bit two's-complement values: index 3 gives -1, and index 11
 * gives -5.
 */
namespace GrapeCity.Documents.Text
{
	internal static partial class Const
	{	
		internal static readonly sbyte[] TwoBitsToSByte = new sbyte[]
		{
			0, 1,
			-2, -1
		};

		internal static readonly sbyte[] FourBitsToSByte = new sbyte[]
		{
			0, 1, 2, 3, 4, 5, 6, 7,
			-8, -7, -6, -5, -4, -3, -2, -1
		};
	}
}

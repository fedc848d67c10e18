/*
 * A single shared empty byte array; having no elements, it cannot be altered.
 */
namespace GrapeCity.Documents.Text
{
	internal static partial class Const
	{
		internal static readonly byte[] NoInstructions = new byte[] { };
	}
}

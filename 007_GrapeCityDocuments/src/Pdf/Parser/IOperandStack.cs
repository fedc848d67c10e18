/*
 * Operand stack that gives up its values through TryPop, which returns a success flag.
 */
namespace GrapeCity.Documents.Pdf.Parser
{
	internal interface IOperandStack
	{
		int Count { get; }

		PdfDocument Doc { get; }

		bool TryPop(out object v);
	}
}

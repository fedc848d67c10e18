/*
 * Steps through content-stream operators, each with an operand stack and its owning document.
 */
namespace GrapeCity.Documents.Pdf.Parser
{
	internal interface IContentStreamEnumerator
	{
		bool Next();

		string Operator { get; }

		IOperandStack Operands { get; }

		PdfDocument Doc { get; }

		bool ParseInlineImages { get; }
	}
}

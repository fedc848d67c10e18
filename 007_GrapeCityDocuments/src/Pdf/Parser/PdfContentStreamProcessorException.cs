/*
 * Carries errors raised while processing a PDF content stream as a PdfException, either from a
 * ready message, an inner exception, or an operand-count mismatch.
 */
using System;

namespace GrapeCity.Documents.Pdf.Parser
{
    internal class PdfContentStreamProcessorException : PdfException
    {
        public PdfContentStreamProcessorException(string message) : base(message)
        {
        }
        public PdfContentStreamProcessorException(string message, Exception innerException) : base(message, innerException)
        {
        }
        /// <summary>
        /// Fills the localized invalid-operands template with the operator name, required count and
        /// actual count as format arguments zero, one and two.
        /// </summary>
        public PdfContentStreamProcessorException(string opName, int reqCount, int realCount) : base(String.Format(Localization.Strings.Parser_InvalidOperands, opName, reqCount, realCount))
        {
        }
    }
}

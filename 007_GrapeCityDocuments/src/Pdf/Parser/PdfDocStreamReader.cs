/*
 * A stream reader whose PdfDocument comes from the owning PdfParser, so the references it reads
 * are tied to that parser's document.
 */
using System.IO;

namespace GrapeCity.Documents.Pdf.Parser
{
	internal class PdfDocStreamReader : PdfDocStreamReaderBase
	{
		private PdfParser _parser;

		public PdfDocStreamReader(PdfParser parser, Stream stream)
			: base(stream)
		{
			_parser = parser;
		}

		public override PdfDocument Doc
		{
			get
			{
				return _parser.Doc;
			}
		}

		public PdfParser Parser
		{
			get
			{
				return _parser;
			}
		}
	}
}

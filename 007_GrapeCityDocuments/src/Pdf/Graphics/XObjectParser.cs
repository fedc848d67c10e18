/*
 * Parses an XObject stream by its Subtype into an image or form object. The parse fails if Subtype
 * is missing or is any other value.
 */
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics
{
	internal class XObjectParser : PdfObjParser<IXObject, PdfStreamObject>
	{
		protected override bool TryParse(PdfParser parser, PdfStreamObject value, out IXObject obj)
		{
			obj = null;
			if (!value.Value.TryGetName("Subtype", out var subtype, true))
				return false;

			// The "Alpha" subtype is handled as an image as well.
			if (subtype == "Image" || subtype == "Alpha")
			{
				obj = new PdfImage(parser.Doc);
				((PdfImage)obj).Read(value);
				return true;
			}
			if (subtype == "Form")
			{
				obj = new FormXObject(parser.Doc);
				((FormXObject)obj).Read(value);
				return true;
			}

			return false;
		}
	
		public static readonly XObjectParser Instance = new XObjectParser();
	}
}

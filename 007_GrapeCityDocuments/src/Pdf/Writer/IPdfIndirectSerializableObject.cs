/*
 * Object that carries an OldObjID and is told through Loaded which PdfDocument it belongs to.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Writer
{
	internal interface IPdfIndirectSerializableObject
	{
		PdfObjID OldObjID { get; set; }

		void Loaded(PdfDocument doc);
	}
}

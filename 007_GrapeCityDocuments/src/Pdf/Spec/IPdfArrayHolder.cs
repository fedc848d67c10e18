/*
 * Pairs a PdfArray value with the PDF object ID it is stored under.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Spec
{
	internal interface IPdfArrayHolder
	{
		PdfArray Value { get; }

		PdfObjID ObjID { get; }
	}
}

/*
 * Pairs a PdfDict value with the PDF object ID it is stored under.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Spec
{
	internal interface IPdfDictHolder
	{
		PdfDict Value { get; }

		PdfObjID ObjID { get; }
	}
}

using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// A PDF dictionary: keys are names without the leading slash, values are the parser's direct
	/// values (int, float, bool, string for a name, PdfString, PdfArray, PdfDict, PdfRef, PdfNull).
	/// It holds itself, so the IPdfDictHolder readers work on a direct dictionary too.
	/// </summary>
	internal class PdfDict : Dictionary<string, object>, IPdfDictHolder
	{
		public PdfDict()
		{
		}

		public PdfDict(IDictionary<string, object> source)
			: base(source)
		{
		}

		PdfDict IPdfDictHolder.Value => this;

		PdfObjID IPdfDictHolder.ObjID => PdfObjID.Empty;
	}
}

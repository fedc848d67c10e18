using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// A PDF array of the parser's direct values. It holds itself, so the IPdfArrayHolder readers work
	/// on a direct array too.
	/// </summary>
	internal class PdfArray : List<object>, IPdfArrayHolder
	{
		public PdfArray()
		{
		}

		public PdfArray(IEnumerable<object> items)
			: base(items)
		{
		}

		/// <summary>
		/// A rectangle as [left top right bottom].
		/// </summary>
		public PdfArray(System.Drawing.RectangleF rect)
			: base(new object[] { rect.Left, rect.Top, rect.Right, rect.Bottom })
		{
		}

		PdfArray IPdfArrayHolder.Value => this;

		PdfObjID IPdfArrayHolder.ObjID => PdfObjID.Empty;
	}
}

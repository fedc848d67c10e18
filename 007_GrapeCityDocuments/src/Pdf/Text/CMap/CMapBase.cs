using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Text.CMap
{
	internal abstract partial class CMapBase : IPdfIndirectSerializableObject
	{
		internal virtual PdfObjID OldObjID
		{
			get { return PdfObjID.Empty; }
			set { }
		}

		PdfObjID IPdfIndirectSerializableObject.OldObjID
		{
			get { return OldObjID; }
			set { OldObjID = value; }
		}

		void IPdfIndirectSerializableObject.Loaded(DrasaRia doc)
		{
		}
	}
}

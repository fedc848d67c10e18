/*
 * Holds a soft mask given as a dictionary. Read needs the subtype S and a form XObject in G, and
 * fails if either is missing. The backdrop color BC and transfer function TR are optional and stay
 * null when absent. OldObjID is stored here, whereas the base class discards it.
 */
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics
{
	internal class SoftMask : SoftMaskBase
	{
		PdfObjID _oldObjID;
		internal PdfEnum<SoftMaskType> Subtype;
		internal FormXObject m_FormXObject;
		internal float[] BC;
		internal Functions.Function TR;

		internal SoftMask() : base()
		{

		}

		internal override PdfObjID OldObjID
		{
			get { return _oldObjID; }
			set { _oldObjID = value; }
		}

		internal bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			if (!pdh.TryGetPdfEnum<SoftMaskType>("S", out Subtype))
				return false;
			
			m_FormXObject = pdh.GetObject(doc, "G", FormXObject.Parser.Instance);
			if (m_FormXObject == null) return false;

			// The array is optional, so a missing BC leaves the field null without failing the
			// read.
			pdh.TryGetFloatArray("BC", out BC, true);
			TR = pdh.GetObject(doc, "TR", Functions.Function.Parser.Instance);

			return true;
		}

		public FormXObject FormXObject
		{
			get { return m_FormXObject; }
		}
	}
}

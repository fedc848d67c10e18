/*
 * Builds a CMap from a PDF stream object by letting a Reader parse the stream content into this
 * map. Afterwards Name, CIDSystemInfo and WMode are taken from the stream dictionary, but only
 * where the content left them unset. The map also stores an object ID.
 */
using System.IO;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Text.CMap
{
	internal class CCustomMap : CMapBase
	{
		private PdfObjID _oldObjID;

		internal override PdfObjID OldObjID
		{
			get
			{
				return _oldObjID;
			}
			set
			{
				_oldObjID = value;
			}
		}

		internal void Read(PdfStreamObject pso)
		{
			using (IPdfStream pdfStream = pso.GetStream())
			{
				Reader reader = new Reader(this, pdfStream.Stream);
				reader.ReadCMap();
			}
			// Values found in the stream content win over the dictionary entries, so the content
			// has to be read before this point.
			if (string.IsNullOrEmpty(base.Name))
			{
				base.Name = ((IPdfDictHolder)pso.Value).GetName("CMapName", null);
			}
			if (base.CIDSystemInfo == null && ((IPdfDictHolder)pso.Value).TryGetDict("CIDSystemInfo", out IPdfDictHolder pdh))
			{
				base.CIDSystemInfo = CIDSystemInfo.Parse(pdh);
			}
			if (!base.WMode.HasValue)
			{
				base.WMode = ((IPdfDictHolder)pso.Value).GetInt("WMode", default(int?));
			}
		}
	}
}

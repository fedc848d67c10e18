/*
 * A CID font with Subtype CIDFontType0; it adds nothing to CIDFont's reading.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Parser;

namespace GrapeCity.Documents.Pdf.Text
{
	internal class CIDFontType0 : CIDFont
	{
		#region CIDFontType0

		internal CIDFontType0()
		{
		}

		internal override string Subtype
		{
			get { return "CIDFontType0"; }
		}
		#endregion
	}
}

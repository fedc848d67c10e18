/*
 * Soft mask given by a name other than "None"; it only stores that name for later lookup.
 */
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics
{
	internal class SoftMaskNamed : SoftMaskBase
	{
		string _name;

		internal SoftMaskNamed(string name)
		{
			_name = name;
		}

		public string Name => _name;
	}
}

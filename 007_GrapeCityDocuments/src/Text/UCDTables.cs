using System.Text;

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Unicode character properties that the text code asks for, taken from the runtime's Unicode
	/// data.
	/// </summary>
	internal static class UCDTables
	{
		/// <summary>
		/// Whether the code point is a primary composite: it has a canonical decomposition and
		/// canonical composition (NFC) gives it back, so it is not excluded from composition.
		/// </summary>
		public static bool IsPrimaryComposite(int codePoint)
		{
			if (codePoint < 0 || codePoint > 0x10FFFF || (codePoint >= 0xD800 && codePoint <= 0xDFFF))
				return false;
			var s = char.ConvertFromUtf32(codePoint);
			return s.Normalize(NormalizationForm.FormD) != s && s.Normalize(NormalizationForm.FormC) == s;
		}
	}
}

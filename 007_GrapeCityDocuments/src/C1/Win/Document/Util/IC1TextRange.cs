using System.ComponentModel;

using GrapeCity.Documents.Text;

using C1.Util.DX.DirectWrite;

namespace C1.Win.Document.Util
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1TextRange
	{
		/// <summary>
		/// Retrieves ready-to-use instance of IFontFace without changing font reference count (e.g. no AddRef is called inside).
		/// Range owner must guarantee TextRange is valid until the font is used.
		/// We need this method because currently all fonts provided by IC1FontFaceProvider.GetFontFace() are one instance per font name.
		/// </summary>
		System.IntPtr GetFontFacePtr();

		FontFace GetFontFace();

		bool IsSideways { get; }

		/// <summary>
		/// This is a Unicode bidi level: odd values mean right-to-left runs and even values
		/// left-to-right.
		/// </summary>
		byte BidiLevel { get; }

		double GetBaseLineOffset();

		float FontEmSize { get; }

		/// <summary>
		/// The DW members carry DirectWrite font attributes, while GdiFontStyle uses the
		/// System.Drawing type.
		/// </summary>
		string DWFontFamilyName { get; }
		C1FontStyle DWFontStyle { get; }
		C1FontWeight DWFontWeight { get; }
		C1FontStretch DWFontStretch { get; }

		string GdiFontName { get; }

		System.Drawing.FontStyle GdiFontStyle { get; }
	}
}

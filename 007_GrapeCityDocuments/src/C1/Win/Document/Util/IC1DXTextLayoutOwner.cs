using C1.Util.DX.DirectWrite;
using System.ComponentModel;

namespace C1.Win.Document.Util
{
	/// <summary>
	/// Implemented by document text layout provider, that is the document source.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1DXTextLayoutOwner
	{
		/// <summary>
		/// DirectWrite factory.
		/// </summary>
		Factory Factory { get; }

		/// <summary>
		/// Name of the default font.
		/// </summary>
		string DefaultFont { get; }

		/// <summary>
		/// Names of fallback fonts.
		/// </summary>
		string[] FallbackFonts { get; }
	}
}

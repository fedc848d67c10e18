using C1.Util.DX.DirectWrite;
using System.ComponentModel;

namespace C1.Win.Document.Util
{
    /// <summary>
    /// Provides IFontFace for various purposes (rendering, sizing).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IC1FontFaceProvider
    {
        /// <summary>
        /// Gets the IFontFace.
        /// </summary>
        FontFace GetFontFace();
    }
}

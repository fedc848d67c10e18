/*
 * Pairs a Font with an optional scale factor; both are set once in the constructor and exposed
 * read-only, and a null factor is kept as given.
 */
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Text
{
    internal class FontLink
    {
        private readonly Font _font;
        private readonly float? _scaleFactor;

        internal FontLink(Font font, float? scaleFactor)
        {
            _font = font;
            _scaleFactor = scaleFactor;
        }

        public Font Font => _font;
        public float? ScaleFactor => _scaleFactor;
    }
}

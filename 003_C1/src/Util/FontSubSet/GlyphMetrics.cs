using System;

namespace C1.Util
{
    /// <summary>
    /// A character's glyph in a font and its width in 1/1000 em.
    /// </summary>
    public struct GlyphMetrics
    {
        public static readonly GlyphMetrics Empty = new GlyphMetrics();

        public char Char;
        /// <summary>The glyph index.</summary>
        public char Index;
        public int Width;

        /// <summary>No glyph was found.</summary>
        public bool IsEmpty
        {
            get { return Char == 0 && Index == 0 && Width == 0; }
        }
    }
}

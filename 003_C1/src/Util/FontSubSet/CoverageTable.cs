using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// The glyphs a subtable covers, in coverage index order.
        /// </summary>
        internal class CoverageTable
        {
            private readonly ushort[] _glyphs;

            public CoverageTable(ushort[] glyphs)
            {
                _glyphs = glyphs;
            }

            public int Count { get { return _glyphs.Length; } }

            /// <summary>
            /// The coverage index of the glyph, or a negative value when it is not covered.
            /// </summary>
            public int IndexOf(int glyph)
            {
                return Array.BinarySearch(_glyphs, (ushort)glyph);
            }

            public bool Contains(int glyph)
            {
                return IndexOf(glyph) >= 0;
            }

            public ushort GetGlyph(int index)
            {
                return _glyphs[index];
            }
        }
    }
}

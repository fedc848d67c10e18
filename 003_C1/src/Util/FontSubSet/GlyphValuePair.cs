using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A pair value record: the second glyph and the adjustments of both.
        /// </summary>
        internal class GlyphValuePair : ValuePair
        {
            public GlyphValuePair(ushort secondGlyph, ValueRecord value1, ValueRecord value2)
                : base(value1, value2)
            {
                SecondGlyph = secondGlyph;
            }

            public ushort SecondGlyph { get; private set; }
        }
    }
}

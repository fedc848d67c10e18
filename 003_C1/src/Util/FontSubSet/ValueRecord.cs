using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Placement and advance adjustments of a glyph, in font units.
        /// </summary>
        internal class ValueRecord
        {
            /// <summary>
            /// These are signed 16-bit font units. To scale, multiply by the font size over units
            /// per em: 100 units at 12 pt with 2048 units per em is about 0.59 pt.
            /// </summary>
            public readonly short XPlacement;
            public readonly short XAdvance;
            public readonly short YPlacement;
            public readonly short YAdvance;

            public ValueRecord(short xPlacement, short xAdvance, short yPlacement, short yAdvance)
            {
                XPlacement = xPlacement;
                XAdvance = xAdvance;
                YPlacement = yPlacement;
                YAdvance = yAdvance;
            }
        }
    }
}

using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Glyph classes of the GDEF table.
        /// </summary>
        internal enum GlyphClassDef : byte
        {
            Base = 1,
            Ligature = 2,
            Mark = 3
        }
    }
}

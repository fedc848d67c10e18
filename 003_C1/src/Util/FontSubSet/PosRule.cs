using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A contextual positioning rule on glyphs, the first one included.
        /// </summary>
        internal class PosRule
        {
            public ushort[] Inputs { get; private set; }
            public PosLookup[] PosLookups { get; private set; }

            /// <summary>
            /// firstGlyph comes from the coverage index of the rule set; the rule stores only the
            /// glyphs after it.
            /// </summary>
            public static PosRule Read(long offset, BinaryReader br, ushort firstGlyph)
            {
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    int glyphCount = br.ReadUInt16();
                    // The lookup count comes before the input, but the lookups themselves come
                    // after it.
                    int posCount = br.ReadUInt16();
                    var inputs = PosLookup.ReadInputs(br, firstGlyph, glyphCount);
                    return new PosRule { Inputs = inputs, PosLookups = PosLookup.ReadList(br, posCount) };
                }
                finally
                {
                    br.BaseStream.Position = oldPosition;
                }
            }
        }
    }
}

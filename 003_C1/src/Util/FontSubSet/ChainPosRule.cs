using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A chained contextual positioning rule on glyphs; the backtrack runs nearest first.
        /// </summary>
        internal class ChainPosRule
        {
            public ushort[] Backtracks { get; private set; }
            public ushort[] Inputs { get; private set; }
            public ushort[] Lookaheads { get; private set; }
            public PosLookup[] PosLookups { get; private set; }

            /// <summary>
            /// offset is an absolute stream position. The caller's position is restored in finally,
            /// even on a read error, so a loop over rule offsets can continue.
            /// </summary>
            public static ChainPosRule Read(long offset, BinaryReader br, ushort firstGlyph)
            {
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    var rule = new ChainPosRule();
                    // Each count is read before its array, in file order: backtrack, input,
                    // lookahead, lookups.
                    rule.Backtracks = ReadGlyphs(br, br.ReadUInt16());
                    // The first input glyph comes from firstGlyph; only the following glyphs are
                    // stored.
                    rule.Inputs = PosLookup.ReadInputs(br, firstGlyph, br.ReadUInt16());
                    rule.Lookaheads = ReadGlyphs(br, br.ReadUInt16());
                    rule.PosLookups = PosLookup.ReadList(br, br.ReadUInt16());
                    return rule;
                }
                finally
                {
                    br.BaseStream.Position = oldPosition;
                }
            }
        }
    }
}

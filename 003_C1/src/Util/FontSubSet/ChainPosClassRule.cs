using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A chained contextual positioning rule on glyph classes; the backtrack runs nearest first.
        /// </summary>
        internal class ChainPosClassRule
        {
            public ushort[] BacktrackClasses { get; private set; }
            public ushort[] InputClasses { get; private set; }
            public ushort[] LookaheadClasses { get; private set; }
            public PosLookup[] PosLookups { get; private set; }

            /// <summary>
            /// offset is an absolute stream position. The caller's position is restored in finally,
            /// even when a read throws, so a loop over rule offsets can go on.
            /// </summary>
            public static ChainPosClassRule Read(long offset, BinaryReader br, ushort firstClass)
            {
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    var rule = new ChainPosClassRule();
                    // Each count is read as the argument before its array, matching file order:
                    // backtrack, input, lookahead, lookups.
                    rule.BacktrackClasses = ReadGlyphs(br, br.ReadUInt16());
                    // The first input comes from firstClass; the file stores only the classes
                    // after it.
                    rule.InputClasses = PosLookup.ReadInputs(br, firstClass, br.ReadUInt16());
                    rule.LookaheadClasses = ReadGlyphs(br, br.ReadUInt16());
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

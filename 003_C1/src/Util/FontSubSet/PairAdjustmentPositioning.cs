using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A pair adjustment subtable.
        /// </summary>
        internal abstract class PairAdjustmentPositioning : Positioning
        {
            protected PairAdjustmentPositioning(int posFormat, CoverageTable coverage)
                : base(posFormat)
            {
                Coverage = coverage;
            }

            /// <summary>The first glyphs of the pairs.</summary>
            public CoverageTable Coverage { get; private set; }

            /// <summary>
            /// Reads a pair set: the pairs of one first glyph, sorted by second glyph.
            /// </summary>
            public static GlyphValuePair[] ReadPairSet(long offset, BinaryReader br, int valueFormat1, int valueFormat2)
            {
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    // Each record is a second glyph, then two value records whose sizes depend on
                    // the value formats.
                    var pairs = new GlyphValuePair[br.ReadUInt16()];
                    for (int i = 0; i < pairs.Length; i++)
                    {
                        ushort secondGlyph = br.ReadUInt16();
                        // Held in a local so value1 is visibly read before value2, matching the
                        // file order.
                        ValueRecord value1 = ReadValueRecord(br, valueFormat1);
                        pairs[i] = new GlyphValuePair(secondGlyph, value1, ReadValueRecord(br, valueFormat2));
                    }
                    return pairs;
                }
                finally
                {
                    // Restores the position so the caller can read its next pair set offset.
                    br.BaseStream.Position = oldPosition;
                }
            }
        }
    }
}

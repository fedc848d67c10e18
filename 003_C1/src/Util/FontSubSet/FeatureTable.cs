using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A feature record of the feature list: its tag and lookups.
        /// </summary>
        internal class FeatureTable
        {
            public FeatureTable(FeatureTag tag, ushort[] lookupIndices)
            {
                Tag = tag;
                LookupIndices = lookupIndices;
            }

            public FeatureTag Tag { get; private set; }
            public ushort[] LookupIndices { get; private set; }

            /// <summary>
            /// Reads the feature list at offset.
            /// </summary>
            public static FeatureTable[] ReadList(long offset, BinaryReader br)
            {
                // Leaves the stream after the last feature record; the caller's position is not
                // restored.
                br.BaseStream.Position = offset;
                var features = new FeatureTable[br.ReadUInt16()];
                for (int i = 0; i < features.Length; i++)
                {
                    var tag = (FeatureTag)br.ReadUInt32();
                    // Feature table offsets count from the start of the feature list.
                    long featureOffset = offset + br.ReadUInt16();
                    // Saved so the next record is read after the jump to this feature's table.
                    long oldPosition = br.BaseStream.Position;
                    br.BaseStream.Position = featureOffset + 2; // featureParams
                    // The lookup indices are a count followed by 16-bit values, so they are read
                    // like a glyph list.
                    features[i] = new FeatureTable(tag, ReadGlyphs(br, br.ReadUInt16()));
                    br.BaseStream.Position = oldPosition;
                }
                return features;
            }
        }
    }
}

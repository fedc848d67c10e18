using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A language system: its required feature and the features it uses.
        /// </summary>
        internal class LangSysTable
        {
            public LangSysTable(LanguageTag tag, int reqFeatureIndex, ushort[] featureIndices)
            {
                Tag = tag;
                ReqFeatureIndex = reqFeatureIndex;
                FeatureIndices = featureIndices;
            }

            /// <summary>The language tag; 0 for a script's default language system.</summary>
            public LanguageTag Tag { get; private set; }
            /// <summary>The required feature index, or -1 when there is none.</summary>
            public int ReqFeatureIndex { get; private set; }
            public ushort[] FeatureIndices { get; private set; }

            public static LangSysTable Read(LanguageTag tag, long offset, BinaryReader br)
            {
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = offset + 2; // lookupOrder
                try
                {
                    int reqFeatureIndex = br.ReadUInt16();
                    return new LangSysTable(tag, reqFeatureIndex == 0xFFFF ? -1 : reqFeatureIndex, ReadGlyphs(br, br.ReadUInt16()));
                }
                finally
                {
                    br.BaseStream.Position = oldPosition;
                }
            }
        }
    }
}

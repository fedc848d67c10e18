using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// The anchors of a ligature: per component, one anchor per mark class (null where none).
        /// </summary>
        internal class LigatureAttach
        {
            private LigatureAttach(AnchorTable[][] componentAnchors)
            {
                ComponentAnchors = componentAnchors;
            }

            public int ComponentCount { get { return ComponentAnchors.Length; } }
            public AnchorTable[][] ComponentAnchors { get; private set; }

            public static LigatureAttach Read(long offset, BinaryReader br, int classCount)
            {
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    // The component count comes first; each component then has classCount anchor
                    // offsets in a row.
                    var components = new AnchorTable[br.ReadUInt16()][];
                    for (int i = 0; i < components.Length; i++)
                    {
                        components[i] = new AnchorTable[classCount];
                        for (int j = 0; j < classCount; j++)
                        {
                            // Offsets are from the start of this table; 0 means the component has
                            // no anchor for that class, and the entry stays null.
                            int anchorOffset = br.ReadUInt16();
                            if (anchorOffset != 0)
                                components[i][j] = ReadAnchorTable(offset + anchorOffset, br);
                        }
                    }
                    return new LigatureAttach(components);
                }
                finally
                {
                    // Restores the position so the caller can read its next offset.
                    br.BaseStream.Position = oldPosition;
                }
            }
        }
    }
}

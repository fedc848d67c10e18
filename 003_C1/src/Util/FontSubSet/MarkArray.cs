using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// The class and anchor of each covered mark.
        /// </summary>
        internal class MarkArray
        {
            private MarkArray(ushort[] classes, AnchorTable[] anchors)
            {
                Classes = classes;
                Anchors = anchors;
            }

            public ushort[] Classes { get; private set; }
            public AnchorTable[] Anchors { get; private set; }

            public static MarkArray Read(long offset, BinaryReader br)
            {
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    // Each record is a class and an anchor offset, read in that order.
                    int count = br.ReadUInt16();
                    var classes = new ushort[count];
                    var anchors = new AnchorTable[count];
                    for (int i = 0; i < count; i++)
                    {
                        classes[i] = br.ReadUInt16();
                        // Anchor offsets are from the start of the mark array; the anchor is read
                        // and the position restored before the next class is read.
                        anchors[i] = ReadAnchorTable(offset + br.ReadUInt16(), br);
                    }
                    return new MarkArray(classes, anchors);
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

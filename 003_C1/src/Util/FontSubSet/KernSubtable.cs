using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A horizontal format 0 subtable of the legacy 'kern' table: kerning values by glyph pair.
        /// Other subtables have no pairs.
        /// </summary>
        internal class KernSubtable
        {
            private uint[] _pairs = new uint[0];

            public short[] KerningValues { get; private set; } = new short[0];

            /// <summary>
            /// The index of the pair in <see cref="KerningValues"/>, or a negative value.
            /// </summary>
            public int IndexOfPair(int left, int right)
            {
                return Array.BinarySearch(_pairs, ((uint)left << 16) | (uint)right);
            }

            /// <summary>
            /// Reads the subtable at offset and leaves the reader at offset.
            /// </summary>
            public static KernSubtable Read(long offset, BinaryReader br)
            {
                var kern = new KernSubtable();
                br.BaseStream.Position = offset + 4; // version, length
                try
                {
                    ushort coverage = br.ReadUInt16();
                    if ((coverage >> 8) != 0 || (coverage & 1) == 0)
                        return kern;
                    int count = br.ReadUInt16();
                    br.BaseStream.Position += 6; // searchRange, entrySelector, rangeShift
                    kern._pairs = new uint[count];
                    kern.KerningValues = new short[count];
                    for (int i = 0; i < count; i++)
                    {
                        kern._pairs[i] = br.ReadUInt32();
                        kern.KerningValues[i] = br.ReadInt16();
                    }
                    Array.Sort(kern._pairs, kern.KerningValues);
                    return kern;
                }
                finally
                {
                    br.BaseStream.Position = offset;
                }
            }
        }
    }
}

using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A lookup that a contextual positioning rule applies at a position of its input.
        /// </summary>
        internal struct PosLookup
        {
            public int SequenceIndex;
            public int LookupListIndex;

            public static PosLookup Read(BinaryReader br)
            {
                return new PosLookup { SequenceIndex = br.ReadUInt16(), LookupListIndex = br.ReadUInt16() };
            }

            /// <summary>
            /// Reads a rule's input (after its first glyph or class) and then its lookups.
            /// </summary>
            internal static ushort[] ReadInputs(BinaryReader br, ushort first, int count)
            {
                var inputs = new ushort[Math.Max(count, 1)];
                inputs[0] = first;
                for (int i = 1; i < count; i++)
                    inputs[i] = br.ReadUInt16();
                return inputs;
            }

            internal static PosLookup[] ReadList(BinaryReader br, int count)
            {
                var lookups = new PosLookup[count];
                for (int i = 0; i < count; i++)
                    lookups[i] = Read(br);
                return lookups;
            }
        }
    }
}

using System;
using System.IO;

namespace C1.Util
{
    /// <summary>
    /// Reads the big-endian numbers of font files.
    /// </summary>
    internal class BigEndianBinaryReader : BinaryReader
    {
        public BigEndianBinaryReader(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Reinterprets the bits of the unsigned value, so bytes FF FF read as -1.
        /// </summary>
        public override short ReadInt16()
        {
            return (short)ReadUInt16();
        }

        public override ushort ReadUInt16()
        {
            var b = ReadBytes(2);
            // ReadBytes returns fewer bytes at the end of the stream; throwing keeps a truncated
            // field from being read as a number.
            if (b.Length < 2)
                throw new EndOfStreamException();
            return (ushort)((b[0] << 8) | b[1]);
        }

        public override int ReadInt32()
        {
            return (int)ReadUInt32();
        }

        public override uint ReadUInt32()
        {
            // C# evaluates the left operand first, so the high word is read first: bytes 00 01 00
            // 02 give 0x00010002.
            return ((uint)ReadUInt16() << 16) | ReadUInt16();
        }
    }
}

/*
 * Reads and writes one 9-byte record of three 24-bit values, most significant byte first: a code
 * point and a first and last code; a last code stored as 0xFFFFFF is held as -1 in memory and
 * written back as 0xFFFFFF.
 */
namespace GrapeCity.Documents.Text
{
    internal struct UCDDecomposition
    {
        public int CodePoint;
        public int FirstCode;
        public int LastCode;

        internal unsafe UCDDecomposition(byte* p)
        {
            CodePoint = (p[0] << 16) | (p[1] << 8) | p[2];
            FirstCode = (p[3] << 16) | (p[4] << 8) | p[5];
            LastCode = (p[6] << 16) | (p[7] << 8) | p[8];
            if (LastCode == 0xffffff)
                LastCode = -1;
        }

        internal void CopyTo(byte[] bytes)
        {
            uint u;

            u = (uint)CodePoint;
            bytes[0] = (byte)(u >> 16);
            bytes[1] = (byte)(u >> 8);
            bytes[2] = (byte)u;

            u = (uint)FirstCode;
            bytes[3] = (byte)(u >> 16);
            bytes[4] = (byte)(u >> 8);
            bytes[5] = (byte)u;

            // Any negative LastCode, not only -1, is written as three 255 bytes, which reads back
            // as -1.
            if (LastCode >= 0)
            {
                u = (uint)LastCode;
                bytes[6] = (byte)(u >> 16);
                bytes[7] = (byte)(u >> 8);
                bytes[8] = (byte)u;
            }
            else
            {
                bytes[6] = 255;
                bytes[7] = 255;
                bytes[8] = 255;
            }
        }
    }
}

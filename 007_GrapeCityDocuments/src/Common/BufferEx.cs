/*
 * Copies a block of bytes from one unmanaged pointer to another, one byte at a time in ascending
 * address order. The count is consumed in unrolled chunks of 16 bytes, then 4 bytes, and a switch
 * handles the last 0 to 3 bytes. A 23-byte copy, for example, does one 16-byte pass, one 4-byte
 * pass and then the three-byte default case.
 */
namespace GrapeCity.Documents.Common
{
    internal static unsafe class BufferEx
    {
        public static void MemoryCopy(
            void* source, void* destination,
            ulong destinationSizeInBytes, ulong sourceBytesToCopy)
        {
            byte* src = (byte*)source;
            byte* dst = (byte*)destination;
            // The 64-bit count is narrowed to int before the loops count it down.
            int bytesToCopy = (int)sourceBytesToCopy;
            while (bytesToCopy >= 16)
            {
                dst[0] = src[0];
                dst[1] = src[1];
                dst[2] = src[2];
                dst[3] = src[3];
                dst[4] = src[4];
                dst[5] = src[5];
                dst[6] = src[6];
                dst[7] = src[7];
                dst[8] = src[8];
                dst[9] = src[9];
                dst[10] = src[10];
                dst[11] = src[11];
                dst[12] = src[12];
                dst[13] = src[13];
                dst[14] = src[14];
                dst[15] = src[15];

                bytesToCopy -= 16;
                src += 16;
                dst += 16;
            }
            while (bytesToCopy >= 4)
            {
                *dst = *src;
                dst[1] = src[1];
                dst[2] = src[2];
                dst[3] = src[3];
                bytesToCopy -= 4;
                src += 4;
                dst += 4;
            }
            // After the 4-byte loop only 0, 1, 2 or 3 bytes can remain, so the default branch
            // always copies exactly three.
            switch (bytesToCopy)
            {
                case 0:
                    break;
                case 1:
                    *dst = *src;
                    break;
                case 2:
                    *dst = *src;
                    dst[1] = src[1];
                    break;
                default:
                    *dst = *src;
                    dst[1] = src[1];
                    dst[2] = src[2];
                    break;
            }
        }
    }
}

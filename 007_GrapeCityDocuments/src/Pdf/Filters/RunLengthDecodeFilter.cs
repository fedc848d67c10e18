/*
 * Decodes PDF RunLength data. A length byte b from 0 to 127 copies the next b+1 bytes literally, a
 * byte from 129 to 255 repeats the following byte 257−b times, and 128 ends the data. pos counts
 * the source bytes consumed and keeps reading within length.
 */
using System;
using System.IO;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Filters
{
    internal class RunLengthDecodeFilter : DecodeFilterBase
    {
        #region fields

        public static RunLengthDecodeFilter Instance = new RunLengthDecodeFilter();

        #endregion

        protected override void DecodeStream(Stream src, Stream dst, int length, IPdfDictHolder pdh)
        {
            dst.SetLength(0);

            // 128 bytes hold the longest literal run (b=127) and the longest repeat (b=129).
            byte[] buf = new byte[128];

            int pos = 0;

            while (pos < length)
            {
                int b = src.ReadByte();
                pos++;

                if (b == -1 || b == 128)
                {
                    break;
                }

                if (b <= 127)
                {
                    // The literal copy is capped at the bytes that remain, and Read may return
                    // fewer bytes; only the bytes actually read are counted and written.
                    int n = src.Read(buf, 0, Math.Min(b + 1, length - pos));
                    pos += n;

                    dst.Write(buf, 0, n);
                }

                else
                {
                    int bRepeated = src.ReadByte();
                    pos++;

                    if (bRepeated == -1)
                    {
                        break;
                    }

                    // b=255 gives 2 copies of the byte, and b=129 gives 128.
                    int n = 257 - b;

                    for (int i = 0; i < n; i++)
                    {
                        buf[i] = (byte)bRepeated;
                    }

                    dst.Write(buf, 0, n);
                }
            }
        }
    }
}

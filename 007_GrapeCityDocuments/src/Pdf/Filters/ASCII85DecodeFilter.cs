/*
 * Decodes ASCII base-85 text from src into dst. It reads at most length bytes and stops early at
 * the end of the stream or at '~'. Digits are gathered five at a time into one 32-bit value, which
 * is written as four big-endian bytes. A shorter final group is padded and yields one byte fewer
 * than its digit count.
 */
using System;
using System.IO;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Filters {
    class ASCII85DecodeFilter : DecodeFilterBase {
        protected override void DecodeStream(Stream src, Stream dst, int length, IPdfDictHolder pdh) {
            // Truncates dst so that the decoded bytes replace anything already in it.
            dst.SetLength(0);
            int count = 0;
            int chn = 0;
            int p = 0;
            while (p < length) {
                int b = src.ReadByte(); p++;
                // '~' starts the end marker, so nothing after it is consumed here, including the
                // closing '>'.
                if (b < 0 || b == 0x7E/*~*/) {
                    break;
                }
                // Whitespace and control bytes are skipped without touching count, so a group may
                // be split across lines.
                if (b <= ' ') {
                    continue;
                }
                // 'z' means four zero bytes only at a group boundary. Inside a group it fails the
                // range test below and throws.
                if (b == 'z' && count == 0) {
                    dst.WriteByte(0);
                    dst.WriteByte(0);
                    dst.WriteByte(0);
                    dst.WriteByte(0);
                    continue;
                }
                if (b < '!' || b > 'u') {
                    throw new PdfException(string.Format(Strings.Parser_InvalidCharInASCII85Stream, (char)b));
                }
                // Horner step in base 85, where each digit is its byte minus '!' (0..84). Example:
                // "!!!!#" gives 2, which is written as 00 00 00 02.
                chn = chn * 85 + (b - '!');
                ++count;
                if (count == 5) {
                    dst.WriteByte((Byte)(chn >> 24));
                    dst.WriteByte((Byte)(chn >> 16));
                    dst.WriteByte((Byte)(chn >> 8));
                    dst.WriteByte((Byte)chn);
                    chn = 0;
                    count = 0;
                }
            }
            // A partial group of count digits is scaled as if the missing digits were present, a
            // pad term is added, and only the top count - 1 bytes are written.
            switch (count) {
                case 1: // error: input not multiple of 5 bytes; ignore last 1
                    break;
                case 2:
                    chn = chn * (85 * 85 *85) + (85 * 85 * 85) + (85 * 85) + 85;
                    dst.WriteByte((Byte)(chn >> 24));
                    break;
                case 3:
                    chn = chn * (85 * 85) + (85 * 85) + 85;
                    dst.WriteByte((Byte)(chn >> 24));
                    dst.WriteByte((Byte)(chn >> 16));
                    break;
                case 4:
                    chn = chn * 85 + 85;
                    dst.WriteByte((Byte)(chn >> 24));
                    dst.WriteByte((Byte)(chn >> 16));
                    dst.WriteByte((Byte)(chn >> 8));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// DecodeStream keeps all of its state in locals, so this one shared instance can be
        /// reused.
        /// </summary>
        public static ASCII85DecodeFilter Instance = new ASCII85DecodeFilter();
    }
}

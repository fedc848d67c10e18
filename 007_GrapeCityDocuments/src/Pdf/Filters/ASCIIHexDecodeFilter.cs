/*
 * Decodes hexadecimal text from src into dst. It reads at most length bytes and stops at the end
 * of the stream or at '>'. Whitespace is skipped, any other non-hex byte throws, and digits are
 * paired into output bytes.
 */
using System.IO;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Filters {
    class ASCIIHexDecodeFilter : DecodeFilterBase {
        protected override void DecodeStream(Stream src, Stream dst, int length, IPdfDictHolder pdh) {
            dst.SetLength(0);
            int p = 0;
            int c0 = -1;
            bool odd = true;
            while (p < length) {
                int b = src.ReadByte(); p++;
                if (b < 0 || b == 0x3E/*>*/) {
                    break;
                }
                if (b <= ' ') {
                    continue;
                }
                if (!PdfUtil.IsHex(b)) {
                    throw new PdfException(string.Format(Strings.Parser_InvalidCharInASCIIHexStream, (char)b));
                }
                // odd is true while the first digit of a pair is awaited, and c0 holds that digit
                // until the second one arrives.
                if (odd) {
                    c0 = b;
                } else {
                    dst.WriteByte(PdfUtil.GetHex(c0, b));
                }
                odd = !odd;
            }
            // A lone final digit is still emitted, with 0 passed as the second digit.
            if (!odd) {
                dst.WriteByte(PdfUtil.GetHex(c0, 0));
            }
        }

        public static ASCIIHexDecodeFilter Instance = new ASCIIHexDecodeFilter();
    }
}

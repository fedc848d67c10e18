/*
 * Inflates Flate-compressed data through a ZStreamReader limited to length source bytes. When a
 * non-empty parameter dictionary is given, the whole inflated output is first collected in memory
 * and passed to Predictor.Decode, and only the result is written to dst. The destination is
 * cleared first, because ReadStream reuses its buffers.
 */
using System.IO;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Filters
{

    internal class FlateDecodeFilter : DecodeFilterBase
    {
        public static FlateDecodeFilter Instance = new FlateDecodeFilter();

        private void ReadData(Stream src, Stream dst, int length)
        {
            using (var stream = new ZStreamReader(src, length))
            {
                GrapeCity.Documents.Common.Util.CopyStream(stream, dst, false);
            }
        }

        protected override void DecodeStream(Stream src, Stream dst, int length, IPdfDictHolder pdh)
        {
            dst.SetLength(0);

            // Any non-empty dictionary selects the predictor path, which works on the complete
            // inflated array, so the data is buffered instead of streamed.
            if (pdh != null && pdh.Value.Count > 0)
            {
                byte[] data;
                using (MemoryStream ms = new MemoryStream())
                {
                    ReadData(src, ms, length);
                    data = ms.ToArray();
                }

                data = Predictor.Decode(data, pdh);

                dst.Write(data, 0, data.Length);
            }
            else
            {
                ReadData(src, dst, length);
            }
        }
    }
}

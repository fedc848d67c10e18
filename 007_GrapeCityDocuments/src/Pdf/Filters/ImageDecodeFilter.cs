/*
 * Copies length bytes of image-encoded data unchanged; the data stays compressed, and ReadStream
 * reports the image filter type so the caller can decode it.
 */
using System.IO;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Filters
{

    // Image filters are just stubs

    internal class ImageDecodeFilter : DecodeFilterBase
    {
        public static ImageDecodeFilter Instance = new ImageDecodeFilter();

        protected override void DecodeStream(Stream src, Stream dst, int length, IPdfDictHolder pdh)
        {
            GrapeCity.Documents.Common.Util.CopyStream(src, dst, length);
        }
    }
}

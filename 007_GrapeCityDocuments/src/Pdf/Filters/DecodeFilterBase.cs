/*
 * Maps PDF stream filter names, both full and abbreviated, to shared decoder instances and runs a
 * stream's filter chain in order. ReadStream takes the filter names and their parallel decode
 * parameters, rejects an image filter anywhere but last, and pipes the data through each decoder
 * using either no buffer, one buffer or two alternating memory buffers. Image filters copy their
 * bytes unchanged, so ReadStream also reports which image filter, if any, ended the chain,
 * together with its parameters, for the caller to interpret. Subclasses supply only the protected
 * DecodeStream, and the name tables are built once in the static constructor and only read
 * afterwards.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Filters
{
    internal abstract class DecodeFilterBase
    {

        /// <summary>
        /// Every recognized filter name, full or abbreviated, mapped to the decoder that handles
        /// it; GetFilter looks names up here, and a name missing from it makes decoding throw.
        /// </summary>
        private static Dictionary<string, DecodeFilterBase> s_Filters;
        /// <summary>
        /// Image filter names mapped to their type; used both to check filter order and to report
        /// the image filter that ended the chain.
        /// </summary>
        private static Dictionary<string, ImageFilterType> s_ImageFilters;
        /// <summary>
        /// Only the run-length and ASCII filters are listed here, so IsTextFilter returns false for
        /// Flate, LZW and every image filter.
        /// </summary>
        private static Dictionary<string, DecodeFilterBase> s_TextFilters;

        public const string RawName = "Raw";

        public const string FlateDecodeName = "FlateDecode";

        public const string RunLengthDecodeName = "RunLengthDecode";

        public const string ASCII85DecodeName = "ASCII85Decode";

        public const string ASCIIHexDecodeName = "ASCIIHexDecode";
        public const string LZWDecodeName = "LZWDecode";
        public const string DCTDecodeName = "DCTDecode";
        public const string JBIG2DecodeName = "JBIG2Decode";
        public const string JPXDecodeName = "JPXDecode";

        public const string CCITTFaxDecodeName = "CCITTFaxDecode";

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each name may appear only once per table.
        /// </summary>
        static DecodeFilterBase()
        {
            s_Filters = new Dictionary<string, DecodeFilterBase>();
            s_ImageFilters = new Dictionary<string, ImageFilterType>();
            s_TextFilters = new Dictionary<string, DecodeFilterBase>();

            s_Filters.Add(FlateDecodeName, FlateDecodeFilter.Instance);
            s_Filters.Add("Fl", FlateDecodeFilter.Instance);
            s_Filters.Add(RunLengthDecodeName, RunLengthDecodeFilter.Instance);
            s_Filters.Add("RL", RunLengthDecodeFilter.Instance);
            s_Filters.Add(ASCII85DecodeName, ASCII85DecodeFilter.Instance);
            s_Filters.Add("A85", ASCII85DecodeFilter.Instance);
            s_Filters.Add(ASCIIHexDecodeName, ASCIIHexDecodeFilter.Instance);
            s_Filters.Add("AHx", ASCIIHexDecodeFilter.Instance);
            s_Filters.Add(LZWDecodeName, LZWDecodeFilter.Instance);
            s_Filters.Add("LZW", LZWDecodeFilter.Instance);

            s_Filters.Add("DCT", ImageDecodeFilter.Instance);
            s_Filters.Add(DCTDecodeName, ImageDecodeFilter.Instance);
            s_Filters.Add(JBIG2DecodeName, ImageDecodeFilter.Instance);
            s_Filters.Add(JPXDecodeName, ImageDecodeFilter.Instance);
            s_Filters.Add(CCITTFaxDecodeName, ImageDecodeFilter.Instance);
            s_Filters.Add("CCF", ImageDecodeFilter.Instance);

            s_ImageFilters.Add("DCT", ImageFilterType.DCTDecode);
            s_ImageFilters.Add(DCTDecodeName, ImageFilterType.DCTDecode);
            s_ImageFilters.Add(JBIG2DecodeName, ImageFilterType.JBIG2Decode);
            s_ImageFilters.Add(JPXDecodeName, ImageFilterType.JPXDecode);
            s_ImageFilters.Add(CCITTFaxDecodeName, ImageFilterType.CCITTFaxDecode);
            s_ImageFilters.Add("CCF", ImageFilterType.CCITTFaxDecode);

            s_TextFilters.Add(RunLengthDecodeName, RunLengthDecodeFilter.Instance);
            s_TextFilters.Add("RL", RunLengthDecodeFilter.Instance);
            s_TextFilters.Add(ASCII85DecodeName, ASCII85DecodeFilter.Instance);
            s_TextFilters.Add("A85", ASCII85DecodeFilter.Instance);
            s_TextFilters.Add(ASCIIHexDecodeName, ASCIIHexDecodeFilter.Instance);
            s_TextFilters.Add("AHx", ASCIIHexDecodeFilter.Instance);
        }

        /// <summary>
        /// Takes the parameters at the same position as the filter, or null when the array is
        /// missing or too short; filters [A85, Fl] with params [p] give p to A85 and null to Fl.
        /// </summary>
        private static void DecodeStream(int index, string[] filters, IPdfDictHolder[] decodeParams, Stream src, Stream dst, int length)
        {
            IPdfDictHolder pdh = decodeParams != null && decodeParams.Length > index ? decodeParams[index] : null;
            GetFilter(filters[index]).DecodeStream(src, dst, length, pdh);
        }

        /// <summary>
        /// An unknown name throws PdfException with that name in the message rather than returning
        /// null.
        /// </summary>
        protected static DecodeFilterBase GetFilter(string name)
        {
            DecodeFilterBase filter;

            if (s_Filters.TryGetValue(name, out filter))
            {
                return filter;
            }

            throw new PdfException(string.Format(Localization.Strings.Parser_FilterNotFound, name));
        }

        public static bool IsTextFilter(string filter)
        {
            return s_TextFilters.ContainsKey(filter);
        }

        public static bool IsImageFilter(string filter)
        {
            return s_ImageFilters.ContainsKey(filter);
        }

        /// <summary>
        /// The length argument bounds only the first stage's read from src; each later stage reads
        /// the whole of the previous stage's buffer.
        /// </summary>
        public static void ReadStream(Stream src, Stream dst, int length, string[] filters, IPdfDictHolder[] decodeParams, out ImageFilterType imageFilterType, out IPdfDictHolder imageFilterDecodeParams)
        {
            // With no filters the data is copied as is and reported as Raw with no parameters.
            if (filters == null || filters.Length == 0)
            {
                GrapeCity.Documents.Common.Util.CopyStream(src, dst, length);

                imageFilterType = ImageFilterType.Raw;
                imageFilterDecodeParams = null;

                return;
            }

            // JBIG2, DCT, JPX, and CCITTFax shouldn’t be in the middle.
            for (int i = 0; i < filters.Length - 1; i++)
            {
                // The loop stops before the last index, so an image filter is accepted only at the
                // end: [DCT, Fl] throws, while [Fl, DCT] passes.
                if (IsImageFilter(filters[i]))
                {
                    throw new PdfException(string.Format(Localization.Strings.Parser_ImageFilterShouldBeLast, filters[i]));
                }
            }

            // A single stage decodes straight from src into dst without a buffer.
            if (filters.Length == 1)
            {
                DecodeStream(0, filters, decodeParams, src, dst, length);
            }
            else if (filters.Length == 2)
            {
                // Two stages share one buffer, which must be rewound before the second stage reads
                // it.
                using (MemoryStream ms = new MemoryStream())
                {
                    DecodeStream(0, filters, decodeParams, src, ms, length);
                    ms.Seek(0, SeekOrigin.Begin);

                    DecodeStream(1, filters, decodeParams, ms, dst, (int)ms.Length);
                }

            }
            else
            {
                // With three or more stages, ms1 and ms2 take turns as input and output; for three
                // filters, stage 0 fills ms1, stage 1 reads ms1 into ms2, the swap makes ms2 the
                // input, and the final stage reads ms2 into dst.
                using (MemoryStream ms1 = new MemoryStream())
                using (MemoryStream ms2 = new MemoryStream())
                {
                    DecodeStream(0, filters, decodeParams, src, ms1, length);
                    ms1.Seek(0, SeekOrigin.Begin);

                    Stream src1 = ms1;
                    Stream dst1 = ms2;

                    for (int i = 1; i < filters.Length - 1; i++)
                    {

                        // Clearing the output buffer removes bytes left from two stages earlier; a
                        // shorter output would otherwise keep a stale tail that the next stage
                        // would read.
                        dst1.SetLength(0);
                        DecodeStream(i, filters, decodeParams, src1, dst1, (int)src1.Length);

                        dst1.Seek(0, SeekOrigin.Begin);
                        // swap src1 and dst1
                        GrapeCity.Documents.Common.Util.Swap(ref src1, ref dst1);
                    }

                    // After the last swap, src1 holds the newest output, so the final stage reads
                    // it and writes into the caller's dst.
                    DecodeStream(filters.Length - 1, filters, decodeParams, src1, dst, (int)src1.Length);
                }
            }

            // When the last filter is not an image filter, the data is fully decoded, so the
            // result is reported as Raw with no parameters.
            if (!s_ImageFilters.TryGetValue(filters[filters.Length - 1], out imageFilterType))
            {
                imageFilterType = ImageFilterType.Raw;
                imageFilterDecodeParams = null;
                return;
            }

            // The image filter's parameters are returned only when there is exactly one parameter
            // entry per filter; otherwise null is returned even if entries exist.
            imageFilterDecodeParams = decodeParams != null && decodeParams.Length == filters.Length ? decodeParams[decodeParams.Length - 1]: null;
        }

        /// <summary>
        /// Reads the Filter and DecodeParms entries from the stream dictionary, then restores src
        /// to the position it had on entry so that decoding starts there.
        /// </summary>
        public static void ReadStream(Stream src, Stream dst, int length, PdfDict pd, out ImageFilterType imageFilterType, out IPdfDictHolder imageFilterDecodeParams)
        {
            long pos = src.Position;

            IPdfDictHolderExt.TryGetNameArray(pd, "Filter", out string[] filters, true);
            IPdfDictHolderExt.TryGetDictArray(pd, "DecodeParms", out IPdfDictHolder[] decodeParms, true);

            src.Position = pos;
            ReadStream(src, dst, length, filters, decodeParms, out imageFilterType, out imageFilterDecodeParams);
        }

        /// <summary>
        /// Decodes up to length bytes of src into dst, using the optional parameter dictionary pdh.
        /// </summary>
        protected abstract void DecodeStream(Stream src, Stream dst, int length, IPdfDictHolder pdh);
    }
}

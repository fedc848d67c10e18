/*
 * Decodes a CCITT fax-compressed PDF image stream into a packed buffer of one bit per pixel, using
 * the stream's decode parameters K, EncodedByteAlign, Columns, Rows and BlackIs1. When K is zero
 * or positive, the TIFF fax decompressor runs first, with a second pass and a catch-path decoder
 * as fallbacks. When K is negative, the stream goes straight to decodeT6. Every byte is then
 * inverted when the requested polarity calls for it.
 */
using GrapeCity.Documents.Pdf.Codecs.Tiff;
using System;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{
    class CCITTFaxImageDecoder : MonoImageDecoder
    {
        /// <summary>
        /// Shared instance, since DecodeData keeps all its working state in locals.
        /// </summary>
        public static readonly CCITTFaxImageDecoder Instance
            = new CCITTFaxImageDecoder();

        protected override void DecodeData(PdfDocument doc,
            IPdfStream stream, int width, int height, bool inverse,
            out byte[] decodedData)
        {
            int k = 0;
            bool blackIs1 = false;
            bool encodedByteAlign = false;
            int columns = width;
            int rows = height;

            // Decoding params
            if (stream.DecodeParams != null)
            {
                k = stream.DecodeParams.GetInt("K", 0);
                encodedByteAlign = stream.DecodeParams.GetBool("EncodedByteAlign", false);

                columns = stream.DecodeParams.GetInt("Columns", width);
                if (columns <= 0)
                    columns = width;

                rows = stream.DecodeParams.GetInt("Rows", height);
                // A Rows value that is missing, not positive or larger than the image height falls
                // back to the height.
                if (rows <= 0 || rows > height)
                    rows = height;

                blackIs1 = stream.DecodeParams.GetBool("BlackIs1", false);
            }

            // The size is rows times bytes per row, with bits rounded up: 10 columns by 3 rows
            // gives (10+7)>>3 = 2 bytes per row, so 6 bytes. checked throws OverflowException
            // instead of wrapping.
            var size = checked(rows * ((columns + 7) >> 3));
            decodedData = new byte[size];

            // Read all data
            var encodedData = new byte[stream.Stream.Length];
            stream.Stream.Read(encodedData, 0, encodedData.Length);

            if (k == 0 || k > 0)
            {
                try
                {
                    // Try improved decoder
                    var decompressor = new TIFFFaxDecompressor();

                    // Option bits are 1 when K is positive and 4 when rows are byte-aligned, so
                    // K=2 with EncodedByteAlign gives 5.
                    int type = k > 0 ? 1 : 0;
                    type |= encodedByteAlign ? 4 : 0;
                    decompressor.SetOptions(1, 3, type, 0);
                    decompressor.DecodeRaw(decodedData, encodedData, width, height);

                    // When failures are reported, the data is decoded again with the other mode
                    // into a separate buffer, which is kept only if it has strictly fewer
                    // failures.
                    if (decompressor.fails > 0)
                    {
                        var decodedAsG3 = new byte[((width + 7) / 8) * height];
                        int failsAsG4 = decompressor.fails;

                        decompressor.SetOptions(1, 2, type, 0);
                        decompressor.DecodeRaw(decodedAsG3, encodedData, width, height);
                        
                        // we should take better variant here
                        if (decompressor.fails < failsAsG4)
                            decodedData = decodedAsG3;
                    }
                }
                catch (Exception ex)
                {
                    // A fresh buffer drops any partial output before the alternative decoder runs,
                    // and if that decoder also throws, the first exception is rethrown.
                    decodedData = new byte[size];

                    // Try alternative decoder
                    try
                    {
                        var decoder = new CCITTFaxDecoder(1, columns, rows);
                        decoder.setAlign(encodedByteAlign);

                        decoder.decodeT6(decodedData, encodedData, 0, height);
                    }
                    catch
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                var decoder = new CCITTFaxDecoder(1, columns, rows);
                decoder.setAlign(encodedByteAlign);

                decoder.decodeT6(decodedData, encodedData, 0, height);
            }

            // Inverts when exactly one of !BlackIs1 and inverse is true: BlackIs1=false with
            // inverse=false inverts, and so does BlackIs1=true with inverse=true.
            if ((!blackIs1) ^ inverse)
            {
                int length = decodedData.Length;

                for (int i = 0; i < length; i++)
                    decodedData[i] ^= 0xFF;
            }
        }
    }
}

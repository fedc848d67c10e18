/*
 * Decodes uncompressed image samples of 1, 2, 4, 8 or 16 bits per component, read from the stream
 * one row at a time. Each entry point computes the padded row size and picks a row routine for the
 * bit depth once per call. For every row it then reads exactly that many bytes and runs the
 * routine. DecodeSoftMask turns gray samples into one alpha byte per pixel. DecodeInt unpacks each
 * pixel's components into a shared array and passes it to DoWithX, which takes the color from the
 * soft mask, image mask, color key mask or color space.
 */
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Drawing;
using System.IO;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{
    internal class RawImageDecoder : ImageDecoder
    {
        /// <summary>
        /// Keeps no state between calls, so one shared instance serves all callers.
        /// </summary>
        public static readonly RawImageDecoder Instance = new RawImageDecoder();

        /// <summary>
        /// Parameterless row routine that works only through captured locals: the row buffer, the
        /// output and, in DecodeInt, the current row y.
        /// </summary>
        private delegate void IterateDelegate();

        protected override SoftMask DecodeSoftMask(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, int width, int height)
        {
            int colorComponentCount = DeviceGray.Instance.ColorComponentCount;
            int bitsPerComponent = pid.BitsPerComponent;
            if (bitsPerComponent != 1 && bitsPerComponent != 2 && bitsPerComponent != 4 && bitsPerComponent != 8 && bitsPerComponent != 16)
                throw new Exception(string.Format(Strings.ImageDecoder_UnsupportedBitsPerComponent, bitsPerComponent));

            var decode = GetDecodeArray(pid.Decode, DeviceGray.Instance, bitsPerComponent);
            // Row length in bits, rounded up to whole bytes so that rows are byte-aligned. Width 5
            // at 4 bits with 3 components is 60 bits, which gives 8 bytes.
            int biSize = checked(width * bitsPerComponent * colorComponentCount);
            int riSize = biSize / 8;
            if (biSize % 8 != 0)
                ++riSize;

            // One spare byte is needed because the packed routine loads the next byte as soon as a
            // byte's last sample is used, even at the row's end. Width 8 at 1 bit has riSize 1 yet
            // still reads rowBuffer[1].
            byte[] rowBuffer = new byte[riSize + 1];

            int y = 0;
            // Low-bit mask for one sample, for example 0x0F for 4 bits and 0x03 for 2 bits.
            byte mask = (byte)(0xFF >> (8 - bitsPerComponent));

            int colorComponentsPerByte = 8 / bitsPerComponent;

            var retData = new byte[checked(width * height)];
            int retIndex = 0;
            IterateDelegate iterate;

            switch (bitsPerComponent)
            {
                case 1:
                case 2:
                case 4:
                    iterate = () =>
                    {
                        int bi = 0;
                        // Samples are taken from the high bits first. At 2 bits, shift starts at
                        // 3, so the first sample is (byte >> 6) & 3 and the fourth is byte & 3.
                        int shift = colorComponentsPerByte - 1;
                        var packedData = rowBuffer[bi];
                        for (int x = 0; x < width; x++)
                        {
                            retData[retIndex++] = DeviceGray.Instance.DecodeSoftMaskColor((packedData >> (shift * bitsPerComponent)) & mask, decode);
                            if (--shift < 0)
                            {
                                shift = colorComponentsPerByte - 1;
                                packedData = rowBuffer[++bi];
                            }
                        }
                    };
                    break;
                case 8:
                    iterate = () =>
                    {
                        for (int x = 0, bi = 0; x < width; x++)
                        {
                            for (int i = 0; i < colorComponentCount; i++)
                            retData[retIndex++] = DeviceGray.Instance.DecodeSoftMaskColor(rowBuffer[bi++], decode);
                        }
                    };
                    break;
                case 16:
                    iterate = () =>
                    {
                        for (int x = 0, bi = 0; x < width; x++)
                        {
                            // 16-bit samples are big-endian, high byte first.
                            retData[retIndex++] = DeviceGray.Instance.DecodeSoftMaskColor((rowBuffer[bi] << 8) | rowBuffer[bi + 1], decode);
                            bi += 2;
                        }
                    };
                    break;
                default:
                    throw new InvalidOperationException();
            }

            for (; y < height; y++)
            {
                // A row that comes back shorter than riSize throws, so truncated data fails
                // instead of reusing bytes left in the buffer from the previous row.
                if (stream.Stream.Read(rowBuffer, 0, riSize) != riSize)
                    throw new Exception(Strings.ImageDecoder_InvalidImageData);
                iterate();
            }

            return new SoftMask(retData, width);
        }

        protected override GcBitmap DecodeInt(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, Color currentUnmaskedColor, Color maskedColor, Mask imageMask, int width, int height, SoftMask softMask, out bool maskColorsAreUsed)
        {
            var colorSpace = pid.ColorSpace;
            if (colorSpace == null)
                throw new Exception(Strings.ImageDecoder_ColorSpaceNotSpecified);
            int colorComponentCount = colorSpace.ColorComponentCount;
            if (colorComponentCount <= 0)
                throw new Exception(string.Format(Strings.ImageDecoder_ColorSpaceCanNotBeUsedWithImages, colorSpace.GetType().Name));

            int bitsPerComponent = pid.BitsPerComponent;
            if (bitsPerComponent != 1 && bitsPerComponent != 2 && bitsPerComponent != 4 && bitsPerComponent != 8 && bitsPerComponent != 16)
                throw new Exception(string.Format(Strings.ImageDecoder_UnsupportedBitsPerComponent, bitsPerComponent));

            // A color key mask whose entry count differs from the component count is ignored.
            var colorMask = pid.Mask as ColorMask;
            if (colorMask != null)
            {
                if (colorMask.Items.Count != colorComponentCount)
                    colorMask = null;
            }

            maskColorsAreUsed = false;

            var decode = GetDecodeArray(pid.Decode, colorSpace, bitsPerComponent);
            var bmp = PdfUtil.CreateBitmap(width, height, false);
            try
            {
                int biSize = checked(width * bitsPerComponent * colorComponentCount);
                int riSize = biSize / 8;
                if (biSize % 8 != 0)
                    ++riSize;

                var rowBuffer = new byte[riSize + 1];
                var colorComponents = new int[colorComponentCount];

                int y = 0;
                byte mask = (byte)(0xFF >> (8 - bitsPerComponent));

                int colorComponentsPerByte = 8 / bitsPerComponent;
                uint mc = (uint)maskedColor.ToArgb();
                // An out parameter can't be used inside a local function or lambda, so DoWithX
                // records masking in this local. It is copied to maskColorsAreUsed only after
                // every row has succeeded.
                bool maskColorsAreUsedLocal = false;

                // Colors pixel x of row y from the components the row routine has just stored. The
                // soft mask, when present, supplies alpha. Otherwise an image-masked pixel, or one
                // matching the color key mask, takes the masked color, and the rest decode opaque
                // at alpha 255.
                void DoWithX(int x)
                {
                    uint uColor;
                    if (softMask != null)
                    {
                        colorSpace.TryDecodeColor(colorComponents, decode, softMask.Matte, softMask.GetAlpha(x, y), out uColor);
                    }
                    else if (imageMask != null && imageMask.IsMasked(x, y))
                    {
                        uColor = mc;
                        maskColorsAreUsedLocal = true;
                    }
                    else if (colorMask != null && colorMask.IsMasked(colorComponents))
                    {
                        uColor = mc;
                        maskColorsAreUsedLocal = true;
                    }
                    else
                    {
                        colorSpace.TryDecodeColor(colorComponents, decode, null, 255, out uColor);
                    }
                    bmp[x, y] = uColor;
                }

                IterateDelegate iterate;

                switch (bitsPerComponent)
                {
                    case 1:
                    case 2:
                    case 4:
                        iterate = () =>
                        {
                            // Reset for each row, so rows start on a byte boundary. Within a row
                            // the shift carries across pixels, so one byte can hold components of
                            // two pixels: at 4 bits with 3 components, pixel 0 ends in the high
                            // half of byte 1 and pixel 1 starts in its low half.
                            int bi = 0;
                            int shift = colorComponentsPerByte - 1;
                            var packedData = rowBuffer[bi];
                            for (int x = 0; x < width; x++)
                            {
                                for (int i = 0; i < colorComponentCount; i++)
                                {
                                    colorComponents[i] = (packedData >> (shift * bitsPerComponent)) & mask;
                                    if (--shift < 0)
                                    {
                                        shift = colorComponentsPerByte - 1;
                                        packedData = rowBuffer[++bi];
                                    }
                                }
                                DoWithX(x);
                            }
                        };
                        break;
                    case 8:
                        iterate = () =>
                        {
                            for (int x = 0, bi = 0; x < width; x++)
                            {
                                for (int i = 0; i < colorComponentCount; i++)
                                    colorComponents[i] = rowBuffer[bi++];
                                DoWithX(x);
                            }
                        };
                        break;
                    case 16:
                        iterate = () =>
                        {
                            for (int x = 0, bi = 0; x < width; x++)
                            {
                                for (int i = 0; i < colorComponentCount; i++)
                                {
                                    // Each 16-bit component is read big-endian and bi moves two
                                    // bytes per component.
                                    colorComponents[i] = (rowBuffer[bi] << 8) | rowBuffer[bi + 1];
                                    bi += 2;
                                }
                                DoWithX(x);
                            }
                        };
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                // y is reset here and read by DoWithX through the closure, so it must always match
                // the row being filled.
                for (y = 0; y < height; y++)
                {
                    if (stream.Stream.Read(rowBuffer, 0, riSize) != riSize)
                        throw new Exception(Strings.ImageDecoder_InvalidImageData);
                    iterate();
                }

                maskColorsAreUsed = maskColorsAreUsedLocal;

                return bmp;
            }
            catch
            {
                bmp.Dispose();
                throw;
            }
        }
    }
}

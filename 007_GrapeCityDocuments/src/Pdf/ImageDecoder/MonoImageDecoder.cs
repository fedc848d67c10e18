/*
 * Decodes one-bit images whose data a subclass expands through DecodeData into packed rows. Each
 * row starts on a fresh byte, with the leftmost pixel in the high bit. The entry points share
 * GetParams for the bit-depth rule; all but DecodeMask also use CheckDataLength for the size rule.
 * They then walk the bits row by row to build a soft mask or a bitmap, colored either as a stencil
 * (image mask) or through a single-component color space.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{
    internal abstract class MonoImageDecoder : ImageDecoder
    {
        /// <summary>
        /// Must fill decodedData with width by height pixels as packed rows. The callers here
        /// always pass inverse as false.
        /// </summary>
        protected abstract void DecodeData(PdfDocument doc, IPdfStream stream, int width, int height, bool inverse, out byte[] decodedData);

        /// <summary>
        /// Each row needs ceil(width / 8) bytes, computed in long so the product with height can't
        /// overflow int. Width 10 and height 3 need 2 bytes per row and at least 6 bytes in all.
        /// Null or short data throws.
        /// </summary>
        private static void CheckDataLength(byte[] data, int width, int height)
        {
            long rowSize = ((long)width + 7) / 8;
            if (data == null || data.LongLength < rowSize * height)
                throw new Exception(Strings.ImageDecoder_InvalidImageData);
        }

        /// <summary>
        /// A zero depth is taken as 1 for image masks, which may omit BitsPerComponent. Any value
        /// other than 1 throws.
        /// </summary>
        private void GetParams(IPdfImageDef pid, out int bitsPerComponent)
        {
            bitsPerComponent = pid.BitsPerComponent;
            if (bitsPerComponent == 0 && pid.IsImageMask)
                bitsPerComponent = 1;
            if (bitsPerComponent != 1)
                throw new Exception(string.Format(Strings.ImageDecoder_UnsupportedBitsPerComponent, bitsPerComponent));
        }

        protected override SoftMask DecodeSoftMask(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, int width, int height)
        {
            GetParams(pid, out int bitsPerComponent);
            var decode = GetDecodeArray(pid.Decode, DeviceGray.Instance, bitsPerComponent);
            DecodeData(doc, stream, width, height, false, out byte[] data);
            CheckDataLength(data, width, height);
            // checked makes an overflowing pixel count throw instead of allocating a wrong size.
            // The output holds one byte per pixel.
            var retData = new byte[checked(width * height)];
            for (int i = 0, bi = 0, ri = 0; i < height; i++)
            {
                // Each pass of this loop consumes one byte. The bit mask runs from 128 down to 1
                // and stops at the row's width, so unused low bits of a row's last byte are
                // skipped and the next row starts on the next byte.
                for (int j = 0; j < width;)
                {
                    var b = data[bi++];
                    for (byte m = 128; m != 0 && j < width; m >>= 1, j++)
                        retData[ri++] = DeviceGray.Instance.DecodeSoftMaskColor(((b & m) == 0) ? 0 : 1, decode);
                }
            }
            return new SoftMask(retData, width);
        }

        protected override Mask DecodeMask(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, int width, int height)
        {
            GetParams(pid, out int bitsPerComponent);
            // The packed bits go straight into Mask, without the length check that the other entry
            // points apply.
            DecodeData(doc, stream, width, height, false, out byte[] data);
            return new Mask(data, width);
        }

        protected override GcBitmap DecodeInt(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, Color currentUnmaskedColor, Color maskedColor, Mask imageMask, int width, int height, SoftMask softMask, out bool maskColorsAreUsed)
        {
            int bitsPerComponent;
            GetParams(pid, out bitsPerComponent);
            ColorSpace colorSpace;
            int colorComponentCount;
            ColorMask colorMask;
            ColorComponentDecode[] decode;
            maskColorsAreUsed = false;
            // Stencil path with no color space or decode array. Bit 0 paints currentUnmaskedColor
            // and bit 1 the masked color. A Decode of [1 0] swaps the two colors, inverting which
            // bits paint.
            if (pid.IsImageMask)
            {
                colorSpace = null;
                colorComponentCount = 1;
                decode = null;
                colorMask = null;
                if (pid.Decode != null && pid.Decode.Length == 2 && FC.EQ(pid.Decode[0], 1) && FC.EQ(pid.Decode[1], 0))
                {
                    var tmp = currentUnmaskedColor;
                    currentUnmaskedColor = maskedColor;
                    maskedColor = tmp;
                }
            }
            else
            {
                colorSpace = pid.ColorSpace;
                if (colorSpace == null)
                    throw new Exception(Strings.ImageDecoder_ColorSpaceNotSpecified);
                colorComponentCount = colorSpace.ColorComponentCount;
                if (colorComponentCount <= 0)
                    throw new Exception(string.Format(Strings.ImageDecoder_ColorSpaceCanNotBeUsedWithImages, colorSpace.GetType().Name));
                // This decoder handles only one component per pixel, so color spaces with more
                // components throw.
                if (colorComponentCount != 1)
                    throw new Exception(string.Format(Strings.ImageDecoder_CCITTFaxFilterColorComponentCountMismatch, colorSpace.GetType().Name, colorComponentCount));
                decode = GetDecodeArray(pid.Decode, colorSpace, bitsPerComponent);
                colorMask = pid.Mask as ColorMask;
                // A color key mask whose entry count differs from the component count is dropped
                // rather than applied.
                if (colorMask != null)
                {
                    if (colorMask.Items.Count != colorComponentCount)
                        colorMask = null;
                }
            }
            DecodeData(doc, stream, width, height, false, out byte[] data);
            CheckDataLength(data, width, height);
            var bmp = PdfUtil.CreateBitmap(width, height, false);
            try
            {
                if (pid.IsImageMask)
                {
                    // Stencil output always paints the given colors, so the flag is set before any
                    // pixel is drawn.
                    maskColorsAreUsed = true;
                    uint uMaskedColor = (uint)currentUnmaskedColor.ToArgb();
                    uint uMaskColor = (uint)maskedColor.ToArgb();
                    for (int i = 0, di = 0; i < height; i++)
                    {
                        for (int j = 0; j < width;)
                        {
                            byte b = data[di];
                            for (byte m = 128; m != 0 && j < width; m >>= 1, j++)
                            {
                                // Pixels hidden by the external image mask take the masked color
                                // whatever their bit is.
                                if (imageMask != null && imageMask.IsMasked(j, i))
                                    bmp[j, i] = uMaskColor;
                                else
                                    bmp[j, i] = (b & m) == 0 ? uMaskedColor : uMaskColor;
                            }
                            di++;
                        }
                    }
                }
                else
                {
                    int[] colorComponents = new int[colorComponentCount];
                    uint uMaskColor = (uint)maskedColor.ToArgb();
                    for (int i = 0, di = 0; i < height; i++)
                    {
                        for (int j = 0; j < width;)
                        {
                            byte b = data[di];
                            for (byte m = 128; m != 0 && j < width; m >>= 1, j++)
                            {
                                // Precedence is soft mask, then image mask, then color key mask,
                                // then plain decoding at alpha 255. Only the two mask cases set
                                // maskColorsAreUsed.
                                uint uColor;
                                // With a soft mask, alpha comes from it and the color component
                                // comes from the bit.
                                if (softMask != null)
                                {
                                    colorComponents[0] = ((b & m) == 0) ? 0 : 1;
                                    colorSpace.TryDecodeColor(colorComponents, decode, softMask.Matte, softMask.GetAlpha(j, i), out uColor);
                                }
                                else if (imageMask != null && imageMask.IsMasked(j, i))
                                {
                                    uColor = uMaskColor;
                                    maskColorsAreUsed = true;
                                }
                                else
                                {
                                    colorComponents[0] = ((b & m) == 0) ? 0 : 1;
                                    if (colorMask != null && colorMask.IsMasked(colorComponents))
                                    { 
                                        uColor = uMaskColor;
                                        maskColorsAreUsed = true;
                                    }
                                    else
                                    {
                                        colorSpace.TryDecodeColor(colorComponents, decode, null, 255, out uColor);
                                    }
                                }
                                bmp[j, i] = uColor;
                            }
                            di++;
                        }
                    }
                }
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

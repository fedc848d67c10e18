/*
 * Represents an inline image from a content stream, written as BI, dictionary, ID, data, EI. Read
 * parses the dictionary, accepting both full and abbreviated keys, resolves the color space, and
 * copies the data bytes into memory through the filter reader. Write emits the image back using
 * abbreviated keys and the raw color-space value that was read. Decoding passes the object to
 * ImageDecoder.Decode, and GetStream wraps the stored bytes as an IPdfStream. The image reports no
 * mask, soft mask, matte or cache key.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Filters;
using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    [DebuggerDisplay("PdfInlineImage")]
    internal class PdfInlineImage : IPdfImageEx, IPdfImageDef
    {
        // ISO 32000 4.8.6 Inline Images by
        // BI
        // ISO 32000 7.4.7.3 PostScript Syntax by
        // /Identifier name

        public readonly PdfDocument Doc;

        int _width;
        int _height;
        int _bitsPerComponent;
        bool _interpolate;
        bool _isImageMask;

        // Main
        ColorSpaces.ColorSpace _colorSpace;
        /// <summary>
        /// The color-space entry as read, either a name or an array. It is kept so Write can
        /// reproduce it exactly; _colorSpace holds the resolved form.
        /// </summary>
        object _colorSpaceValue;

        float[] _decode;
        /// <summary>
        /// The bytes as left by DecodeFilterBase.ReadStream. _imageFormat and _imageDecodeParams
        /// travel with them as the filter and parameters that Write and GetStream pass on.
        /// </summary>
        byte[] _imageData;
        ImageFilterType _imageFormat;
        IPdfDictHolder _imageDecodeParams;

        public PdfInlineImage(PdfDocument doc)
        {
            Doc = doc;
        }

        #region Read/Write

        /// <summary>
        /// Returns false when BitsPerComponent, Width or Height is missing under both its names, or
        /// when length is negative or larger than int.MaxValue. Every other entry may be absent.
        /// Full names win over abbreviations: if both Width and W are present, Width is used.
        /// </summary>
        internal bool Read(PdfDict pd, Stream stream, long length, ResourceDictionary resourceDictionary)
        {
            // Required
            if (!pd.TryGetInt("BitsPerComponent", out _bitsPerComponent) &&
                !pd.TryGetInt("BPC", out _bitsPerComponent))
                return false;

            if (!pd.TryGetInt("Width", out _width) &&
                !pd.TryGetInt("W", out _width))
                return false;

            if (!pd.TryGetInt("Height", out _height) &&
                !pd.TryGetInt("H", out _height))
                return false;

            if (!pd.TryGetBool("ImageMask", out _isImageMask))
            {
                _isImageMask = pd.GetBool("IM", false);
            }

            // Optional
            if (!pd.TryGetFloatArray("Decode", out _decode))
            {
                pd.TryGetFloatArray("D", out _decode);
            }

            // The full key wins when present, otherwise CS is used. If CS is also missing, both
            // color-space fields stay null.
            string colorSpaceKey = pd.ContainsKey("ColorSpace") ? "ColorSpace" : "CS";
            if (pd.TryGetValue(colorSpaceKey, out _colorSpaceValue))
            {
                if (_colorSpaceValue is string cn)
                {
                    _colorSpaceValue = cn; // Keep to allow Write
                    // The abbreviated names G, RGB and CMYK map straight to the device spaces. Any
                    // other name tries DeviceColorSpace.GetByName, then the supplied resource
                    // dictionary if there is one. An unresolved name leaves _colorSpace null, but
                    // the value is still kept for Write.
                    if (cn == "G")
                    {
                        _colorSpace = ColorSpaces.ColorSpace.DeviceGray;
                    }
                    else if (cn == "RGB")
                    {
                        _colorSpace = ColorSpaces.ColorSpace.DeviceRGB;
                    }
                    else if (cn == "CMYK")
                    {
                        _colorSpace = ColorSpaces.ColorSpace.DeviceCMYK;
                    }
                    else
                    {
                        _colorSpace = ColorSpaces.DeviceColorSpace.GetByName(cn);
                        if (_colorSpace == null && resourceDictionary != null)
                        {
                            _colorSpace = resourceDictionary.GetColorSpace(cn);
                        }
                    }

                    // ISO 32000 MUST Spec violation: /Indexed is case sensitive, [/Indexed /DeviceN ...] is correct
                }
                else
                {
                    // Non-name values, such as an [/Indexed ...] array, go through the shared
                    // color-space parser.
                    _colorSpace = ColorSpaces.ColorSpace.Parser.Instance.Parse<ColorSpaces.ColorSpace>(Doc.Parser, _colorSpaceValue);
                }
            }

            if (!pd.TryGetBool("Interpolate", out _interpolate))
            {
                _interpolate = pd.GetBool("I", false);
            }

            // Filter and DecodeParms also accept the abbreviations F and DP, and either may be
            // absent.
            if (!pd.TryGetNameArray("Filter", out var filterValue, true))
            {
                pd.TryGetNameArray("F", out filterValue, true);
            }

            if (!pd.TryGetDictArray("DecodeParms", out var filterParams, true))
            {
                pd.TryGetDictArray("DP", out filterParams, true);
            }

            if (length < 0 || length > int.MaxValue)
                return false;

            // On a seekable stream the length is clamped to the bytes left. For example, a
            // declared 1000 with stream Length 600 and Position 400 becomes 200, and a position
            // past the end gives 0. A non-seekable stream keeps the declared length.
            if (stream.CanSeek)
                length = Math.Min(length, Math.Max(0L, stream.Length - stream.Position));

            // The bound check above means the (int)length cast never overflows.
            using (var ms = new MemoryStream((int)length))
            {
                // ReadStream fills ms and reports the image filter type and its decode parameters,
                // which Write and GetStream reuse.
                DecodeFilterBase.ReadStream(stream, ms, (int)length, filterValue, filterParams, out _imageFormat, out _imageDecodeParams);

                _imageData = ms.ToArray();
            }

            return true;
        }

        internal void Write(PdfContentStreamWriter w)
        {
            w.WriteCRLF();
            w.BeginOperator();
            w.EndOperator(PdfStreamWriterBase.cs_BI);
            w.Write(PdfStreamWriterBase.cs_CRLF);

            w.WriteCRLF();
            w.WriteName("BPC"); w.Write(_bitsPerComponent); w.WriteCRLF();
            w.WriteName("W"); w.Write(_width); w.WriteCRLF();
            w.WriteName("H"); w.Write(_height); w.WriteCRLF();
            w.WriteName("IM"); w.Write(_isImageMask); w.WriteCRLF();
            if (_decode != null && _decode.Length > 0)
            {
                w.WriteName("D"); w.WriteObject(_decode); w.WriteCRLF();
            }
            if (_colorSpaceValue != null)
            {
                w.WriteName("CS"); w.WriteObject(_colorSpaceValue); w.WriteCRLF();
            }
            w.WriteName("I"); w.WriteObject(_interpolate); w.WriteCRLF();
            if (_imageFormat != ImageFilterType.Raw)
            {
                // The enum member's name is written as the filter name, so ImageFilterType names
                // must match PDF filter names.
                w.WriteName("F"); w.WriteName(_imageFormat.ToString()); w.WriteCRLF();
                if (_imageDecodeParams != null && _imageDecodeParams.Value.Count > 0)
                {
                    w.WriteName("DP"); w.WriteObject(_imageDecodeParams.Value); w.WriteCRLF();
                }
            }

            w.BeginOperator();
            w.EndOperator(PdfStreamWriterBase.cs_ID);
            w.WriteCRLF();

            // The bytes are written unescaped, in the form ReadStream left them.
            w.Write(_imageData);
            w.WriteCRLF();

            w.BeginOperator();
            w.EndOperator(PdfStreamWriterBase.cs_EI);
            w.WriteCRLF();
        }

        #endregion

        // IPdfImageDef: ColorSpaces.ColorSpace ColorSpace;
        public float[] Decode => _decode;
        public int BitsPerComponent => _bitsPerComponent;
        public ColorSpaces.ColorSpace ColorSpace => _colorSpace;
        public bool IsImageMask => _isImageMask;
        public int Width => _width;
        public int Height => _height;

        /// <summary>
        /// Wraps the bytes with the format name as the filter and the saved decode parameters, so
        /// the decoder receives them through the same IPdfStream interface a stored image uses.
        /// </summary>
        public IPdfStream GetStream()
        {
            return new PdfMemoryStream(_imageData, _imageFormat.ToString(), _imageDecodeParams);
        }

        public GcBitmap GetNativeImage(Color currentUnmaskedColor, Color maskedColor)
        {
            Debug.Assert(Doc != null);
            return ImageDecoder.ImageDecoder.Decode(Doc, this, currentUnmaskedColor, maskedColor, out var _);
        }

        /// <summary>
        /// disposeImage is always true, so the caller disposes the decoded bitmap.
        /// </summary>
        public GcBitmap GetRenderImage(Color currentUnmaskedColor, Color maskedColor, out bool disposeImage)
        {
            Debug.Assert(Doc != null);

            disposeImage = true;
            return ImageDecoder.ImageDecoder.Decode(Doc, this, currentUnmaskedColor, maskedColor, out var _);
        }

        public object GetCacheKey()
        {
            // No caching for inline image
            return null;
        }

        #region IPdfImage

        bool IPdfImage.InlineImage => true;

        bool IPdfImage.ImageMask => _isImageMask;

        #endregion

        #region IImage

        float GrapeCity.Documents.Drawing.IImage.HorizontalResolution => 0f;

        float GrapeCity.Documents.Drawing.IImage.VerticalResolution => 0f;

        #endregion

        void IDisposable.Dispose()
        {
        }

        bool GrapeCity.Documents.Drawing.IImage.Disposed => false;

        /// <summary>
        /// Returns null with nothing to dispose; bitmaps come from GetRenderImage or GetNativeImage
        /// instead.
        /// </summary>
        GcBitmap GrapeCity.Documents.Drawing.IImage.ToGcBitmap(out bool disposeAfterUse)
        {
            disposeAfterUse = false;
            return null;
        }



        #region IPdfImageDef
        /// <summary>
        /// An inline image here carries no mask, soft mask or matte, so decoding sees none.
        /// </summary>
        object IPdfImageDef.Mask => null;
        PdfImage IPdfImageDef.SoftMask => null;
        float[] IPdfImageDef.Matte => null;
        #endregion
    }
}

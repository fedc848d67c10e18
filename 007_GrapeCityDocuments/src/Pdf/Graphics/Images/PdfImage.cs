/*
 * Represents an image XObject read from a PDF stream. Read takes the dimensions, masks, color
 * space, decode and matte arrays and structure data from the stream dictionary, and keeps the
 * stream object so GetStream can fetch it. Dictionary entries not in s_KnownProps are set aside.
 * Mask ends up as either a ColorMask or another PdfImage, chosen by ReadMask. Rendering passes the
 * object itself to ImageDecoder.Decode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    /// <summary>
    /// XImage for PDF XObject image.
    /// </summary>
    [DebuggerDisplay("PdfImage")]
    internal class PdfImage : PdfImageBase, IPdfImageDef
    {
        // ISO 32000 8.9.5 Image Dictionaries and 8.9.6.1 General

        public readonly PdfDocument Doc;

        IPdfStreamProvider _streamProvider;
        int _width;
        int _height;
        int _bitsPerComponent;
        object _mask; // ColorMask or PdfImage
        bool _interpolate;
        ColorSpaces.ColorSpace _colorSpace;
        bool _isImageMask;
        PdfImage _softMask;
        float[] _decode;
        float[] _matte;
        /// <summary>
        /// Entries of the stream dictionary not listed in s_KnownProps, filled at the end of Read.
        /// </summary>
        PdfDict _unknownProps;

        public PdfImage(PdfDocument doc)
        {
            Doc = doc;
        }

        /// <summary>
        /// Debug builds halt on any call here; release builds still store the value through the
        /// base. The StructParent setter calls this only when the value changes.
        /// </summary>
        protected override void SetStructParent(int? value)
        {
            Debug.Assert(false);
            base.SetStructParent(value);
        }

        /// <summary>
        /// Mask may be a reference to an image stream or an array of color ranges. A reference is
        /// resolved first: if it parses as an image, that image becomes the mask, otherwise its
        /// value falls through to the array test. An unresolvable reference, an empty or odd-length
        /// array, or any other value sets no mask.
        /// </summary>
        private void ReadMask(PdfDocument doc, PdfDict pd)
        {
            if (!pd.TryGetValue("Mask", out var p))
                return;

            if (p is PdfRef r)
            {
                if (!r.TryGetReferencedObj(out var o))
                    return;
                _mask = XObjectParser.Instance.Parse<PdfImage>(doc.Parser, o);
                if (_mask != null)
                    return;
                p = o.GetValue();
            }

            if (p is IPdfArrayHolder pah)
            {
                var pa = pah.TryAsIntArray();
                if (pa != null && pa.Length > 0 && pa.Length % 2 == 0) // Color component must appear in pairs
                {
                    var cm = new ColorMask();
                    cm.Read(pa);
                    _mask = cm;
                }
            }
        }

        /// <summary>
        /// A missing Width, Height or BitsPerComponent reads as 0, and a missing ImageMask or
        /// Interpolate reads as false.
        /// </summary>
        internal void Read(PdfStreamObject pso)
        {
            _width = pso.Value.GetInt("Width", 0);
            _height = pso.Value.GetInt("Height", 0);
            _bitsPerComponent = pso.Value.GetInt("BitsPerComponent", 0);
            _isImageMask = pso.Value.GetBool("ImageMask", false);
            ReadMask(pso.Doc, pso.Value);
            _interpolate = pso.Value.GetBool("Interpolate", false);
            // SMask is parsed as another PdfImage. The assert always holds, because PdfImageBase
            // reports IsInlineImage as false.
            _softMask = pso.Value.GetObject<PdfImage, IXObject, PdfStreamObject>(pso.Doc, "SMask", XObjectParser.Instance);
            Debug.Assert(_softMask == null || !_softMask.IsInlineImage);
            _colorSpace = pso.Value.GetObject<ColorSpaces.ColorSpace, ColorSpaces.ColorSpace, object>(pso.Doc, "ColorSpace", ColorSpaces.ColorSpace.Parser.Instance);
            pso.Value.TryGetFloatArray("Decode", out _decode);
            pso.Value.TryGetFloatArray("Matte", out _matte);
            m_StructParent = pso.GetInt("StructParent", null);
            AssociatedFiles.Read(pso.Doc, af_ => m_AssociatedFiles = af_, pso);

            // GetStream asks this provider for the stream on each call; no image bytes are held
            // here.
            _streamProvider = pso;

            pso.Value.CopyToExcluding(ref _unknownProps, s_KnownProps);
        }

        public override bool ImageMask => _isImageMask;
        public float[] Matte => _matte;
        public float[] Decode => _decode;
        public int BitsPerComponent => _bitsPerComponent;
        public bool IsImageMask => _isImageMask;
        public object Mask => _mask;
        public PdfImage SoftMask => _softMask;
        public ColorSpaces.ColorSpace ColorSpace => _colorSpace;

        public override int Width => _width;
        public override int Height => _height;
        /// <summary>
        /// The image dictionary carries no resolution, so both properties report 0.
        /// </summary>
        public override float HorizontalResolution => 0f;
        public override float VerticalResolution => 0f;


        public IPdfStream GetStream()
        {
            return _streamProvider.GetPdfStream();
        }

        /// <summary>
        /// Decodes with the given colors for unmasked and masked areas; the decoder's extra out
        /// value is discarded.
        /// </summary>
        public override GcBitmap GetNativeImage(Color currentUnmaskedColor, Color maskedColor)
        {
            Debug.Assert(Doc != null);
            return ImageDecoder.ImageDecoder.Decode(Doc, this, currentUnmaskedColor, maskedColor, out var _);
        }

        /// <summary>
        /// The keys Read handles, plus the standard Type, Subtype, Length, Filter and DecodeParms
        /// keys. Anything else goes to _unknownProps.
        /// </summary>
        static readonly HashSet<string> s_KnownProps = new HashSet<string>
        {
            "Type",
            "Subtype",

            "Length",
            "Filter",
            "DecodeParms",

            "Width",
            "Height",
            "BitsPerComponent",
            "ImageMask",
            "Mask",
            "Interpolate",
            "SMask",
            "ColorSpace",
            "Decode",
            "Matte",

            "StructParent",

            "AF",
        };

        /// <summary>
        /// Same decode as GetNativeImage, but disposeImage is always true, so callers dispose the
        /// returned bitmap.
        /// </summary>
        public override GcBitmap GetRenderImage(Color currentUnmaskedColor, Color maskedColor, out bool disposeImage)
        {
            Debug.Assert(Doc != null);

            disposeImage = true;
            return ImageDecoder.ImageDecoder.Decode(Doc, this, currentUnmaskedColor, maskedColor, out var _);
        }
    }
}

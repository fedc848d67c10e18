// https://www.adobe.com/content/dam/acom/en/devnet/pdf/PDF32000_2008.pdf
// Section 8.6.4.2 DeviceGray Colour Spaces

using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    /// <summary>
    /// Singleton one-component space in which 0 is black and 1 is white; decoding copies the one
    /// value into R, G and B.
    /// </summary>
    internal class DeviceGray : DeviceColorSpace
    {
        private DeviceGray()
        {
        }

        internal override ColorBase GetDefaultColor() => Color.Black;
        internal override ColorBase ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
        {
            // Pops one float operand, and returns null when the stack has none.
            if (stack.TryPopFloat(out var gray))
                return new Color(gray);
            return null;
        }

        /// <summary>
        /// Shared 0..1 decode range returned for every bit depth, so callers must not modify it.
        /// </summary>
        private static readonly float[] s_Decode = { 0, 1 };
        internal override float[] GetDefaultDecode(int bitsPerComponent) => s_Decode;

        /// <summary>
        /// Reads only decode[0]. With Dmin 0 and Koef 1/255, sample 200 gives 200.
        /// </summary>
        internal byte DecodeSoftMaskColor(int colorComponent, ImageDecoder.ColorComponentDecode[] decode)
        {
            // Clamped to 0..255, so a decode range that yields more than 1.0 still gives 255 and
            // one below 0 gives 0, rather than wrapping the byte.
            return (byte)(Math.Max(0, Math.Min(255, (int)Math.Round((decode[0].Dmin + colorComponent * decode[0].Koef) * 255f))));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static uint ToARGB(float gray, byte alpha)
        {
            // Gray is expected in 0..1; values above 1 clamp to 255 and below 0 to 0, for example
            // 0.5 gives round(127.5) = 128.
            uint y = (uint)(Math.Max(0, Math.Min(255, (int)Math.Round((gray * 255f)))));
            // The same byte fills all three channels, so gray 1 at alpha 255 packs to 0xFFFFFFFF.
            return (uint)alpha << 24 | y << 16 | y << 8 | y;
        }

        internal override bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
        {
            color = ToARGB(colorComponents[0], alpha);
            return true;
        }

        internal override bool TryDecodeColor(int[] colorComponents, ImageDecoder.ColorComponentDecode[] decode, float[] matte, byte alpha, out uint color)
        {
            // Maps the raw sample through Dmin + sample * Koef.
            float gray = decode[0].Dmin + colorComponents[0] * decode[0].Koef;
            // With a matte, alpha 0 yields the matte value itself. Otherwise the value is
            // un-premultiplied and floored at 0, so matte 1, gray 0.75 and alpha 128 give 1 - 0.25
            // * 255 / 128, about 0.502.
            if (matte != null)
                 gray = alpha == 0 ? matte[0] : Math.Max(0f, matte[0] + (gray - matte[0]) * 255f / alpha);
            color = ToARGB(gray, alpha);
            return true;
        }

        internal override int ColorComponentCount => 1;

        public override string Name => "DeviceGray";

        public class Color : ColorBase
        {
            public readonly float Gray;

            public Color(float gray)
            {
                Gray = gray;
            }

            internal override void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke)
            {
                w.BeginOperator();
                WriteValue(w);
                w.EndOperator(stroke ? PdfStreamWriterBase.cs_G : PdfStreamWriterBase.cs_g);
            }

            internal override void WriteValue(PdfContentStreamWriter w)
            {
                w.Write(Gray);
            }

            public override string ToString()
            {
                return $"DeviceGray [{Gray}]";
            }

            /// <summary>
            /// Matches only neutral colours whose shared channel equals the rounded gray. Alpha is
            /// ignored, so gray 0.5 matches (128, 128, 128) at any alpha.
            /// </summary>
            public override bool Equals(System.Drawing.Color c)
            {
                // Check for gray.
                return c.R == c.G && c.R == c.B && c.R == Math.Round(Gray * 255f);
            }

            public override bool Equals(object obj)
            {
                return obj is Color c && Gray == c.Gray;
            }

            /// <summary>
            /// Truncates, while Equals compares exact floats; equal colours still get the same
            /// hash.
            /// </summary>
            public override int GetHashCode() => (int)(Gray * 255f);

            public static readonly Color Black = new Color(0);

            public override bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
            {
                // The packed value from ToARGB carries the alpha passed in, not one stored in the
                // colour.
                color = System.Drawing.Color.FromArgb((int)ToARGB(Gray, alpha));
                return true;
            }

            public override ColorSpace ColorSpace => Instance;
        }

        public static readonly DeviceGray Instance = new DeviceGray();
    }
}

// https://www.adobe.com/content/dam/acom/en/devnet/pdf/PDF32000_2008.pdf
// Section 8.6.4.3 DeviceRGB Colour Spaces

using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    /// <summary>
    /// Singleton three-component space whose colours hold 0..1 floats that ToARGB rounds into
    /// packed bytes.
    /// </summary>
    internal class DeviceRGB : DeviceColorSpace
    {
        private DeviceRGB()
        {
        }

        internal override ColorBase GetDefaultColor() => Color.Black;
        internal override ColorBase ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
        {
            // The stream lists r g b, so b comes off the stack first; if any of the three is
            // missing the result is null.
            if (stack.TryPopFloat(out float b) && stack.TryPopFloat(out float g) && stack.TryPopFloat(out float r))
                return new Color(r, g, b);
            return null;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static uint ToARGB(float r, float g, float b, byte alpha)
        {
            // Each channel is rounded and clamped to 0..255; for example 1.0 gives 255 and 0.2
            // gives 51.
            uint vr = (uint)(Math.Max(0, Math.Min(255, (int)Math.Round((r * 255f)))));
            uint vg = (uint)(Math.Max(0, Math.Min(255, (int)Math.Round((g * 255f)))));
            uint vb = (uint)(Math.Max(0, Math.Min(255, (int)Math.Round((b * 255f)))));
            // For example (1, 0.2, 0) at alpha 255 packs to 0xFFFF3300, because 0.2 * 255 = 51 =
            // 0x33.
            return (uint)alpha << 24 | vr << 16 | vg << 8 | vb;
        }

        internal override bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
        {
            // Expects at least three entries that are already decoded, and always reports success.
            color = ToARGB(colorComponents[0], colorComponents[1], colorComponents[2], alpha);
            return true;
        }

        internal override bool TryDecodeColor(int[] colorComponents, ImageDecoder.ColorComponentDecode[] decode, float[] matte, byte alpha, out uint color)
        {
            // Maps each raw sample through Dmin + sample * Koef.
            float r = decode[0].Dmin + colorComponents[0] * decode[0].Koef;
            float g = decode[1].Dmin + colorComponents[1] * decode[1].Koef;
            float b = decode[2].Dmin + colorComponents[2] * decode[2].Koef;
            // A matte value un-premultiplies each channel, r = matte + (r - matte) / (alpha/255).
            if (matte != null && alpha > 0)
            {
                // When alpha is 0 the decoded values pass through unchanged and no division by
                // zero occurs. With alpha 51, f is 0.2, so matte 0 turns 0.1 into 0.5.
                float f = alpha / 255f;
                r = matte[0] + (r - matte[0]) / f;
                g = matte[1] + (g - matte[1]) / f;
                b = matte[2] + (b - matte[2]) / f;
            }
            color = ToARGB(r, g, b, alpha);
            return true;
        }

        /// <summary>
        /// Shared decode ranges returned for every bit depth, so callers must not modify the array.
        /// </summary>
        private static readonly float[] s_Decode = { 0, 1, 0, 1, 0, 1 };
        internal override float[] GetDefaultDecode(int bitsPerComponent) => s_Decode;

        internal override int ColorComponentCount => 3;

        public override string Name => "DeviceRGB";

        public class Color : ColorBase
        {
            public readonly float R, G, B;

            public Color(float r, float g, float b)
            {
                this.R = r;
                this.G = g;
                this.B = b;
            }

            /// <summary>
            /// Divides each byte by 255 and drops alpha. Equals with the same System.Drawing.Color
            /// then holds, because each channel rounds back to its byte.
            /// </summary>
            public Color(System.Drawing.Color color)
                : this(color.R / 255f, color.G / 255f, color.B / 255f)
            { }

            internal override void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke)
            {
                w.BeginOperator();
                WriteValue(w);
                // Writes r g b followed by RG when stroking or rg when filling.
                w.EndOperator(stroke ? PdfStreamWriterBase.cs_RG : PdfStreamWriterBase.cs_rg);
            }

            internal override void WriteValue(PdfContentStreamWriter w)
            {
                w.Write(R);
                w.Write(G);
                w.Write(B);
            }

            public override string ToString()
            {
                return $"DeviceRGB [{R}, {G}, {B}]";
            }

            public override bool Equals(System.Drawing.Color c)
            {
                // Scales and rounds each channel and ignores alpha. There is no clamp here, so a
                // channel above 1 never matches.
                return c.R == Math.Round(R * 255f) && c.G == Math.Round(G * 255f) && c.B == Math.Round(B * 255f);
            }

            /// <summary>
            /// Packs the truncated bytes into 24 bits; equal colours share a hash even though
            /// Equals compares exact floats.
            /// </summary>
            public override int GetHashCode() => (int)(R * 255f) << 16 | (int)(G * 255f) << 8 | (int)(B * 255f);

            public override bool Equals(object obj)
            {
                return obj is Color c && R == c.R && G == c.G && B == c.B;
            }

            public static readonly Color Black = new Color(0, 0, 0);

            public override bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
            {
                // Alpha comes from the argument and R, G and B from the clamped ToARGB.
                color = System.Drawing.Color.FromArgb((int)ToARGB(R, G, B, alpha));
                return true;
            }

            public override ColorSpace ColorSpace => Instance;
        }

        public static readonly DeviceRGB Instance = new DeviceRGB();
    }
}

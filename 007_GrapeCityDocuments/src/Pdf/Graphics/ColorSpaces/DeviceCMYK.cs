// https://www.adobe.com/content/dam/acom/en/devnet/pdf/PDF32000_2008.pdf
// Section 8.6.4.4 DeviceCMYK Colour Spaces

using System;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Writer;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    /// <summary>
    /// Singleton CMYK space, since the private constructor leaves Instance as the only object; the
    /// static ToRgb and ToARGB helpers are also called directly.
    /// </summary>
    internal class DeviceCMYK : DeviceColorSpace
    {
        private DeviceCMYK()
        {
        }

        /// <summary>
        /// Each RGB channel is a quadratic polynomial in all four inputs, offset by 255.5 so that
        /// truncating with (int) rounds a positive sum to nearest. All-zero input gives (int)255.5
        /// = 255, which is white. Tracing k = 1 with the others 0 gives R = 255.5 - 21.86 - 189.48
        /// = 44.16, so 44, and likewise G 46 and B 53. The clamp keeps inputs outside 0..1 from
        /// overflowing a byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ToRgb(float c, float m, float y, float k, out int r, out int g, out int b)
        {
            int ResultValueR = (int)(255.5 + c * (-4.387332384609988 * c + 54.48615194189176 * m + 18.82290502165302 * y + 212.25662451639585 * k + -285.2331026137004) + m * (1.7149763477362134 * m - 5.6096736904047315 * y + -17.873870861415444 * k - 5.497006427196366) + y * (-2.5217340131683033 * y - 21.248923337353073 * k + 17.5119270841813) + k * (-21.86122147463605 * k - 189.48180835922747));
            int ResultValueG = (int)(255.5 + c * (8.841041422036149 * c + 60.118027045597366 * m + 6.871425592049007 * y + 31.159100130055922 * k + -79.2970844816548) + m * (-15.310361306967817 * m + 17.575251261109482 * y + 131.35250912493976 * k - 190.9453302588951) + y * (4.444339102852739 * y + 9.8632861493405 * k - 24.86741582555878) + k * (-20.737325471181034 * k - 187.80453709719578));
            int ResultValueB = (int)(255.5 + c * (0.8842522430003296 * c + 8.078677503112928 * m + 30.89978309703729 * y - 0.23883238689178934 * k + -14.183576799673286) + m * (10.49593273432072 * m + 63.02378494754052 * y + 50.606957656360734 * k - 112.23884253719248) + y * (0.03296041114873217 * y + 115.60384449646641 * k + -193.58209356861505) + k * (-22.33816807309886 * k - 180.12613974708367));
            r = Math.Max(0, Math.Min(255, ResultValueR));
            g = Math.Max(0, Math.Min(255, ResultValueG));
            b = Math.Max(0, Math.Min(255, ResultValueB));
        }

        /// <summary>
        /// Alpha goes in the top byte, then R, G and B, so alpha 255 with all-zero CMYK packs to
        /// 0xFFFFFFFF.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint ToARGB(float c, float m, float y, float k, byte alpha)
        {
            ToRgb(c, m, y, k, out int r, out int g, out int b);
            return (uint)alpha << 24 | (uint)r << 16 | (uint)g << 8 | (uint)b;
        }

        internal override ColorBase GetDefaultColor() => Color.Black;
        internal override ColorBase ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
        {
            // The stream lists c m y k, so the stack gives them back in reverse with k first; if
            // fewer than four floats are available the result is null.
            if (stack.TryPopFloat(out float k) && stack.TryPopFloat(out float y) && stack.TryPopFloat(out float m) && stack.TryPopFloat(out float c))
                return new Color(c, m, y, k);
            return null;
        }

        /// <summary>
        /// Expects at least four entries that are already decoded to 0..1, and never reports
        /// failure.
        /// </summary>
        internal override bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
        {
            color = ToARGB(colorComponents[0], colorComponents[1], colorComponents[2], colorComponents[3], alpha);
            return true;
        }

        internal override bool TryDecodeColor(int[] colorComponents, ImageDecoder.ColorComponentDecode[] decode, float[] matte, byte alpha, out uint color)
        {
            // Each raw sample maps linearly through its decode entry as Dmin + sample * Koef.
            float c = decode[0].Dmin + colorComponents[0] * decode[0].Koef;
            float m = decode[1].Dmin + colorComponents[1] * decode[1].Koef;
            float y = decode[2].Dmin + colorComponents[2] * decode[2].Koef;
            float k = decode[3].Dmin + colorComponents[3] * decode[3].Koef;
            // Matte removal is done in CMYK space before conversion, one channel at a time.
            if (matte != null && alpha != 0)
            {
                // The guard on alpha 0 keeps this division from running with f = 0. With alpha
                // 128, f is about 0.502, so matte 0 turns a component of 0.25 into about 0.498.
                // Values pushed past 1 are left to the output clamp in ToRgb.
                float f = alpha / 255f;
                c = matte[0] + (c - matte[0]) / f;
                m = matte[1] + (m - matte[1]) / f;
                y = matte[2] + (y - matte[2]) / f;
                k = matte[3] + (k - matte[3]) / f;
            }
            color = ToARGB(c, m, y, k, alpha);
            return true;
        }

        /// <summary>
        /// This one array holds the 0..1 ranges for all four components and is returned for every
        /// bit depth, so callers must not modify it.
        /// </summary>
        private static readonly float[] s_Decode = { 0, 1, 0, 1, 0, 1, 0, 1 };
        internal override float[] GetDefaultDecode(int bitsPerComponent) => s_Decode;

        public override string Name => "DeviceCMYK";

        internal override int ColorComponentCount => 4;

        public class Color : ColorBase
        {
            public readonly float C, M, Y, K;

            public Color(float c, float m, float y, float k)
            {
                this.C = c;
                this.M = m;
                this.Y = y;
                this.K = k;
            }

            internal override void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke)
            {
                // Writes the four operands followed by K when stroking or k when filling.
                w.BeginOperator();
                WriteValue(w);
                w.EndOperator(stroke ? PdfStreamWriterBase.cs_K : PdfStreamWriterBase.cs_k);
            }

            internal override void WriteValue(PdfContentStreamWriter w)
            {
                w.Write(C);
                w.Write(M);
                w.Write(Y);
                w.Write(K);
            }

            public override string ToString()
            {
                return $"DeviceCMYK [{C}, {M}, {Y}, {K}]";
            }

            public override bool Equals(object obj)
            {
                // Compares all four floats exactly, and a colour from another space never matches.
                return obj is Color c && C == c.C && M == c.M && Y == c.Y && K == c.K;
            }

            /// <summary>
            /// Each component is scaled by 255 and truncated into a byte slot, so (1, 0, 0, 0)
            /// gives 255 &lt;&lt; 24. Values outside 0..1 spill into neighbouring slots, which
            /// changes only how the hashes spread, and equal colours still hash alike.
            /// </summary>
            public override int GetHashCode() => (int)(C * 255f) << 24 | (int)(M * 255f) << 16 | (int)(Y * 255f) << 8 | (int)(K * 255f);

            public override bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
            {
                color = System.Drawing.Color.FromArgb((int)ToARGB(C, M, Y, K, alpha));
                return true;
            }

            public override ColorSpace ColorSpace => Instance;

            /// <summary>
            /// Full black ink. GetDefaultColor returns it as the default for the space.
            /// </summary>
            public static readonly Color Black = new Color(0, 0, 0, 1);
        }

        public static readonly DeviceCMYK Instance = new DeviceCMYK();
    }
}

/*
 * Shared base for Separation and DeviceN. It reads the alternate colour space and tint transform
 * at array elements 2 and 3 and decodes tint values to ARGB. Integer samples are first mapped
 * through the decode array, with optional matte un-premultiplying, into a reused float buffer. The
 * float path then runs the tint function into another reused buffer and lets the alternate space
 * convert the result. If the function has no calculator, the subclass's TryDecodeColorInt performs
 * a name-based fallback.
 */
using System;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Functions;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    internal abstract class SeparationBase : SpecialColorSpaceEx
    {
        /// <summary>
        /// Scratch buffers allocated on first use and kept for the instance's lifetime; every
        /// decode on this instance writes into the same arrays.
        /// </summary>
        float[] _input;
        float[] _output;

        #region Object model

        public ColorSpace Alternate;
        public Function TintTransform;
        #endregion Object model

        #region Publics

        public abstract string FamilyName { get; }
        #endregion Publics

        #region Parsing

        /// <summary>
        /// Needs at least four elements. Elements 2 and 3 are stored as resolved, possibly null,
        /// and are checked only at decode time.
        /// </summary>
        internal override bool Read(PdfDocument doc, IPdfArrayHolder pah)
        {
            if (pah.Value.Count < 4)
                return false;

            Alternate = pah.GetObject<ColorSpace, ColorSpace, object>(doc, 2, ColorSpace.Parser.Instance);

            TintTransform = pah.GetObject<Function, Function, IPdfDictHolder>(doc, 3,
                Function.Parser.Instance);

            return true;
        }
        #endregion Parsing

        #region Color calculation

        /// <summary>
        /// A missing alternate space or tint transform logs a warning and fails. The calculator is
        /// requested for the alternate space's component count, e.g. 4 for a CMYK alternate, and
        /// the output buffer is sized to that count on first use.
        /// </summary>
        internal override bool TryDecodeColor(float[] colorComponents, byte alpha, out uint color)
        {
            color = 0;
            if (Alternate == null || TintTransform == null)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntry(
                    LogEntrySeverity.Warning, Strings.ColorSpace_SeparationInvalid));
                return false;
            }

            var calculator = TintTransform.GetCalculator(Alternate.ColorComponentCount);
            if (calculator != null)
            {
                if (_output == null)
                    _output = new float[Alternate.ColorComponentCount];

                calculator.Calculate(colorComponents, 0, _output, 0, _output.Length);
                return Alternate.TryDecodeColor(_output, alpha, out color);
            }

            // Reached when the function's Range cannot supply that many outputs, or when its type
            // has no calculator.
            return TryDecodeColorInt(colorComponents, alpha, out color);
        }

        internal override bool TryDecodeColor(int[] colorComponents, ColorComponentDecode[] decode, float[] matte, byte alpha, out uint color)
        {
            if (_input == null)
            {
                _input = new float[colorComponents.Length];
            }
            for (int i = 0; i < colorComponents.Length; i++)
            {
                // Each sample becomes Dmin + sample * Koef; e.g. an 8-bit sample of 128 with Dmin
                // 0 and Koef 1/255 gives about 0.502.
                float c = decode[i].Dmin + colorComponents[i] * decode[i].Koef;
                if (matte != null && alpha != 0)
                {
                    // Undoes premultiplication against the matte colour. For example, matte 1,
                    // alpha 128 and c 0.5 give 1 + (0.5-1)/0.502 ≈ 0.004.
                    c = matte[i] + (c - matte[i]) / (alpha / 255f);
                }
                _input[i] = c;
            }

            return TryDecodeColor(_input, alpha, out color);
        }
        #endregion Color calculation

        #region Abstract and virtual

        /// <summary>
        /// Name-based fallback decoding, used only when the tint transform provides no calculator.
        /// </summary>
        protected private abstract bool TryDecodeColorInt(float[] colorComponents, byte alpha, out uint color);

        #endregion Abstract

        #region Color and ColorBase

        /// <summary>
        /// A colour stored as tint values in its Separation or DeviceN space; WriteValue emits the
        /// components in order.
        /// </summary>
        public class Color : ColorSpace.ColorBase
        {
            #region Ctors

            public Color(SeparationBase colorSpace, float[] colorComponents)
            {
                m_ColorSpace = colorSpace;
                ColorComponents = colorComponents;
            }
            #endregion Ctors

            #region Object Model
            public readonly float[] ColorComponents;
            #endregion Object Model

            #region Public methods

            internal override void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke)
            {
                this.WriteWithColorSpace(w, rd, stroke, m_ColorSpace);
            }

            internal override void WriteValue(PdfContentStreamWriter w)
            {
                for (int i = 0; i < this.ColorComponents.Length; ++i)
                {
                    w.Write(this.ColorComponents[i]);
                }
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder(m_ColorSpace.GetType().Name + " [");
                if (this.ColorComponents.Length > 0)
                    sb.Append(this.ColorComponents[0].ToString());
                for (int i = 1; i < this.ColorComponents.Length; i++)
                {
                    sb.Append(", ");
                    sb.Append(this.ColorComponents[i].ToString());
                }
                sb.Append("]");
                return sb.ToString();
            }

            #endregion public methods

            #region ColorBase impl

            /// <summary>
            /// The packed ARGB from the space is converted as is, and this method reports true in
            /// every case.
            /// </summary>
            public override bool TryDecodeColor(byte alpha, out System.Drawing.Color color)
            {
                uint expanded;
                this.m_ColorSpace.TryDecodeColor(this.ColorComponents, alpha, out expanded);
                color = System.Drawing.Color.FromArgb((int)expanded);
                return true;
            }
            #endregion ColorBase impl

            #region Equality methods

            public override bool Equals(object obj)
            {
                Color another = obj as Color;
                return another != null && this.m_ColorSpace == another.m_ColorSpace &&
                       GrapeCity.Documents.Common.Util.AreListsEqual(ColorComponents, another.ColorComponents);
            }

            public override int GetHashCode()
            {
                return ColorComponents.GetHashCode() ^ m_ColorSpace.GetHashCode();
            }

            #endregion Equality methods

            #region Fields

            protected SeparationBase m_ColorSpace;
            #endregion Fields

            #region ColorBase impl

            public override ColorSpace ColorSpace
            {
                get { return this.m_ColorSpace; }
            }
            #endregion ColorBase impl
        }
        #endregion Color and ColorBase
    }
}

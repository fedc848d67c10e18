/*
 * Separation colour space with a single named colorant. Read adds the name from array element 1 to
 * the alternate space and tint transform that SeparationBase reads. When no tint calculator is
 * available, only a colorant named Black, matched in any case, can be decoded, as an inverted
 * gray; any other name logs a warning and fails.
 */
using System;
using GrapeCity.Documents.Pdf.Functions;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.ImageDecoder;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    internal class Separation : SeparationBase
    {
        #region Object model

        public string Name;

        #endregion Object model

        #region Parsing

        internal override bool Read(PdfDocument doc, IPdfArrayHolder pah)
        {
            if (!base.Read(doc, pah))
                return false;
            return pah.TryGetName(1, out Name);
        }

        private protected override bool TryDecodeColorInt(float[] colorComponents, byte alpha, out uint color)
        {
            if (string.Compare(this.Name, "Black", true) == 0)
            {
                // For example, tint 1 gives channel 0 (black) and tint 0 gives 255 (white).
                uint c = (uint)(255 - Math.Max(0, Math.Min(255, (int)Math.Round(colorComponents[0] * 255))));
                color = ((uint)alpha) << 24 | c << 16 | c << 8 | c;
                return true;
            }

            color = 0;
            PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.ImageDecoder_SeparationUnsupportedColorant, this.Name)));
            return false;
        }

        #endregion Parsing

        #region ColorSpace impl

        public override string FamilyName
        {
            get { return "Separation"; }
        }

        internal override int ColorComponentCount
        {
            get { return 1; }
        }

        internal override ColorSpace.ColorBase GetDefaultColor()
        {
            // The default colour is a single full-ink tint of 1.
            return new Color(this, new float[] { 1 });
        }


        /// <summary>
        /// Pops a single numeric operand; a non-numeric operand on top returns null.
        /// </summary>
        internal override ColorSpace.ColorBase ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
        {
            float c;
            if (!stack.TryPopFloat(out c))
                return null;

            return new Color(this, new float[] { c });

        }
        internal override float[] GetDefaultDecode(int bitsPerComponent)
        {
            return s_Decode;
        }
        /// <summary>
        /// A single shared array: every caller receives the same 0..1 pair, whatever the bit depth.
        /// </summary>
        private static readonly float[] s_Decode = { 0, 1 };
        #endregion ColorSpace impl
    }
}

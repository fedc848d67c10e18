// https://www.adobe.com/content/dam/acom/en/devnet/pdf/PDF32000_2008.pdf
// Section 8.6.4.7.2 Uncoloured Tiling Patterns

using GrapeCity.Documents.Pdf.Graphics.Patterns;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    internal class UncoloredPattern : SpecialColorSpaceEx
    {
        /// <summary>
        /// Expects an array of exactly two entries whose entry 1 is the underlying colour space; it
        /// fails on any other length or when that entry does not parse.
        /// </summary>
        internal override bool Read(PdfDocument doc, IPdfArrayHolder pah)
        {
            if (pah.Value.Count != 2)
                return false;

            Underlying = pah.GetObject<ColorSpace, ColorSpace, object>(doc, 1, ColorSpace.Parser.Instance);

            return Underlying != null;
        }
        public ColorSpace Underlying;

        /// <summary>
        /// The default has no pattern name or pattern and takes the underlying space's default
        /// colour, or null when there is no underlying space.
        /// </summary>
        internal override ColorBase GetDefaultColor() => new Color(this, null, null, Underlying == null ? null : Underlying.GetDefaultColor());
        internal override ColorBase ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
        {
            // The name is the last operand, so it comes off the stack first; the underlying space
            // then pops its own components from the operands that remain.
            if (!stack.TryPopName(out var name))
                return null;

            var pattern = resourceProvider == null ? null : resourceProvider.GetPattern(name);
            var underlying = Underlying != null ? Underlying.ReadColor(stack, resourceProvider) : null;

            return new Color(this, name, pattern, underlying);
        }

        internal override int ColorComponentCount => -1;

        /// <summary>
        /// Shared instance with DeviceRGB underneath, set up directly without going through Read.
        /// </summary>
        public static UncoloredPattern DeviceRGBInstance = new UncoloredPattern {Underlying = DeviceRGB.Instance};

        public class Color : ColorBase
        {
            protected readonly UncoloredPattern m_ColorSpace;
            public readonly string PatternName;
            public readonly PatternBase Pattern;
            public readonly ColorBase Underlying;

            public Color(UncoloredPattern colorSpace, string patternName, PatternBase pattern, ColorBase underlying)
            {
                this.m_ColorSpace = colorSpace;
                this.PatternName = patternName;
                this.Pattern = pattern;
                this.Underlying = underlying;
            }

            internal override void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke)
            {
                // Passes m_ColorSpace, so the inherited WriteWithColorSpace writes against the
                // UncoloredPattern this colour belongs to.
                WriteWithColorSpace(w, rd, stroke, m_ColorSpace);
            }

            internal override void WriteValue(PdfContentStreamWriter w)
            {
                // Writes the components first and the name last, the order that ReadColor pops in
                // reverse; Underlying must not be null.
                Underlying.WriteValue(w);
                w.WriteName(PatternName);
            }

            public override string ToString()
            {
                return $"UncoloredPattern [{PatternName} ({Pattern?.OldObjID})]";
            }

            public override ColorSpace ColorSpace => m_ColorSpace;
        }
    }
}

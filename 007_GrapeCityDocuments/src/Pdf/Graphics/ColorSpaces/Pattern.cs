// https://www.adobe.com/content/dam/acom/en/devnet/pdf/PDF32000_2008.pdf
// Section 8.6.4.6 Pattern Colour Spaces

using GrapeCity.Documents.Pdf.Graphics.Patterns;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    /// <summary>
    /// Singleton Pattern space whose colour is a pattern name resolved against the resources, with
    /// no numeric components.
    /// </summary>
    internal class Pattern : SpecialColorSpace
    {
        internal override bool Read(PdfDocument doc, IPdfArrayHolder pah)
        {
            return false;
        }

        /// <summary>
        /// Empty has a null name and a null pattern.
        /// </summary>
        internal override ColorBase GetDefaultColor() => Color.Empty;
        internal override ColorBase ReadColor(IOperandStack stack, IResourceProvider resourceProvider)
        {
            // Pops a single name operand. Without a resource provider the pattern stays null, but
            // a colour carrying the name is still returned; when there is no name the result is
            // null.
            if (stack.TryPopName(out var name))
            {
                var pattern = resourceProvider == null ? null : resourceProvider.GetPattern(name);
                return new Color(name, pattern);
            }
            return null;
        }

        public string Name => "Pattern";

        /// <summary>
        /// -1 marks that this space has no fixed count of numeric components.
        /// </summary>
        internal override int ColorComponentCount => -1;

        public class Color : ColorBase
        {
            public readonly string PatternName;
            public readonly PatternBase Pattern;

            public Color(string patternName, PatternBase pattern)
            {
                this.PatternName = patternName;
                this.Pattern = pattern;
            }

            internal override void Write(PdfContentStreamWriter w, ResourceDictionary rd, bool stroke)
            {
                // Selects the Pattern space before giving the name, because scn and SCN with a
                // pattern name need Pattern to be the current space. CS and SCN are used when
                // stroking, cs and scn when filling.
                if (stroke)
                {
                    w.BeginOperator();
                    w.WriteName("Pattern");
                    w.EndOperator(PdfStreamWriterBase.cs_CS);

                    w.BeginOperator();
                    WriteValue(w);
                    w.EndOperator(PdfStreamWriterBase.cs_SCN);
                }
                else
                {
                    w.BeginOperator();
                    w.WriteName("Pattern");
                    w.EndOperator(PdfStreamWriterBase.cs_cs);

                    w.BeginOperator();
                    WriteValue(w);
                    w.EndOperator(PdfStreamWriterBase.cs_scn);
                }
            }

            internal override void WriteValue(PdfContentStreamWriter w)
            {
                w.WriteName(PatternName);
            }

            public override string ToString()
            {
                // The ?. keeps ToString working when the pattern was not resolved.
                return $"Pattern [{PatternName} ({Pattern?.OldObjID})]";
            }

            public override bool Equals(object obj)
            {
                // Compares only names, so two colours naming the same pattern are equal even when
                // only one of them has a resolved Pattern.
                return obj is Color c && PatternName == c.PatternName;
            }

            /// <summary>
            /// A null or empty name hashes to 0, and any other name uses its string hash, in step
            /// with the name-only Equals.
            /// </summary>
            public override int GetHashCode() => !string.IsNullOrEmpty(PatternName) ? PatternName.GetHashCode() : 0;

            public static readonly Color Empty = new Color(null, null);

            public override ColorSpace ColorSpace => Instance;
        }

        public static readonly Pattern Instance = new Pattern();
    }
}

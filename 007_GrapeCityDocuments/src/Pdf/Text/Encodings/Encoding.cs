/*
 * Holds the tables a PDF text encoding uses to map between byte codes, glyph names and Unicode
 * text.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Writer;
using System.Text;

namespace GrapeCity.Documents.Pdf.Text.Encodings
{
    internal abstract partial class Encoding : IPdfIndirectSerializableObject
    {
        static readonly Dictionary<string, char> s_GlyphNameToUnicode;

        public string[] CodeToGlyphName;
        /// <summary>
        /// Maps glyph names back to codes; byte values limit codes to 0–255.
        /// </summary>
        public Dictionary<string, byte> GlyphNameToCode;

        public string[] CodeToUnicode;
    }
}

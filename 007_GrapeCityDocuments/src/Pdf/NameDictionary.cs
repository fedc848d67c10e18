/*
 * Holds a PDF name dictionary. Read parses the Dests and EmbeddedFiles name trees with their own
 * parsers and keeps the remaining entries in _unknownProps. Clear resets all three fields to null.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    internal class NameDictionary: PdfIndirectSerializableObject
    {
        // Name tree dictionaries
        internal NamesDestsEntry Dests;

        internal EmbeddedFilesEntry EmbeddedFiles;

        #region parsing
        internal void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            Dests = pdh.GetObject<NamesDestsEntry, NamesDestsEntry, IPdfDictHolder>(doc, "Dests", NamesDestsEntry.Parser.Instance);
            EmbeddedFiles = pdh.GetObject<EmbeddedFilesEntry, EmbeddedFilesEntry, IPdfDictHolder>(doc, "EmbeddedFiles", EmbeddedFilesEntry.Parser.Instance);
            pdh.CopyToExcluding(ref _unknownProps, s_KnownProps);
        }
        #endregion

        internal void Clear()
        {
            Dests = null;
            EmbeddedFiles = null;

            _unknownProps = null;
        }

        /// <summary>
        /// The keys that Read parses into typed fields. They are passed to CopyToExcluding when
        /// Read collects the other entries.
        /// </summary>
        private static readonly HashSet<string> s_KnownProps = new HashSet<string>()
        {
            "Dests",
            "EmbeddedFiles",
        };

        private PdfDict _unknownProps;
    }
}

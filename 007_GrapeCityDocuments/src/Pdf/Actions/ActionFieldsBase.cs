/*
 * Holds the field-name list and the include/exclude choice used by form actions that act on a set
 * of fields, plus the bit flags those actions use.
 */
#nullable disable
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;
using PdfUtil = GrapeCity.Documents.Pdf.Util.PdfUtil;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal abstract class ActionFieldsBase : ActionBase
    {
        /// <summary>
        /// Each single member is one bit, so values combine with bitwise OR; the three composite
        /// members at the end are fixed OR combinations of those bits.
        /// </summary>
        [Flags]
        internal enum Flags
        {
            IncludeExclude = 1 << 0,
            IncludeNoValueFields = 1 << 1,
            ExportFormat = 1 << 2,
            GetMethod = 1 << 3,
            SubmitCoordinates = 1 << 4,
            XFDF = 1 << 5,
            IncludeAppendSaves = 1 << 6,
            IncludeAnnotations = 1 << 7,
            SubmitPDF = 1 << 8,
            CanonicalFormat = 1 << 9,
            ExclNonUserAnnots = 1 << 10,
            ExclFKey = 1 << 11,
            EmbedForm = 1 << 13,

            PDFFormatFlags = GetMethod,

            HtmlFormFormatFlags = GetMethod | SubmitCoordinates,

            FDFFormatFlags = IncludeAppendSaves | IncludeAnnotations | ExclNonUserAnnots
                | ExclFKey | EmbedForm
        }

        private List<string> _fieldNames = new List<string>();
        private bool _excludeSpecifiedFields;

        /// <summary>
        /// Appends the text of every string entry in the Fields array to FieldNames. The list is
        /// appended to, not cleared, so calling this twice collects the names twice.
        /// </summary>
        internal void ReadProcessedFields(IPdfDictHolder pdh, bool includeExclude)
        {
            if (pdh.TryGetArray("Fields", out var fields))
            {
                for (int i = 0; i < fields.Value.Count; i++)
                {
                    if (fields.TryGetString(i, out var pdfString))
                    {
                        _fieldNames.Add(pdfString.AsString());
                    }
                    else if (fields.TryGetRef(i, out PdfRef pdfRef))
                    {

                    }
                }
                // The include/exclude choice is taken only when at least one name was read; with
                // an absent or empty Fields array it keeps its current value, which is false by
                // default.
                if (_fieldNames.Count > 0)
                    _excludeSpecifiedFields = includeExclude;
            }
        }

        public List<string> FieldNames
        {
            get
            {
                return _fieldNames;
            }
        }

        public bool ExcludeSpecifiedFields
        {
            get
            {
                return _excludeSpecifiedFields;
            }
            set
            {
                _excludeSpecifiedFields = value;
            }
        }
    }
}

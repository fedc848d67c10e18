/*
 * Submit-form action. Read takes the target file spec from F and the Flags integer, then picks one
 * submission format and keeps only the bits that matter for it in that format's enum. The formats
 * are checked in order: ExportFormat means an HTML form, then SubmitPDF, then XFDF, and FDF
 * otherwise. Format enums for the other formats keep their defaults, CanonicalDateFormat is never
 * read from the file, and the field list is read last with the include/exclude bit.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionSubmitForm : ActionFieldsBase
    {
        // url
        private FileSpecification _URI;

        // bool
        private bool _includeFieldsWithNoValue;
        private bool _canonicalDateFormat;

        // submit format
        private SubmitFormatType _submitFormat;

        /// <summary>
        /// Members equal bits of the Flags entry, so the raw integer can be masked and cast
        /// directly.
        /// </summary>
        [System.Flags]
        public enum HtmlFormFormatFlags
        {
            GetMethod = 8,
            SubmitCoordinates = 16,
        }

        [System.Flags]
        public enum FDFFormatFlags
        {
            IncludeAppendSaves = 64,
            IncludeAnnotations = 128,
            ExclNonUserAnnots = 1024,
            ExclFKey = 2048,
            EmbedForm = 8192,
        }

        [System.Flags]
        public enum PDFFormatFlags
        {
            GetMethod = 8,
        }

        private HtmlFormFormatFlags _htmlFormFormat;
        private FDFFormatFlags _fdfFormat;
        private PDFFormatFlags _pdfFormat;

        public enum SubmitFormatType
        {
            HtmlForm,
            FDF,
            XFDF,
            PDF
        }

        /// <summary>
        /// A new instance has a null URI and SubmitFormat HtmlForm, the enum's zero value, until it
        /// is set or read.
        /// </summary>
        public ActionSubmitForm()
        {
        }

        public ActionSubmitForm(string uri)
        {
            // The string is wrapped by FileSpecification.FromURI instead of being kept as text.
            _URI = FileSpecification.FromURI(uri);
        }

        private protected override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            _URI = pdh.GetObject(doc, "F", FileSpecification.Parser.Instance);
            var flags = (Flags)pdh.GetInt("Flags", null);
            // Taken from Flags whatever the submit format.
            _includeFieldsWithNoValue = (flags & Flags.IncludeNoValueFields) != 0;

            // submit format
            if ((flags & Flags.ExportFormat) != 0)
            {
                _submitFormat = SubmitFormatType.HtmlForm;
                const HtmlFormFormatFlags htmlFormFlagsMask = HtmlFormFormatFlags.GetMethod | HtmlFormFormatFlags.SubmitCoordinates;
                // Only bits 8 and 16 survive the mask. Example: raw flags containing 8 and 64 give
                // GetMethod alone.
                _htmlFormFormat = (HtmlFormFormatFlags)(int)flags & htmlFormFlagsMask;
            }
            else if ((flags & Flags.SubmitPDF) != 0)
            {
                _submitFormat = SubmitFormatType.PDF;
                const PDFFormatFlags pdfFormatFlagsMask = PDFFormatFlags.GetMethod;
                // Only bit 8 is kept, mapped to PDFFormatFlags.GetMethod.
                _pdfFormat = (PDFFormatFlags)(int)flags & pdfFormatFlagsMask;
            }
            else if ((flags & Flags.XFDF) != 0)
            {
                _submitFormat = SubmitFormatType.XFDF;
            }
            else
            {
                _submitFormat = SubmitFormatType.FDF;
                // 0x2cc0 is 64 + 128 + 1024 + 2048 + 8192, the union of the FDFFormatFlags
                // members, so other Flags bits are dropped.
                _fdfFormat = (FDFFormatFlags)(flags & ((Flags)0x2cc0));
            }

            // fields
            ReadProcessedFields(pdh, (flags & Flags.IncludeExclude) != 0);
        }

        public FileSpecification URI
        {
            get { return _URI; }
            set
            {
                if (_URI == value)
                    return;
                _URI = value;
            }
        }

        public bool IncludeFieldsWithNoValue
        {
            get { return _includeFieldsWithNoValue; }
            set
            {
                if (_includeFieldsWithNoValue == value)
                    return;
                _includeFieldsWithNoValue = value;
            }
        }

        public bool CanonicalDateFormat
        {
            get { return _canonicalDateFormat; }
            set
            {
                if (_canonicalDateFormat == value)
                    return;
                _canonicalDateFormat = value;
            }
        }

        public SubmitFormatType SubmitFormat
        {
            get { return _submitFormat; }
            set
            {
                if (_submitFormat == value)
                    return;
                _submitFormat = value;
            }
        }

        public HtmlFormFormatFlags HtmlFormFormat
        {
            get { return _htmlFormFormat; }
            set
            {
                if (_htmlFormFormat == value)
                    return;
                _htmlFormFormat = value;
            }
        }

        public FDFFormatFlags FDFFormat
        {
            get { return _fdfFormat; }
            set
            {
                if (_fdfFormat == value)
                    return;
                _fdfFormat = value;
            }
        }

        public PDFFormatFlags PDFFormat
        {
            get { return _pdfFormat; }
            set
            {
                if (_pdfFormat == value)
                    return;
                _pdfFormat = value;
            }
        }
    }
}

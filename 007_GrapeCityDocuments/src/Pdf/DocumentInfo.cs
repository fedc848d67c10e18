using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents metadata of a PDF document. This class corresponds to "Document Information Dictionary" entry in PDF spec.
    /// </summary>
    internal class DocumentInfo : PdfIndirectSerializableObject
    {
        string _title;
        string _creator;
        string _author;
        string _subject;
        string _keywords;
        string _producer;
        PdfDateTime? _creationDate;
        PdfDateTime? _modifyDate;

        public DocumentInfo()
        {
            Reset();
        }

        internal class Parser : PdfObjParser<DocumentInfo, IPdfDictHolder>
        {
            public static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out DocumentInfo obj)
            {
                obj = new DocumentInfo();
                obj.Read(value);
                return true;
            }
        }

        /// <summary>
        /// Missing string entries become empty strings, while Reset leaves them null, so null means
        /// never read.
        /// </summary>
        private void Read(IPdfDictHolder pd)
        {
            _title = pd.GetString("Title", string.Empty);
            _creator = pd.GetString("Creator", string.Empty);
            _author = pd.GetString("Author", string.Empty);
            _subject = pd.GetString("Subject", string.Empty);
            _keywords = pd.GetString("Keywords", string.Empty);
            _producer = pd.GetString("Producer", string.Empty);
            // Missing dates stay null.
            _creationDate = pd.GetDateTime("CreationDate", null);
            _modifyDate = pd.GetDateTime("ModDate", null);
        }

        /// <summary>
        /// The document’s title.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                if (_title == value)
                    return;
                _title = value;
            }
        }

        /// <summary>
        /// If the document was converted to PDF from another format, the name of the conforming product that created the original document from which it was converted.
        /// </summary>
        public string Creator
        {
            get => _creator;
            set
            {
                if (_creator == value)
                    return;
                _creator = value;
            }
        }

        /// <summary>
        /// If the document was converted to PDF from another format, the name of the conforming product that converted it to PDF.
        /// </summary>
        public string Producer
        {
            get => _producer;
            set
            {
                if (_producer == value)
                    return;
                _producer = value;
            }
        }

        /// <summary>
        /// The person who created the document.
        /// </summary>
        public string Author
        {
            get => _author;
            set
            {
                if (_author == value)
                    return;
                _author = value;
            }
        }

        /// <summary>
        /// The subject of the document.
        /// </summary>
        public string Subject
        {
            get => _subject;
            set
            {
                if (_subject == value)
                    return;
                _subject = value;
            }

        }

        /// <summary>
        /// Keywords associated with the document.
        /// </summary>
        public string Keywords
        {
            get => _keywords;
            set
            {
                if (_keywords == value)
                    return;
                _keywords = value;
            }
        }

        /// <summary>
        /// The date and time when the document was created.
        /// </summary>
        public PdfDateTime? CreationDate
        {
            get => _creationDate;
            set
            {
                if (_creationDate == value)
                    return;
                _creationDate = value;
            }
        }

        /// <summary>
        /// The date and time when the document was most recently modified.
        /// </summary>
        public PdfDateTime? ModifyDate
        {
            get => _modifyDate;
            set
            {
                if (_modifyDate == value)
                    return;
                _modifyDate = value;
            }
        }

        /// <summary>
        /// Clears every field to null, including the dates; the constructor depends on this for its
        /// starting state.
        /// </summary>
        public void Reset()
        {
            _creationDate = _modifyDate = null;
            _title = _creator = _producer = _author = _subject = _keywords = null;
        }
    }
}

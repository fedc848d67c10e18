using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Linq;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents Permanent and Changing IDs of the PDF file. These IDs are automatically assigned to the file when it is saved.
    /// Can be used for querying file version when decrypting the file.
    /// </summary>
    internal class FileID
    {
        byte[] _permanentID;
        byte[] _changingID;

        public FileID()
        {

        }

        public FileID(byte[] permanentID, byte[] changingID)
        {
            _permanentID = permanentID;
            _changingID = changingID;
        }

        /// <summary>
        /// Only an array of exactly two strings is accepted; anything else, including null, gives
        /// null instead of throwing.
        /// </summary>
        internal static FileID Parse(PdfDocument doc, IPdfArrayHolder pah)
        {
            if (pah == null ||
                pah.Value.Count != 2 ||
                !(pah.Value[0] is PdfString) ||
                !(pah.Value[1] is PdfString))
                return null;
            // ToArray copies the bytes, so the IDs do not share storage with the parsed strings.
            return new FileID(((PdfString)pah.Value[0]).ToArray(), ((PdfString)pah.Value[1]).ToArray());
        }

        internal static FileID Create(PdfDocument doc, IPdfDictHolder pdh, string key)
        {
            IPdfArrayHolder pa;
            if (!pdh.TryGetArray(key, out pa))
            {
                return null;
            }
            return Parse(doc, pa);
        }

        public FileID Clone()
        {
            // Deep copy so a clone's IDs can be changed without touching the original; null IDs
            // stay null.
            return new FileID(this.PermanentID?.ToArray(), this.ChangingID?.ToArray());
        }

        /// <summary>
        /// Gets or sets Permanent ID.
        /// </summary>
        public byte[] PermanentID
        {
            get => _permanentID;
            set
            {
                // The setters reject null, though the constructors still accept it.
                if (value == null)
                    throw new ArgumentException();
                _permanentID = value;
            }
        }

        /// <summary>
        /// Gets or sets Changing ID.
        /// </summary>
        public byte[] ChangingID
        {
            get => _changingID;
            set
            {
                if (value == null)
                    throw new ArgumentException();
                _changingID = value;
            }
        }
    }
}

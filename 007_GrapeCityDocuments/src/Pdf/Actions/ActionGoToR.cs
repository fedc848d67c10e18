/*
 * Represents a go-to action aimed at another file. It holds a file specification, a destination in
 * that file and a new-window flag, each read from its own dictionary entry after the base reads
 * Next.
 */
#nullable disable
using GrapeCity.Documents.Pdf.Spec;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionGoToR : ActionBase
    {
        /// <summary>
        /// Default for NewWindow used by both constructors, so a constructed action does not ask
        /// for a new window unless told to.
        /// </summary>
        internal const bool c_DefNewWindow = false;

        private DestinationBase _dest;
        private FileSpecification _file;
        private bool _newWindow;

        public ActionGoToR()
        {
        }

        /// <summary>
        /// Converts the file name with FileSpecification.FromDOSFileName, then delegates to the
        /// FileSpecification constructor.
        /// </summary>
        public ActionGoToR(string fileName, DestinationBase dest, bool newWindow = c_DefNewWindow)
            : this(FileSpecification.FromDOSFileName(fileName), dest, newWindow)
        {
        }

        public ActionGoToR(FileSpecification file, DestinationBase dest, bool newWindow = c_DefNewWindow)
        {
            this._file = file;
            this._dest = dest;
            this._newWindow = newWindow;
        }

        private protected override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            this._file = pdh.GetObject<FileSpecification>(doc, "F", FileSpecification.Parser.Instance);
            this._dest = pdh.GetObject<DestinationBase>(doc, "D", DestinationBase.Parser.Instance);
            // NewWindow falls back to false when the entry is absent, which matches
            // c_DefNewWindow.
            this._newWindow = pdh.GetBool("NewWindow", false);
        }

        public FileSpecification File
        {
            get
            {
                return this._file;
            }
            set
            {
                if (this._file == value)
                    return;
                this._file = value;
            }
        }

        public DestinationBase Dest
        {
            get
            {
                return this._dest;
            }
            set
            {
                if (this._dest == value)
                    return;
                this._dest = value;
            }
        }

        public bool NewWindow
        {
            get
            {
                return this._newWindow;
            }
            set
            {
                if (this._newWindow == value)
                    return;
                this._newWindow = value;
            }
        }
    }
}

/*
 * Represents a launch action. After the base reads Next, it reads a file specification from F, an
 * optional nested dictionary of Windows launch parameters from Win, and a new-window flag.
 * WinAttrs is parsed by its own Parser, which fills the file name, directory, operation and
 * parameter from the F, D, O and P entries of the Win dictionary. Clone copies those four values
 * into a new instance.
 */
#nullable disable
using GrapeCity.Documents.Pdf.Writer;
using System.Text;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionLaunch : ActionBase
    {
        /// <summary>
        /// Default for NewWindow; Read falls back to the same value, false, when the entry is
        /// absent.
        /// </summary>
        internal const bool c_DefNewWindow = false;

        public class WinAttrs : PdfIndirectSerializableObject
        {
            /// <summary>
            /// Operation values read from the O entry; Open is used when O is absent.
            /// </summary>
            public enum OperationType
            {
                Open,
                Print
            }

            internal const OperationType c_DefOperationType = OperationType.Open;

            internal class Parser : PdfObjParser<WinAttrs, IPdfDictHolder>
            {
                public static readonly WinAttrs.Parser Instance = new WinAttrs.Parser();

                /// <summary>
                /// Never reports failure: any dictionary handed to it yields a WinAttrs, with null
                /// strings and Open for the entries it lacks.
                /// </summary>
                protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out WinAttrs obj)
                {
                    obj = new WinAttrs();
                    obj.Read(value);
                    return true;
                }
            }

            private string _fileName;
            private string _directory;
            private OperationType _operation;
            private string _parameter;

            private void Read(IPdfDictHolder pdh)
            {
                _fileName = pdh.GetString("F", null);
                _directory = pdh.GetString("D", null);
                // O is read as an enum with Open as the fallback, so a dictionary without O gives
                // Operation equal to Open.
                _operation = pdh.GetEnum("O", c_DefOperationType);
                _parameter = pdh.GetString("P", null);
            }

            /// <summary>
            /// Copies field by field into a new object; because strings are immutable, the copy and
            /// the original can then be edited independently.
            /// </summary>
            public WinAttrs Clone()
            {
                return new WinAttrs()
                {
                    _fileName = _fileName,
                    _directory = _directory,
                    _operation = _operation,
                    _parameter = _parameter,
                };
            }

            public string FileName
            {
                get
                {
                    return this._fileName;
                }
                set
                {
                    if (this._fileName == value)
                        return;
                    this._fileName = value;
                }
            }

            public string Directory
            {
                get
                {
                    return this._directory;
                }
                set
                {
                    if (this._directory == value)
                        return;
                    this._directory = value;
                }
            }

            public OperationType Operation
            {
                get
                {
                    return this._operation;
                }
                set
                {
                    if (this._operation == value)
                        return;
                    this._operation = value;
                }
            }

            public string Parameter
            {
                get
                {
                    return this._parameter;
                }
                set
                {
                    if (this._parameter == value)
                        return;
                    this._parameter = value;
                }
            }
        }

        private FileSpecification _file;
        private WinAttrs _win;
        private bool _newWindow;

        private protected override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);

            // F goes through the shared FileSpecification parser, the same one ActionGoToR uses
            // for its F entry.
            this._file = pdh.GetObject<FileSpecification>(doc, "F", FileSpecification.Parser.Instance);
            // Win is parsed with WinAttrs.Parser, whose TryParse always succeeds, so a Win
            // dictionary that is present becomes a WinAttrs object.
            this._win = pdh.GetObject<WinAttrs>(doc, "Win", WinAttrs.Parser.Instance);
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

        public WinAttrs Win
        {
            get
            {
                return this._win;
            }
            set
            {
                if (this._win == value)
                    return;
                this._win = value;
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

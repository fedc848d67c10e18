/*
 * Import-data action that holds the file specification named by its F entry, read after the base
 * action data; the setter only stores the new value.
 */
using GrapeCity.Documents.Pdf.Spec;
// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionImportData : ActionBase
    {
        private FileSpecification _file;

        public ActionImportData()
        {
        }

        public ActionImportData(FileSpecification file)
        {
            File = file;
        }

        private protected override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            // F is parsed with the shared FileSpecification parser, the same one the submit-form
            // action uses.
            _file = pdh.GetObject(doc, "F", FileSpecification.Parser.Instance);
        }

        public FileSpecification File
        {
            get { return _file; }
            set
            {
                if (_file == value)
                    return;
                _file = value;
            }
        }
    }
}

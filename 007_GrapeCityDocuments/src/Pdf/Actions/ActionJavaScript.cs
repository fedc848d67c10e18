/*
 * Represents a JavaScript action whose script text comes from the JS entry, given either as a
 * string or as a stream.
 */
#nullable disable
using System.Linq;
using GrapeCity.Documents.Pdf.Spec;
using PdfUtil = GrapeCity.Documents.Pdf.Util.PdfUtil;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionJavaScript : ActionBase
    {
        private string _javaScript;

        public ActionJavaScript()
        {
        }

        public ActionJavaScript(string javaScript)
        {
            this._javaScript = javaScript;
        }

        private protected override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);

            // A string entry wins, and JS is tried as a stream only when it is not a string. The
            // stream's whole content is read into a byte array, converted to text and disposed.
            // With neither form present, the script stays null.
            if (pdh.TryGetString("JS", out var javaScript))
                _javaScript = javaScript.AsString();
            else if (pdh.TryGetPdfStreamObject("JS", out var jsStream))
            {
                using (var stm = jsStream.GetStream())
                    _javaScript = PdfUtil.BytesToString(stm.ToArray());
            }
        }

        public string JavaScript
        {
            get
            {
                return this._javaScript;
            }
            set
            {
                if (this._javaScript == value)
                    return;
                this._javaScript = value;
            }
        }
    }
}

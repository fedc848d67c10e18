/*
 * Represents a URI action holding the target string and the IsMap flag, both read after the base
 * reads Next.
 */
#nullable disable
using GrapeCity.Documents.Pdf.Spec;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionURI : ActionBase
    {
        /// <summary>
        /// Default for IsMap; Read uses the same false when the entry is absent, and a newly
        /// constructed action also starts with false.
        /// </summary>
        private const bool c_DefIsMap = false;

        private string _URI;
        private bool _isMap;

        public ActionURI()
        {
        }

        public ActionURI(string uri)
        {
            this._URI = uri;
        }

        private protected override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            // URI stays null when the entry is absent, so code using this action must allow a URI
            // action with no target.
            this._URI = pdh.GetString("URI", null);
            this._isMap = pdh.GetBool("IsMap", false);
        }

        public string URI
        {
            get
            {
                return this._URI;
            }
            set
            {
                if (this._URI == value)
                    return;
                this._URI = value;
            }
        }

        public bool IsMap
        {
            get
            {
                return this._isMap;
            }
            set
            {
                if (this._isMap == value)
                    return;
                this._isMap = value;
            }
        }
    }
}

/*
 * Represents a go-to action holding one destination, read from the D entry after the base reads
 * Next.
 */
#nullable disable
using GrapeCity.Documents.Pdf.Spec;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionGoTo : ActionBase
    {
        private DestinationBase _dest;

        public ActionGoTo()
        {
        }

        /// <summary>
        /// Sets the destination directly and leaves Next unset, for building an action without
        /// parsing a dictionary.
        /// </summary>
        public ActionGoTo(DestinationBase dest)
        {
            this._dest = dest;
        }

        private protected override void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            //For this type of action, the required destination entry is in key D.
            _dest = pdh.GetObject<DestinationBase>(doc, "D", DestinationBase.Parser.Instance);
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
    }
}

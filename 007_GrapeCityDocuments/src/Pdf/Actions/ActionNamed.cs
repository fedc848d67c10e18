/*
 * Named action identified by the name in its N entry. The static fields hold four page-navigation
 * names, but any string is accepted as Name.
 */
using GrapeCity.Documents.Pdf.Spec;
// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Pdf.Actions
{
    internal class ActionNamed : ActionBase
    {
        public static string NextPage = "NextPage";
        public static string PrevPage = "PrevPage";
        public static string FirstPage = "FirstPage";
        public static string LastPage = "LastPage";

        private string _name;

        public ActionNamed()
        {
        }

        public ActionNamed(string name)
        {
            _name = name;
        }
        
        private protected override void Read(PdfDocument doc, Spec.IPdfDictHolder pdh)
        {
            base.Read(doc, pdh);
            // Read after the base data; a missing N entry leaves the name null.
            _name = pdh.GetName("N", null);
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
            }
        }
    }
}

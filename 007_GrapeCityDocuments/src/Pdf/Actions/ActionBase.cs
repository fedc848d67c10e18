/*
 * Turns a PDF action dictionary into a typed action object and links actions into a chain through
 * Next. The nested Parser picks a subclass from the dictionary's S name, creates it with a
 * registered factory and calls its Read. Each override of Read calls base.Read first, so the Next
 * entry is parsed by the same Parser and a chain of actions is built recursively.
 */
#nullable disable
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using PdfUtil = GrapeCity.Documents.Pdf.Util.PdfUtil;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Actions
{
    internal abstract class ActionBase : PdfIndirectSerializableObject, IAction
    {
        private ActionBase _next;

        private protected virtual void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            // Next is resolved with this same Parser, so each chained action is dispatched on its
            // own S name and reads its own Next in turn.
            this._next = pdh.GetObject<ActionBase>(doc, "Next", Parser.Instance);
        }

        public ActionBase Next
        {
            get
            {
                return this._next;
            }
            set
            {
                this._next = value;
            }
        }

        protected ActionBase()
        {
        }

        internal class Parser : PdfObjParser<ActionBase, IPdfDictHolder>
        {
            /// <summary>
            /// Maps each supported S name to a factory; the static constructor registers ten action
            /// types.
            /// </summary>
            private static readonly TypeTable<string, ActionBase> s_Actions = new TypeTable<string, ActionBase>();
            public static readonly Parser Instance = new Parser();

            static Parser()
            {
                s_Actions.Add("GoTo", () => new ActionGoTo());
                s_Actions.Add("GoToR", () => new ActionGoToR());
                s_Actions.Add("Launch", () => new ActionLaunch());
                s_Actions.Add("URI", () => new ActionURI());
                s_Actions.Add("JavaScript", () => new ActionJavaScript());
                s_Actions.Add("SubmitForm", () => new ActionSubmitForm());
                s_Actions.Add("ResetForm", () => new ActionResetForm());
                s_Actions.Add("ImportData", () => new ActionImportData());
                s_Actions.Add("Named", () => new ActionNamed());
                s_Actions.Add("Hide", () => new ActionHide());
            }

            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out ActionBase obj)
            {
                var type = value.GetName("S");
                // An S name with no registered factory yields false and a null object rather than
                // an exception; for example, an action whose S is Movie is not parsed.
                if (!s_Actions.TryGetValue(type, out var create))
                {
                    obj = null;
                    return false;
                }
                obj = create();
                obj.Read(parser.Doc, value);
                return true;
            }
        }
    }
}

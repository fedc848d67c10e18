/*
 * Holds a PostScript calculator function as data. Read runs the base dictionary read and then
 * keeps the function's own stream object as the script, which Script exposes for reading or
 * replacement.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Functions {
    class FunctionPostScript : Function {
        IPdfStreamProvider _script;

        internal override void Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso) {
            base.Read(doc, pdh, pso);
            _script = pso;
        }
        public override FunctionType GetFunctionType() {
            return FunctionType.PostScriptCalculator;
        }
        public IPdfStreamProvider Script {
            get { return _script; }
            set { _script = value; }
        }
    }
}

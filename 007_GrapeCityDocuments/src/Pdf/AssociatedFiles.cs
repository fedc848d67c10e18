/*
 * Reads the AF array of a PDF dictionary into a collection of file specifications. The collection
 * is handed to its owner through a callback once the whole document has been parsed.
 */
using GrapeCity.Documents.Pdf.Spec;
namespace GrapeCity.Documents.Pdf
{
    internal class AssociatedFiles : GrapeCity.Documents.Common.ObservableCollectionEx<FileSpecification>
    {
        internal static void Read(PdfDocument doc, System.Action<AssociatedFiles> setterCallback, GrapeCity.Documents.Pdf.Spec.IPdfDictHolder pdh)
        {
            GrapeCity.Documents.Pdf.Spec.PdfRef[] prs;
            if (pdh.TryGetRefArray("AF", out prs, true))
            {
                // Resolution waits until parsing ends, when every referenced object can be looked
                // up. Entries that are not FileSpecification are skipped. The collection is
                // created lazily, so setterCallback is not called when no entry resolves to one.
                doc.Parser.ParsingFinishedCallbacks.Add(parser_ =>
                {
                    parser_.Doc.ParseNames(doc);

                    AssociatedFiles afs = null;

                    foreach (var pr in prs)
                    {
                        var fs = parser_.GetParsedObject(pr.RefID) as FileSpecification;
                        if (fs != null)
                        {
                            if (afs == null)
                            {
                                afs = new AssociatedFiles();
                            }
                            afs.AddSilent(fs);
                        }
                    }
                    if (afs != null)
                    {
                        setterCallback(afs);
                    }
                });
            }
        }
    }
}

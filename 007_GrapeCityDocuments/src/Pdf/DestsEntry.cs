/*
 * Fills the document's shared named-destination collection, reached through
 * Doc.NamedDestionationsInt, from either the catalog's Dests dictionary or the Dests name tree.
 * When the collection changes while the document has neither entry, one of the two is created.
 * Both readers wrap their additions in BeginUpdate and EndUpdate and skip values that do not parse
 * to a Destination. After loading, the Changed flag is cleared so that entries added during
 * reading are not reported as changes.
 */
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Parser;

namespace GrapeCity.Documents.Pdf
{
    internal abstract class DestsEntry : PdfIndirectSerializableObject
    {
        public readonly PdfDocument Doc;

        internal override void Loaded(PdfDocument doc)
        {
            base.Loaded(doc);
            NamedDests.Changed = false;
        }
        abstract internal void Read(IPdfDictHolder pdh);

        internal NamedDestinations NamedDests => Doc.NamedDestionationsInt;

        public DestsEntry(PdfDocument doc)
        {
            Doc = doc;
        }
    }

    internal class DocumentCatalogDestsEntry: DestsEntry
    {
        public DocumentCatalogDestsEntry(PdfDocument doc) : base(doc)
        {
        }

        internal class Parser: PdfObjParser<DocumentCatalogDestsEntry, IPdfDictHolder>
        {
            public static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out DocumentCatalogDestsEntry obj)
            {
                obj = new DocumentCatalogDestsEntry(parser.Doc);
                obj.Read(value.Value);
                return true;
            }
        }

        internal override void Read(IPdfDictHolder pdh)
        {
            var nd = NamedDests;
            nd.BeginUpdate();
            foreach (var key in pdh.Value.Keys)
            {
                // Each dictionary key is the destination name. A null result from the parser means
                // the value is not a usable destination, and that key is skipped.
                Destination dest = pdh.GetObject<Destination, DestinationBase, object>(Doc, key, DestinationBase.Parser.Instance);
                if (dest != null)
                    nd.Add(key, dest);
            }
            nd.EndUpdate();
        }
    }


    internal class NamedDestinations : Common.ObservableSortedDictionary<string, Destination>
    {
        public readonly PdfDocument Doc;
        public NamedDestinations(PdfDocument doc)
            : base(System.StringComparer.Ordinal)
        {
            Doc = doc;
        }

        protected override void OnChanged()
        {
            base.OnChanged();
            // An entry is created only when neither the catalog nor the Names dictionary has one,
            // so an existing entry of either kind is reused. WriteNamedDestinationsToNames picks
            // which kind a new document gets.
            if (Doc.Dests == null && Doc.Names.Dests == null)
            {
                if (Doc.WriteNamedDestinationsToNames)
                    Doc.Names.Dests = new NamesDestsEntry(Doc);
                else
                    Doc.Dests = new DocumentCatalogDestsEntry(Doc);
            }
        }
    }

    internal class NamesDestsEntry : DestsEntry
    {
        public NamesDestsEntry(PdfDocument doc) : base(doc)
        {
        }

        internal class Parser : PdfObjParser<NamesDestsEntry, IPdfDictHolder>
        {
            public static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out NamesDestsEntry obj)
            {
                obj = new NamesDestsEntry(parser.Doc);
                obj.Read(value.Value);
                return true;
            }
        }

        internal override void Read(IPdfDictHolder pd)
        {
            var nd = NamedDests;
            nd.BeginUpdate();
            PdfNameTree<Destination>.ReadNameTree(pd, (name_, pa_, index_)=>
            {
                Destination dest = pa_.GetObject<Destination, DestinationBase, object>(Doc, index_, DestinationBase.Parser.Instance);
                if (dest != null)
                    nd[name_] = dest;
            }
            );
            nd.EndUpdate();
        }
    }


}

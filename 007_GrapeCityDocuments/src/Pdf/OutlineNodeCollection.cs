/*
 * Holds PDF outline items. Read follows the sibling chain that starts at First and continues
 * through each Next link; for each entry it creates an OutlineNode, adds it, and lets the node
 * read itself. The root variant then marks itself unchanged and registers itself with the parser
 * under its object ID. GetCountIncludingNested counts items at every depth.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    internal class OutlineNodeCollection : OwnedCollection<OutlineNode>
    {
        internal OutlineNodeCollection(IDocProvider owner)
        {
            Owner = owner;
        }

        #region parsing
        internal virtual void Read(PdfDocument doc, IPdfDictHolder ipdh)
        {
            PdfDocument.ParserLog?.BeginParseValue(GetType(), ipdh);

            IPdfDictHolder node;
            ipdh.Value.TryGetDict("First", out node);
            // The loop stops at a missing link, or at a node whose object ID already has a parsed
            // object recorded in the parser. Nodes that have already been parsed are not added
            // again.
            while (node != null && doc.Parser.GetParsedObject(node.ObjID) == null)
            {
                var oi = new OutlineNode();
                Add(oi);
                oi.Read(doc, node);

                node.Value.TryGetDict("Next", out node);
            }

            PdfDocument.ParserLog?.EndOperation();
        }
        #endregion

        #region Owner property
        internal new IDocProvider Owner
        {
            get { return (IDocProvider)base.Owner; }
            private set { base.Owner = value; }
        }
        public PdfDocument Doc
        {
            get { return (Owner != null) ? Owner.Doc : null; }
        }
        #endregion

        #region private
        /// <summary>
        /// Counts the direct items and adds, recursively, the items of each child collection. For
        /// example, three items where one has two children gives 3 + 2 = 5.
        /// </summary>
        private protected static int GetCountIncludingNested(OutlineNodeCollection c)
        {
            int cnt = c.Count;
            foreach(var n in c)
            {
                if(n.HasChildren)
                {
                    cnt += OutlineNodeCollection.GetCountIncludingNested(n.Children);
                }
            }
            return cnt;

        }
#endregion
    }

    internal class RootOutlineNodeCollection : OutlineNodeCollection, IPdfIndirectSerializableObject
    {
        internal RootOutlineNodeCollection(IDocProvider owner) :base(owner)
        {
        }

        #region parsing
        internal override void Read(PdfDocument doc, IPdfDictHolder ipdh)
        {
            base.Read(doc, ipdh);

            // Reading fills the collection through Add, so Changed is reset afterwards. A freshly
            // loaded outline therefore does not count as edited.
            Changed = false;
            // A holder with an empty object ID is not registered with the parser.
            if (!ipdh.ObjID.IsEmpty())
                doc.Parser.SetParsedObject(ipdh.ObjID, this);
        }
        #endregion

        #region IPdfCachedObject
        PdfObjID IPdfIndirectSerializableObject.OldObjID { get { return OldObjID; } set { OldObjID = value; } }
        void IPdfIndirectSerializableObject.Loaded(PdfDocument doc) { }
        /// <summary>
        /// The object ID the outline had when it was read, exposed through
        /// IPdfIndirectSerializableObject.OldObjID.
        /// </summary>
        internal PdfObjID OldObjID;
        #endregion
    }
}

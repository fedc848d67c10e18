/*
 * Holds the root of a PDF logical structure tree: its role map, class map, top-level structure
 * elements, an index of elements by ID, and parent-tree bookkeeping. Read fills these in a fixed
 * order. It reads the role map, then the K children, then the class map. It then rebuilds the ID
 * index from the parsed children and builds the parent-tree snapshot. It resolves object-reference
 * links queued through AddObjLink, and finally attaches marked-content IDs from the ParentTree
 * number tree to elements that lack them. IDTreeObj keeps the ID index unique when elements are
 * added, removed or replaced. ParentTreeDictionary groups content items with their elements and
 * hands out StructParent/StructParents numbers.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Spec;
using System.Linq;
using GrapeCity.Documents.Pdf.Annotations;

namespace GrapeCity.Documents.Pdf.Structure
{
    /// <summary>
    /// Root node of the structure tree; as an IStructElement it returns itself from
    /// GetStructTreeRoot.
    /// </summary>
    internal class StructTreeRoot : PdfIndirectSerializableObject, IStructElement
    {
        PdfDocument _doc;
        /// <summary>
        /// Read adds entries between BeginUpdate and EndUpdate, and Clear resets Changed after
        /// emptying it.
        /// </summary>
        ObservableSortedDictionary<string, string> _roleMap = new ObservableSortedDictionary<string, string>();
        ClassMapDictionary _classMap;
        StructElementCollection _children;
        /// <summary>
        /// Starts as an empty index so a root created without Read already has one; Read sets it to
        /// null and replaces it.
        /// </summary>
        internal IDTreeObj IDTree = new IDTreeObj();
        ParentTreeObj _parentTree;
        /// <summary>
        /// Object-reference links paired with the reference they point to, queued by AddObjLink and
        /// drained by Read after the ParentTree step; null when nothing is queued.
        /// </summary>
        List<System.Tuple<ObjrContentItemLink, PdfRef>> _unresolvedObjrLinks;

        /// <summary>
        /// Each collection receives this root as its owner.
        /// </summary>
        internal StructTreeRoot(PdfDocument doc)
        {
            _doc = doc;
            _classMap = new ClassMapDictionary(this);
            _children = new StructElementCollection(this);
            _parentTree = new ParentTreeObj(this);
        }

        /// <summary>
        /// The order of steps matters: the ID index and the parent-tree snapshot are both built
        /// from Children, so K must be parsed first. MCIDs from the parent tree are attached only
        /// after queued object links are resolved.
        /// </summary>
        internal void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            PdfDocument.ParserLog?.BeginParseValue(GetType(), pdh);

            // The index stays null while the children are parsed; a fresh one is created only
            // after the tree exists.
            IDTree = null;

            // RoleMap
            // Name = Name

            IPdfDictHolder roleMap;
            // Each RoleMap key maps to a name; entries whose value is not a name are skipped.
            if (pdh.TryGetDict("RoleMap", out roleMap))
            {
                _roleMap.BeginUpdate();
                foreach (var name in roleMap.Value.Keys)
                {
                    string roleMapName;
                    if (roleMap.TryGetName(name, out roleMapName, true))
                    {
                        _roleMap.Add(name, roleMapName);
                    }
                }
                _roleMap.EndUpdate();
            }

            // K
            // StructElement

            IPdfDictHolder[] kDicts;
            // Children whose parse returns null are dropped, and the rest keep file order.
            if (pdh.TryGetDictArray("K", out kDicts, true))
            {
                _children.BeginUpdate();
                foreach (var k in kDicts)
                {
                    var se = StructElement.Parser.Instance.Parse<StructElement>(doc.Parser, k);
                    if (se != null)
                        _children.Add(se);
                }
                _children.EndUpdate();
            }

            // ClassMap
            // name-> array of Attr obtjs

            IPdfDictHolder classMapDict;
            // Each class name maps to an array of attribute dictionaries. A class is stored only
            // if at least one of its attributes parses, so a class with no usable attributes
            // disappears.
            if (pdh.TryGetDict("ClassMap", out classMapDict))
            {
                _classMap.BeginUpdate();
                foreach (var name in classMapDict.Value.Keys)
                {
                    IPdfDictHolder[] attrDicts;
                    if (classMapDict.TryGetDictArray(name, out attrDicts, true))
                    {
                        AttrCollection c = new AttrCollection();
                        foreach (var ad in attrDicts)
                        {
                            var a = Attr.Parser.Instance.Parse<Attr>(doc.Parser, ad);
                            if (a != null)
                            {
                                c.Add(a);
                            }
                        }
                        if (c.Count > 0)
                        {
                            _classMap.Add(name, c);
                        }
                    }
                }

                _classMap.EndUpdate();
            }

            // The new index is registered under the IDTree object's ID so later lookups of that
            // reference resolve to this instance.
            IDTree = new IDTreeObj();
            if (pdh.TryGetDict("IDTree", out IPdfDictHolder idTree))
            {
                if (!idTree.ObjID.IsEmpty())
                {
                    doc.Parser.SetParsedObject(idTree.ObjID, IDTree);
                }
            }
            // Build assigns through the indexer, so duplicate IDs in the file do not throw. The
            // element visited later in depth-first order wins: with two elements both having ID
            // bytes A, the second one found is kept.
            IDTree.Build(_children);

            // The parentTree variable from this out declaration stays in scope and is reused by
            // the number-tree pass below.
            if (pdh.TryGetDict("ParentTree", out IPdfDictHolder parentTree))
            {
                _parentTree.Read(doc, parentTree);
            }

            // A referenced dictionary counts as an annotation if its Type is Annot. If there is no
            // Type, it counts as one when its Subtype is a known annotation subtype. A Type other
            // than Annot rules it out without checking Subtype.
            if (_unresolvedObjrLinks != null)
            {
                foreach (var l in _unresolvedObjrLinks)
                {
                    if (l.Item2.TryGetReferencedDict(out IPdfDictHolder dict))
                    {
                        bool isAnnot = false;
                        string type;
                        if (dict.TryGetName("Type", out type, true))
                            isAnnot = type == "Annot";
                        else if (dict.TryGetName("Subtype", out type, true) && AnnotationBase.Parser.IsAnnotationSubtype(type))
                            isAnnot = true;

                        if (isAnnot)
                        {
                            var a = AnnotationBase.Parser.Instance.Parse<AnnotationBase>(doc.Parser, dict);
                            // The annotation is attached only when the link's element has a
                            // DefaultPage. It is then bound to the link and added silently to that
                            // page's annotations, with the page added to the annotation's pages.
                            // Otherwise a warning is logged. References that do not resolve to a
                            // dictionary are skipped without a log entry.
                            if (a != null && l.Item1.StructElement.DefaultPage != null)
                            {
                                l.Item1.SetObj(a);
                                l.Item1.StructElement.DefaultPage.Annotations.AddSilent(a);
                                a.mi_Pages.AddSilent(l.Item1.StructElement.DefaultPage);
                                continue;
                            }
                        }
                        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(
                                Strings.Parser_HangingObjectInContentItem, l.Item1.GetType().Name, l.Item2.RefID)));
                    }
                }
                // Dropping the list keeps these links from being resolved a second time by a later
                // Read.
                _unresolvedObjrLinks = null;
            }

            // For every number-tree entry whose value is an array, position j is treated as an
            // MCID. The reference there names the owning element. An McidContentItemLink(j) is
            // added only when the element has already been parsed and has neither an MCID item for
            // j nor an MCR item for this key and j.
            if (parentTree != null)
            {
                PdfNumberTree<List<PdfRef>>.ReadNumberTree(parentTree,
                    (number, pah, i) =>
                    {
                        if (pah.TryGetRealValue(i, out object o) &&
                            o is IPdfArrayHolder ah)
                        {
                            for (int j = 0; j < ah.Value.Count; j++)
                            {
                                if (ah.TryGetRef(j, out PdfRef r))
                                {
                                    var se = doc.Parser.GetParsedObject(r.RefID) as StructElement;
                                    if (se != null)
                                    {
                                        if (se.ContentItems.FindMcidItem(j) == null &&
                                            se.ContentItems.FindMcrItem(number, j) == null)
                                        {
                                            // Page inference first walks up the parents to the
                                            // nearest one with a DefaultPage. If none is found, it
                                            // walks down the chain of first children. For example,
                                            // if se and its parent have no page but the
                                            // grandparent has page P, P is used. If no ancestor
                                            // has one but se's first child's first child has page
                                            // Q, Q is used. A chain ending at a leaf without a
                                            // page leaves p null.
                                            if (se.DefaultPage == null)
                                            {
                                                {
                                                    Page p = null;
                                                    StructElement pse = se;
                                                    while (pse != null && pse.DefaultPage == null)
                                                        pse = pse.Parent;
                                                    if (pse != null && pse.DefaultPage != null)
                                                    {
                                                        p = pse.DefaultPage;
                                                    }
                                                    else
                                                    {
                                                        pse = se;
                                                        while (pse != null && pse.HasChildren && pse.Children[0].DefaultPage == null)
                                                            pse = pse.Children[0];
                                                        if (pse != null && pse.HasChildren)
                                                        {
                                                            p = pse.Children[0].DefaultPage;
                                                        }
                                                    }
                                                    se.DefaultPage = p;

                                                }
                                            }
                                            // Without a page no link is added, so the MCID stays
                                            // unattached.
                                            if (se.DefaultPage != null)
                                                se.ContentItems.Add(new McidContentItemLink(j));
                                        }
                                    }
                                }
                            }
                        }
                    });
            }

            // The root registers itself only after all parts are read, so a lookup of its object
            // ID returns the fully populated instance.
            if (!pdh.ObjID.IsEmpty())
            {
                doc.Parser.SetParsedObject(pdh.ObjID, this);
            }

            Loaded(doc);

            PdfDocument.ParserLog?.EndOperation();
        }

        /// <summary>
        /// The list is created on first use, keeping _unresolvedObjrLinks null when no links are
        /// queued.
        /// </summary>
        internal void AddObjLink(ObjrContentItemLink ocil, PdfRef pr)
        {
            if (_unresolvedObjrLinks == null)
                _unresolvedObjrLinks = new List<Tuple<ObjrContentItemLink, PdfRef>>();
            _unresolvedObjrLinks.Add(new Tuple<ObjrContentItemLink, PdfRef>(ocil, pr));
        }

        /// <summary>
        /// Resets the Changed flags after clearing, so an emptied tree does not report changes.
        /// IDTree.Clear resets its own flag, and the parent tree drops both snapshots. The queue of
        /// unresolved links is not touched.
        /// </summary>
        internal void Clear()
        {
            _roleMap.Clear();
            _roleMap.Changed = false;

            _children.Clear();
            _children.Changed = false;
            _classMap.Clear();
            _classMap.Changed = false;
            IDTree.Clear();
            _parentTree.Clear();
        }

        /// <summary>
        /// These properties expose the live backing collections, so edits through them change this
        /// root directly.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, string> RoleMap => _roleMap;
        public StructElementCollection Children => _children;
        public System.Collections.Generic.IDictionary<string, AttrCollection> ClassMap => _classMap;


        #region IStructElement

        StructTreeRoot IStructElement.GetStructTreeRoot() => this;

        #endregion

        /// <summary>
        /// Index from element ID bytes to element, with keys compared through
        /// BytesComparer.Instance rather than by list reference.
        /// </summary>
        internal class IDTreeObj : PdfIndirectSerializableObject
        {
            /// <summary>
            /// Set by add, remove and replace when they touch IDs, and reset by Clear. Build and
            /// SetStructElement leave it as it is.
            /// </summary>
            bool _changed;

            /// <summary>
            /// A null or empty ID means the element has no ID and is never indexed.
            /// </summary>
            private static bool IsNullOrEmpty(IList<byte> l)
                => l == null || l.Count <= 0;

            /// <summary>
            /// Collects IDs depth-first from se and all its descendants. It throws if the same ID
            /// appears twice within that subtree, but does not look at the existing index.
            /// </summary>
            void BuildItems(StructElement se, Dictionary<IList<byte>, StructElement> items)
            {
                if (!IsNullOrEmpty(se.ID))
                {
                    if (items.ContainsKey(se.ID))
                    {
                        throw new ArgumentException(Strings.StructElementIDShouldBeUnique);
                    }

                    items.Add(se.ID, se);
                }

                if (se.HasChildren)
                {
                    foreach (var c in se.Children)
                    {
                        BuildItems(c, items);
                    }
                }
            }

            /// <summary>
            /// Throws when a new ID is already in the index, unless that ID belongs to the subtree
            /// being replaced. Replacing an element with ID X by another with ID X passes, while
            /// adding a new element with ID X when X is indexed fails.
            /// </summary>
            void CheckItems(Dictionary<IList<byte>, StructElement> oldItems, Dictionary<IList<byte>, StructElement> newItems)
            {
                foreach (var k in newItems.Keys)
                {
                    if (_items.ContainsKey(k))
                    {
                        if (oldItems == null || !oldItems.ContainsKey(k))
                        {
                            throw new ArgumentException(Strings.StructElementIDShouldBeUnique);
                        }
                    }
                }
            }

            void AddItems(Dictionary<IList<byte>, StructElement> items)
            {
                foreach (var kvp in items)
                {
                    _items.Add(kvp.Key, kvp.Value);
                }
            }


            /// <summary>
            /// All checks run before AddItems, so a duplicate ID throws with the index still
            /// unchanged.
            /// </summary>
            internal void AddStructElement(StructElement se)
            {
                var items = new Dictionary<IList<byte>, StructElement>(BytesComparer.Instance);
                BuildItems(se, items);
                CheckItems(null, items);
                AddItems(items);
                _changed |= items.Count > 0;
            }

            /// <summary>
            /// Removes the IDs of se and its descendants. _changed is set for every element that
            /// has an ID, even if that ID was not indexed.
            /// </summary>
            internal void RemoveStructElement(StructElement se)
            {
                if (!IsNullOrEmpty(se.ID))
                {
                    _items.Remove(se.ID);
                    _changed = true;
                }
                if (se.HasChildren)
                {
                    foreach (var c in se.Children)
                    {
                        RemoveStructElement(c);
                    }
                }
            }

            /// <summary>
            /// Old and new subtrees are collected and checked first, then the old IDs are removed
            /// and the new ones added. A failing check therefore leaves the index intact.
            /// </summary>
            internal void ReplaceStructElement(StructElement oldse, StructElement newse)
            {
                var oldItems = new Dictionary<IList<byte>, StructElement>(BytesComparer.Instance);
                var newItems = new Dictionary<IList<byte>, StructElement>(BytesComparer.Instance);

                BuildItems(oldse, oldItems);
                BuildItems(newse, newItems);
                CheckItems(oldItems, newItems);
                foreach (var k in oldItems.Keys)
                {
                    _items.Remove(k);
                }
                AddItems(newItems);
                _changed |= oldItems.Count > 0 || newItems.Count > 0;
            }

            /// <summary>
            /// Moves se to newId. It throws if newId is already indexed, even when se itself holds
            /// it, and removes se's previous ID before adding.
            /// </summary>
            internal void SetStructElement(IList<byte> newId, StructElement se)
            {
                if (_items.ContainsKey(newId))
                {
                    throw new ArgumentException(Strings.StructElementIDShouldBeUnique);
                }

                if (!IsNullOrEmpty(se.ID))
                    _items.Remove(se.ID);
                _items.Add(newId, se);
            }

            /// <summary>
            /// Used after parsing: it overwrites through the indexer with no uniqueness check, and
            /// skips elements without an ID.
            /// </summary>
            internal void Build(StructElementCollection sec)
            {
                foreach (var se in sec)
                {
                    if (se.ID != null && se.ID.Count > 0)
                    {
                        _items[se.ID] = se;
                    }
                    if (se.HasChildren)
                    {
                        Build(se.Children);
                    }
                }
            }

            internal void Clear()
            {
                _items.Clear();
                _changed = false;
            }

            Dictionary<IList<byte>, StructElement> _items
                   = new Dictionary<IList<byte>, StructElement>(BytesComparer.Instance);
        }

        /// <summary>
        /// One record per content item and kind. Because the key includes IsObj, a single content
        /// item can have both an object record and an MCID record.
        /// </summary>
        internal abstract class ParentTreeItem
        {
            public IContentItem ContentItem;

            public struct Key : IEqualityComparer<Key>
            {
                public readonly IContentItem ContentItem;
                public readonly bool IsObj;

                public Key(IContentItem contentItem, bool isObj)
                {
                    this.ContentItem = contentItem;
                    this.IsObj = isObj;
                }

                /// <summary>
                /// Content items are compared by reference together with the IsObj flag.
                /// </summary>
                public bool Equals(Key x, Key y)
                    => (object)x.ContentItem == (object)y.ContentItem && x.IsObj == y.IsObj;

                public int GetHashCode(Key obj)
                    => ContentItem.GetHashCode();
            }

            public abstract Key GetKey();

            /// <summary>
            /// Base equality requires the same content item by reference; subclasses add their own
            /// checks.
            /// </summary>
            public virtual bool AreEqual(ParentTreeItem other)
                => (object)this.ContentItem == (object)other.ContentItem;

            /// <summary>
            /// Maps to the content item's StructParent or StructParents, depending on the subclass.
            /// </summary>
            public abstract int? StructID
            {
                get;
                set;
            }
        }

        /// <summary>
        /// The list keeps records in insertion order, while _dict indexes the same records by key
        /// for lookup.
        /// </summary>
        internal class ParentTreeDictionary : System.Collections.Generic.List<ParentTreeItem>
        {
            public Dictionary<ParentTreeItem.Key, ParentTreeItem> _dict = new Dictionary<ParentTreeItem.Key, ParentTreeItem>();

            /// <summary>
            /// A content item gets at most one object record. A second element referencing it is
            /// logged and ignored, so the first element wins.
            /// </summary>
            void AddObjItem(PdfDocument doc, IContentItem ci, StructElement se)
            {
                var k = new ParentTreeItem.Key(ci, true);
                if (_dict.ContainsKey(k))
                {
                    PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                        $"Object {ci.GetType().FullName} already associated with StructureElement."));
                    return;
                }

                var pi = new ObjParentTreeItem() { ContentItem = ci, StructElement = se };
                this.Add(pi);
                _dict.Add(k, pi);
            }


            /// <summary>
            /// Reuses the item's MCID record or creates one, then maps the MCID to se. Repeating an
            /// MCID with the same element does nothing. Repeating it with a different element logs
            /// a warning and keeps the first.
            /// </summary>
            void AddMcidItem(PdfDocument doc, IContentItem ci, StructElement se, int mcid)
            {
                var k = new ParentTreeItem.Key(ci, false);
                ParentTreeItem pix;
                McidParentTreeItem pi;
                if (_dict.TryGetValue(k, out pix))
                {
                    pi = (McidParentTreeItem)pix;
                }
                else
                {
                    pi = new McidParentTreeItem() { ContentItem = ci };
                    this.Add(pi);
                    _dict.Add(k, pi);
                }
                StructElement pse;
                if (pi.MCIDs.TryGetValue(mcid, out pse))
                {
                    if ((object)pse != (object)se)
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                            $"MCID [{mcid}] of object {ci.GetType().FullName} already associated with StructureElement."));
                        return;
                    }
                }
                else
                {
                    pi.MCIDs.Add(mcid, se);
                }
            }

            public bool TryGetValue(ParentTreeItem.Key key, out ParentTreeItem value) => _dict.TryGetValue(key, out value);

            /// <summary>
            /// Orders records by StructID ascending; both records must already have a value.
            /// </summary>
            public class IDComparer : IComparer<ParentTreeItem>
            {
                public static readonly IDComparer Instance = new IDComparer();

                public int Compare(ParentTreeItem x, ParentTreeItem y)
                    => x.StructID.Value - y.StructID.Value;
            }

            /// <summary>
            /// Keeps the first occurrence of each existing ID and gives records without an ID, or
            /// with a duplicate ID, fresh numbers above the maximum. For example, IDs 3, null, 3, 1
            /// keep 3 and 1 and assign 4 then 5. With no IDs at all, numbering starts at 1.
            /// </summary>
            public void SetStructParentToContentItems()
            {
                HashSet<int> set = new HashSet<int>();
                List<ParentTreeItem> noid = new List<ParentTreeItem>();
                int id = 0;
                foreach (var pi in this)
                {
                    var sid = pi.StructID;
                    if (sid != null)
                    {
                        int nsid = sid.Value;
                        if (set.Contains(nsid))
                        {
                            noid.Add(pi);
                        }
                        else
                        {
                            set.Add(nsid);
                            id = Math.Max(id, nsid);
                        }
                    }
                    else
                    {
                        noid.Add(pi);
                    }
                }

                id++;
                foreach (var pi in noid)
                {
                    pi.StructID = id;
                    id++;
                }
            }

            /// <summary>
            /// True when both have the same count and every record has a counterpart under the same
            /// key that passes AreEqual, so insertion order does not matter.
            /// </summary>
            public bool Compare(ParentTreeDictionary other)
            {
                if (this.Count != other.Count)
                {
                    return false;
                }
                foreach (var pi in this)
                {
                    var opi_base = other.TryGetValue(pi.GetKey(), out var opi);
                    if (!opi_base)
                    {
                        return false;
                    }

                    if (!pi.AreEqual(opi))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Walks elements depth-first, handling an element's own content items before its
            /// children. MCID and MCR links both feed MCID records keyed by the content item, and
            /// object links feed object records. Links whose content item is null are skipped.
            /// </summary>
            public void Build(PdfDocument doc, StructElementCollection sec)
            {
                foreach (var se in sec)
                {
                    if (se.HasContentItems)
                    {
                        foreach (var cil in se.ContentItems)
                        {
                            var ci = cil.GetContentItem();
                            if (ci != null)
                            {
                                {
                                    var mcl = cil as McidContentItemLink;
                                    if (mcl != null)
                                    {
                                        AddMcidItem(doc, ci, se, mcl.MCID);
                                        continue;
                                    }
                                }
                                {
                                    var mcl = cil as McrContentItemLink;
                                    if (mcl != null)
                                    {
                                        AddMcidItem(doc, ci, se, mcl.MCID);
                                        continue;
                                    }
                                }
                                if (cil is ObjrContentItemLink ocl)
                                {
                                    AddObjItem(doc, ci, se);
                                    continue;
                                }
                            }
                        }
                    }
                    if (se.HasChildren)
                    {
                        Build(doc, se.Children);
                    }
                }
            }
        }

        /// <summary>
        /// Record for a content item referenced as a whole object; its number is the item's
        /// StructParent.
        /// </summary>
        internal class ObjParentTreeItem : ParentTreeItem
        {
            public StructElement StructElement;

            public override ParentTreeItem.Key GetKey()
                => new ParentTreeItem.Key(this.ContentItem, true);

            /// <summary>
            /// Equal only to another object record with the same content item and the same element,
            /// both by reference.
            /// </summary>
            public override bool AreEqual(ParentTreeItem other)
            {
                var opi = other as ObjParentTreeItem;
                if (opi == null)
                {
                    return false;
                }

                if (!base.AreEqual(other))
                {
                    return false;
                }
                return (object)this.StructElement == (object)opi.StructElement;
            }

            public override int? StructID
            {
                get => ContentItem.StructParent;
                set => ContentItem.StructParent = value;
            }
        }

        /// <summary>
        /// Record for marked content identified by MCIDs; its number is the item's StructParents.
        /// </summary>
        internal class McidParentTreeItem : ParentTreeItem
        {
            public readonly Dictionary<int, StructElement> MCIDs = new Dictionary<int, StructElement>();

            public override ParentTreeItem.Key GetKey()
                => new ParentTreeItem.Key(this.ContentItem, false);

            /// <summary>
            /// Equal when the content item matches and both maps hold the same MCID-to-element
            /// pairs, regardless of order.
            /// </summary>
            public override bool AreEqual(ParentTreeItem other)
            {
                var opi = other as McidParentTreeItem;
                if (opi == null)
                {
                    return false;
                }

                if (!base.AreEqual(other))
                {
                    return false;
                }

                if (MCIDs.Count != opi.MCIDs.Count)
                {
                    return false;
                }

                foreach (var kvp in MCIDs)
                {
                    if (!opi.MCIDs.TryGetValue(kvp.Key, out var ose))
                    {
                        return false;
                    }
                    if ((object)kvp.Value != (object)ose)
                    {
                        return false;
                    }
                }
                return true;
            }

            public override int? StructID
            {
                get => ContentItem.StructParents;
                set => ContentItem.StructParents = value;
            }
        }

        /// <summary>
        /// Holds the parent-tree snapshot built at read time and a slot for a new one.
        /// </summary>
        internal class ParentTreeObj : PdfIndirectSerializableObject
        {
            public readonly StructTreeRoot StructTreeRoot;
            public ParentTreeDictionary OldDictionary;
            public ParentTreeDictionary NewDictionary;

            public ParentTreeObj(StructTreeRoot structTreeRoot)
            {
                this.StructTreeRoot = structTreeRoot;
            }

            /// <summary>
            /// Does not read the entries of pdh. It builds OldDictionary from the root's current
            /// Children, so it must run after those are parsed, and registers itself under pdh's
            /// object ID.
            /// </summary>
            internal void Read(PdfDocument doc, IPdfDictHolder pdh)
            {
                OldDictionary = new ParentTreeDictionary();

                OldDictionary.Build(StructTreeRoot._doc, StructTreeRoot.Children);

                if (!pdh.ObjID.IsEmpty())
                {
                    doc.Parser.SetParsedObject(pdh.ObjID, this);
                }

                Loaded(doc);
            }

            /// <summary>
            /// Drops both snapshots; the content items' StructParent values are left as they are.
            /// </summary>
            internal void Clear()
            {
                OldDictionary = null;
                NewDictionary = null;
            }
        }
    }
}

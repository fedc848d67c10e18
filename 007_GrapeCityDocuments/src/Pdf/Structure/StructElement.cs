/*
 * Builds and holds one node of a PDF logical structure tree, together with its type, ID, page,
 * content links, child nodes, attributes and text properties. The nested Parser creates an element
 * and fills it through Read from its dictionary: the K array is split into child elements and
 * content item links, and the A and CA arrays become attribute and class entries with revision
 * numbers. An element learns its place in the tree only through its owning
 * StructElementCollection, set via IOwnedObject.Owner. Parent, StructTreeRoot and the ID
 * registration all follow that owner chain, so they yield nothing while the element is unattached.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
#nullable enable

namespace GrapeCity.Documents.Pdf.Structure
{
    internal class StructElement: 
        PdfIndirectSerializableObject,
        IOwnedObject,
        IStructElement
    {
        #region object model

        public StructElement()
        {
        }

        /// <summary>
        /// Only the type is set; every collection and text property stays unset until it is
        /// assigned or first read.
        /// </summary>
        public StructElement(string type) :
            this()
        {
            _type = type;
        }

        #region internal
        /// <summary>
        /// Fills the fields from the dictionary; a malformed entry is logged as a warning and
        /// skipped, and the method returns true on every path, so parsing never reports failure.
        /// </summary>
        private bool Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            // The ID set here goes straight to the field and bypasses the IDTree registration that
            // the ID setter performs.
            _type = pdh.GetName("S", null!);
            _id = pdh.GetPdfString("ID", null);
            if (pdh.TryGetRef("Pg", out var r))
            {
                // Pg is given as a reference, so a callback is registered for its object ID;
                // DefaultPage is set only if the object passed to it is a Page, otherwise a
                // warning names the type found.
                doc.Parser.RegisterObjectReference(r.RefID, o =>
                {
                    if (o is Page page)
                    {
                        _defaultPage = page;
                    }
                    else
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                       string.Format(Strings.Parser_InvalidValue, o.GetType().FullName, typeof(Page).FullName)));
                    }
                }); 
            }

            if (pdh.TryGetRealValueArray("K", out var a))
            {
                var items = new List<ContentItemLink>(a.Length);
                var children = new List<StructElement>(a.Length);
                foreach (var obj in a)
                {
                    switch (obj)
                    {
                        // A bare integer in K is a marked-content ID on the element's page.
                        case int mcid:
                            {
                                items.Add(new McidContentItemLink(mcid));
                                break;
                            }
                        case IPdfDictHolder d:
                            {
                                // A dictionary with no Type name is read as a nested structure
                                // element.
                                if (!d.TryGetName("Type", out var type, true))
                                {
                                    type = "StructElem";
                                }

                                switch (type)
                                {
                                    case "StructElem":
                                        {
                                            // A child that fails to parse comes back as null and
                                            // is dropped without a log entry.
                                            var se = StructElement.Parser.Instance.Parse<StructElement>(doc.Parser, d);

                                            if (se != null)
                                            {
                                                children.Add(se);
                                            }

                                            break;
                                        }
                                    case "OBJR":
                                        {
                                            var item = new ObjrContentItemLink();
                                            item.Read(doc, d);
                                            items.Add(item);
                                            break;
                                        }
                                    case "MCR":
                                        {
                                            var item = new McrContentItemLink();
                                            item.Read(doc, d);
                                            items.Add(item);
                                            break;
                                        }
                                    default:
                                        {
                                            PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                                                string.Format(Strings.Parser_UnsupprotedStructElementChildItem, type)));
                                            break;
                                        }
                                }
                                break;
                            }
                        default:
                            {
                                PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                                    string.Format(Strings.Parser_UnsupprotedStructElementChildItem, obj.GetType().FullName)));
                                break;
                            }
                    }
                }

                // Drops each MCID link for which FindObjrWithMCID finds a match in the same list;
                // i advances only when the item is kept, because RemoveAt moves the next item into
                // slot i. Example: for [mcid 3, OBJR, mcid 5], if 3 matches, the list becomes
                // [OBJR, mcid 5] and index 0 is checked again.
                for (int i = 0; i < items.Count;)
                {
                    if (items[i] is McidContentItemLink mcidLink)
                    {
                        if (ContentItemLinkCollection.FindObjrWithMCID(items, mcidLink.MCID) != null)
                        {
                            items.RemoveAt(i);
                            continue;
                        }
                    }
                    i++;
                }

                // The lazy getters create their collections on first access, so they are touched
                // only when there is something to add; each BeginUpdate must be paired with its
                // EndUpdate.
                if (items.Count > 0)
                {
                    ContentItems.BeginUpdate();
                    ContentItems.AddRange(items);
                    ContentItems.EndUpdate();
                }

                if (children.Count > 0)
                {
                    Children.BeginUpdate();
                    Children.AddRange(children);
                    Children.EndUpdate();
                }
            }

            // Each attribute dictionary may be followed by an integer revision number; without one
            // the revision is 0.
            if (pdh.TryGetRealValueArray("A", out a))
            {
                var attrs = this.Attrs;
                attrs.BeginUpdate();
                for (int i = 0; i < a.Length; i++)
                {
                    if (!(a[i] is IPdfDictHolder d))
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                            string.Format(Strings.Parser_InvalidValue, a[i], typeof(IPdfDictHolder))));
                        continue;
                    }

                    var attr = Attr.Parser.Instance.Parse<Attr>(doc.Parser, d);
                    if (attr != null)
                    {
                        var revNumber = 0;
                        // If the next entry is an integer, it is taken as this attribute's
                        // revision and skipped. Example: [d1, 2, d2] gives d1 with revision 2 and
                        // d2 with revision 0. After a dictionary that parses to null, the integer
                        // after it is left for the next pass, where it is logged as not a
                        // dictionary.
                        if (i < a.Length - 1 && a[i + 1].TryAsInt(out revNumber))
                        {
                            i++;
                        }
                        attrs.Add(new AttrRevision(attr, revNumber));
                    }
                }
                attrs.EndUpdate();
            }

            // Class names follow the same pairing: ["C1", 1, "C2"] gives C1 with revision 1 and C2
            // with revision 0.
            if (pdh.TryGetRealValueArray("CA", out a))
            {
                var attrClasses = this.AttrClasses;
                attrClasses.BeginUpdate();
                for (int i = 0; i < a.Length; i++)
                {
                    if (!a[i].TryAsName(out var name))
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning,
                            string.Format(Strings.Parser_InvalidValue, a[i], typeof(string))));
                        continue;
                    }

                    var revNumber = 0;
                    if (i < a.Length - 1 && a[i + 1].TryAsInt(out revNumber))
                    {
                        i++;
                    }

                    attrClasses.Add(new AttrClsRevision(name, revNumber));
                }
                attrClasses.EndUpdate();
            }
            // A missing R gives revision 0, and the missing text entries below give null.
            _revision = pdh.GetInt("R", 0);
            _title = pdh.GetString("T", null!);
            _lang = pdh.GetLang("Lang", null!);
            _alternateDescription = pdh.GetString("Alt", null!);
            _expandedAbbreviation = pdh.GetString("E", null!);
            _actualText = pdh.GetString("ActualText", null!);
            // The associated files are delivered through a callback, which stores them in the
            // backing field without going through the lazy getter.
            GrapeCity.Documents.Pdf.AssociatedFiles.Read(doc, af_ =>
            {
                _associatedFiles = af_;
            }, pdh);

            return true;
        }

        internal class Parser : PdfObjParser<StructElement, IPdfDictHolder>
        {
            public static readonly Parser Instance = new Parser();

            /// <summary>
            /// Creates a new element each time; because Read always returns true, this parse
            /// succeeds for any dictionary passed to it.
            /// </summary>
            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out StructElement obj)
            {
                obj = new StructElement();
                return obj.Read(parser.Doc, value);
            }
        }
        #endregion

        private AssociatedFiles? _associatedFiles;
        /// <summary>
        /// Creates an empty collection on first read, so the getter never returns null.
        /// </summary>
        public AssociatedFiles AssociatedFiles
        {
            get {
                if (_associatedFiles == null)
                {
                    _associatedFiles = new AssociatedFiles();
                }
                return _associatedFiles; 
            }
        }

        #endregion

        #region ObjectModel
        /// <summary>
        /// The collection that holds this element, assigned only through IOwnedObject.Owner.
        /// </summary>
        private StructElementCollection? _owner;
        public StructElementCollection? Owner => _owner;

        private string _type;
        public string Type
        {
            get => _type;
            set
            {
                if (_type == value)
                {
                    return;
                }
                _type = value;
            }
        }

        /// <summary>
        /// Null when the element is unattached or when its collection belongs to something other
        /// than a StructElement, such as the tree root.
        /// </summary>
        public StructElement? Parent => _owner?.Owner as StructElement;

        public StructTreeRoot? StructTreeRoot => _owner?.Owner.GetStructTreeRoot();

        private IList<byte>? _id;
        public IList<byte>? ID
        {
            get => _id;
            set
            {
                // The new ID is registered in the root's IDTree before it is stored; when the
                // element is not attached to a tree, only the field changes.
                if (BytesComparer.AreEqual(_id, value))
                {
                    return;
                }
                StructTreeRoot?.IDTree.SetStructElement(value, this);
                _id = value;
            }
        }

        private Page? _defaultPage;
        public Page? DefaultPage
        {
            get => _defaultPage; 
            set
            {
                if (_defaultPage == value)
                {
                    return;
                }
                _defaultPage = value;
            }
        }

        /// <summary>
        /// Backing field for Children, created lazily by its getter.
        /// </summary>
        private StructElementCollection? _children;

        /// <summary>
        /// Reads the field directly so that checking does not create an empty collection; the other
        /// Has* properties below do the same.
        /// </summary>
        public bool HasContentItems => _contentItems != null && _contentItems.Count > 0;

        private ContentItemLinkCollection? _contentItems;
        /// <summary>
        /// Creates the collection with this element as owner on first access.
        /// </summary>
        public ContentItemLinkCollection ContentItems
        {
            get
            {
                if (_contentItems == null)
                {
                    _contentItems = new ContentItemLinkCollection(this);
                }

                return _contentItems;
            }
        }

        public bool HasChildren => _children != null && _children.Count > 0;

        public StructElementCollection Children
        {
            get
            {
                if (_children == null)
                {
                    _children = new StructElementCollection(this);
                }

                return _children;
            }
        }

        public bool HasAttrs => _attrs != null && _attrs.Count > 0;

        private AttrRevisionCollection? _attrs;
        public AttrRevisionCollection Attrs
        {
            get
            {
                if (_attrs == null)
                {
                    _attrs = new AttrRevisionCollection(this);
                }

                return _attrs;
            }
        }

        public bool HasAttrClasses => _attrClasses != null && _attrClasses.Count > 0;

        private AttrClsRevisionCollection? _attrClasses;
        public AttrClsRevisionCollection AttrClasses
        {
            get
            {
                if (_attrClasses == null)
                {
                    _attrClasses = new AttrClsRevisionCollection(this);
                }

                return _attrClasses;
            }
        }

        private int _revision;
        public int Revision
        {
            get => _revision;
            set
            {
                if (_revision == value)
                {
                    return;
                }
                _revision = value;
            }
        }

        private string? _title;
        public string? Title
        {
            get => _title;
            set
            {
                if (_title == value)
                {
                    return;
                }
                _title = value;
            }
        }

        /// <summary>
        /// Set by Read from the Lang entry; no property in this class exposes or changes it.
        /// </summary>
        private PdfLang? _lang;

        private string? _alternateDescription;
        public string? AlternateDescription
        {
            get => _alternateDescription;
            set
            {
                if (_alternateDescription == value)
                {
                    return;
                }
                _alternateDescription = value;
            }
        }

        private string? _expandedAbbreviation;
        public string? ExpandedAbbreviation
        {
            get => _expandedAbbreviation;
            set
            {
                if (_expandedAbbreviation == value)
                {
                    return;
                }
                _expandedAbbreviation = value;
            }
        }

        private string? _actualText;
        public string? ActualText
        {
            get => _actualText;
            set
            {
                if (_actualText == value)
                {
                    return;
                }
                _actualText = value;
            }

        }

        object? IOwnedObject.Owner
        {
            get => _owner;
            // The explicit cast throws InvalidCastException for any non-null value that is not a
            // StructElementCollection; null detaches the element.
            set => _owner = (StructElementCollection?)value;
        }
        #endregion

        /// <summary>
        /// Walks the same owner chain as the StructTreeRoot property and returns null for an
        /// unattached element.
        /// </summary>
        StructTreeRoot? IStructElement.GetStructTreeRoot()
            => _owner?.Owner.GetStructTreeRoot();
    }
}

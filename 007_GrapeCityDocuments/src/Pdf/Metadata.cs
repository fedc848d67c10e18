/*
 * Holds a PDF document's XMP metadata as typed properties and converts it to and from the XML
 * packet stored in a metadata stream. Parsing goes through Parser, which creates a Metadata and
 * calls Read. Read keeps the source stream in _parsedData and fills the fields from its XML.
 * GetStream returns that kept stream until something changes. Each setter that receives a new
 * value, and each collection change made outside Read, calls OnChanged, which drops the kept
 * stream, so the next GetStream rebuilds the packet with PrepMetadata. Unrecognized elements in
 * the dc, xmp and pdf namespaces are kept in _userProps so they are written out again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    /*
    11.16.2.1 
        1. The date and time an object is created and modified is recorded using properties in the "xmp" namespace:
        1.1. Create Date: xmp:CreateDate (xmp:CreateDate="2012-12-11T16:04:00+03:00").
        The time when the resource was first created.
        1.2. Modify Date: xmp:ModifyDate (xmp:ModifyDate="2012-12-11T17:49:23+03:00")
        The time when the resource was last modified.
        1.3. Metadata Date: xmp:MetadataDate (<xmp:MetadataDate="2012-12-11T17:49:23+03:00")
        The time when any metadata for the resource was last changed. 
*/

/*
11.16.4.1(1) 
    PDF Producer: pdf:Producer (pdf:Producer = "GPL Ghostscript 8.54")
    The PDF Producer value might actually end up being set by the PDF Distiller 
    because Acrobat transmits the document info 
    to the PDF Distiller through PostScript comments.

11.16.5 
    XMP ID Schema
    Where documents conform to ISO 19005 “Electronic document file format
    for long-term preservation – Part 1: Use of PDF 1.4 (PDF/A)”[BB:ISO19005-1] specific 
    requirements SHALL be applied to metadata used to describe the document.

    2.2.2.1 
        pdfaid:part
        ...
        pdfaid:conformance
        Required, "A" or "B"
*/
    internal class Metadata: PdfIndirectSerializableObject
    {
        /// <summary>
        /// Schema namespace URIs. Read binds them to the prefixes dc, xmp, pdf, x, rdf, pdfaid and
        /// pdfuaid for its XPath queries, and PrepMetadata passes them to the XmlWriter so each
        /// element lands in its schema.
        /// </summary>
        const string c_nsDc = "http://purl.org/dc/elements/1.1/";
        const string c_nsXmp = "http://ns.adobe.com/xap/1.0/";
        const string c_nsPdf = "http://ns.adobe.com/pdf/1.3/";
        const string c_nsMeta = "adobe:ns:meta/";
        const string c_nsRdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        const string c_nsPdfAId = "http://www.aiim.org/pdfa/ns/id/";
        const string c_nsPdfUAId = "http://www.aiim.org/pdfua/ns/id/";

        /// <summary>
        /// A UTF-8 XML declaration followed by an opening Metadata element, stored as bytes.
        /// </summary>
        static readonly byte[] c_XmlDocumentStart = PdfUtil.GetByteString(
    @"<?xml version=""1.0"" encoding=""UTF-8""?>
<Metadata>");
        static readonly byte[] c_XmlDocumentEnd = PdfUtil.GetByteString(
    @"</Metadata>");

        /// <summary>
        /// The local names per namespace that typed properties already cover. Read sends only the
        /// other elements of these three namespaces into _userProps. Namespace keys and dc names
        /// compare case-insensitively, but the xmp and pdf sets use the default case-sensitive
        /// comparer, so xmp:createdate counts as an unknown name.
        /// </summary>
        static readonly Dictionary<string, HashSet<string>> s_KnownProps = new Dictionary<string,HashSet<string>>(StringComparer.OrdinalIgnoreCase) 
        {
            { c_nsDc, new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "format", "coverage", "identifier", "source", 
                "title", "creator", "description", "contributor", "language", "publisher", "relation", "rights", "type", "date", "subject" } },
            { c_nsXmp, new HashSet<string>(){ "CreateDate", "ModifyDate", "MetadataDate", "CreatorTool" } },
            { c_nsPdf, new HashSet<string>(){ "Producer", "PDFVersion" } },
        };

        /// <summary>
        /// Maps each PDF/A level to its pdfaid:conformance letter and pdfaid:part number, for
        /// example PdfA2b to ("B", 2). PrepMetadata looks up a level here to write both values.
        /// Read scans the pairs in reverse to turn what it read back into a level. None maps to
        /// (null, 0), which Read never matches because it requires a non-empty letter.
        /// </summary>
        static readonly Dictionary<PdfAConformanceLevel, Tuple<string, int>> s_confParts = new Dictionary<PdfAConformanceLevel, Tuple<string, int>>()
        {
            { PdfAConformanceLevel.None, Tuple.Create<string, int>(null, 0) },
            { PdfAConformanceLevel.PdfA1a, Tuple.Create("A", 1) },
            { PdfAConformanceLevel.PdfA1b, Tuple.Create("B", 1) },
            { PdfAConformanceLevel.PdfA2a, Tuple.Create("A", 2) },
            { PdfAConformanceLevel.PdfA2b, Tuple.Create("B", 2) },
            { PdfAConformanceLevel.PdfA2u, Tuple.Create("U", 2) },
            { PdfAConformanceLevel.PdfA3a, Tuple.Create("A", 3) },
            { PdfAConformanceLevel.PdfA3b, Tuple.Create("B", 3) },
            { PdfAConformanceLevel.PdfA3u, Tuple.Create("U", 3) },
        };

        /// <summary>
        /// Extra properties stored as (namespace URI, local name, text) triples, added by
        /// AddProperty or by Read. PrepMetadata writes a triple only when its namespace is c_nsDc,
        /// c_nsXmp or c_nsPdf, as a plain text element inside that namespace's rdf:Description.
        /// </summary>
        ObservableCollection<Tuple<string, string, string>> _userProps = new ObservableCollection<Tuple<string, string, string>>();

        string _producer;

        string _title;
        ObservableCollection<string> _creators;
        string _description;
        ObservableCollection<string> _keywords;
        ObservableCollection<string> _contributors;
        string _coverage;
        string _identifier;
        ObservableCollection<string> _languages;
        ObservableCollection<string> _publishers;
        ObservableCollection<string> _relations;
        string _copyright;
        string _source;
        ObservableCollection<string> _types;
        ObservableCollection<string> _dates;
        DateTime? _createDate;
        DateTime? _modifyDate;
        DateTime? _metadataDate;
        string _creatorTool;

        /// <summary>
        /// Chooses the xpacket end marker: 'r' when true, 'w' otherwise.
        /// </summary>
        bool _readOnly = false;

        /// <summary>
        /// When null, PrepMetadata writes no pdfuaid description; otherwise the value is written as
        /// pdfuaid:part.
        /// </summary>
        int? _pdfUa;
        /// <summary>
        /// Read sets this from the pdfaid entries. PrepMetadata chooses the pdfaid block it writes
        /// from the document's ConformanceLevel, not from this field.
        /// </summary>
        PdfAConformanceLevel _pdfA = PdfAConformanceLevel.None;

        /// <summary>
        /// The stream parsed from the file. GetStream hands it back as long as it is non-null; null
        /// means GetStream must build a new packet with PrepMetadata. OnChanged clears it.
        /// </summary>
        IPdfStreamProvider _parsedData;

        /// <summary>
        /// Subscribes _userProps and every list property to OnNestedCollectionChanged. Adding,
        /// removing or clearing entries then drops the kept parsed stream, just as the scalar
        /// setters do.
        /// </summary>
        public Metadata()
        {
            ObservableCollection<string> CreateList()
            {
                var list = new ObservableCollection<string>();
                list.CollectionChanged += OnNestedCollectionChanged;
                return list;
            }

            _userProps.CollectionChanged += OnNestedCollectionChanged;
            _creators = CreateList();
            _keywords = CreateList();
            _contributors = CreateList();
            _languages = CreateList();
            _publishers = CreateList();
            _relations = CreateList();
            _types = CreateList();
            _dates = CreateList();
        }

        /// <summary>
        /// Writes the current values into a new XMP packet in this order: an xpacket begin
        /// instruction, x:xmpmeta containing rdf:RDF, one rdf:Description each for dc, xmp and pdf,
        /// then pdfaid and pdfuaid descriptions only when they apply, and finally the xpacket end
        /// instruction. The stream is returned positioned at its end; GetStream rewinds it.
        /// </summary>
        private PdfMemoryStream PrepMetadata(PdfDocument doc)
        {
            PdfMemoryStream ms = new PdfMemoryStream();

            // Fragment conformance lets the output begin with the xpacket processing instruction
            // instead of an XML declaration. Indent only affects layout.
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Encoding = Encoding.UTF8,
                ConformanceLevel = ConformanceLevel.Fragment,
                Indent = true,
                IndentChars = "  "
            };
            
            // CloseOutput keeps its default of false, so disposing the writer at the end of the
            // block leaves ms open for the caller.
            using (XmlWriter writer = XmlWriter.Create(ms, settings))
            {
                // xpacket
                // PDF/A-1 requires xpacket with 2 attributes: begin, id.
                writer.WriteProcessingInstruction(
                    "xpacket", 
                    string.Format("begin='{0}' id='{1}'", '\ufeff', "W5M0MpCehiHzreSzNTczkc9d"));

                // Metadata
                writer.WriteStartElement("x", "xmpmeta", c_nsMeta);
                // Producer also fills the x:xmptk toolkit attribute. Read picks it up from there
                // first, but then replaces it with pdf:Producer.
                writer.WriteAttributeString("xmptk", c_nsMeta, Producer);

                // rdf
                writer.WriteStartElement("rdf", "RDF", c_nsRdf);

                #region dc
                // rdf:Description
                writer.WriteStartElement("Description", c_nsRdf);
                // Declaring the dc prefix on this element makes the children written with c_nsDc
                // appear as dc:name. An empty rdf:about is repeated on every Description the
                // packet writes.
                writer.WriteAttributeString("xmlns", "dc", string.Empty, c_nsDc);
                writer.WriteAttributeString("about", c_nsRdf, string.Empty);

                // dc:format 
                // PDF 2.0:
                // [...][If not present, a 2.0 file shall be deemed to have been produced by an application conforming to PDF 2.0.]
                WriteValue(writer, "format", c_nsDc, "application/pdf");

                // WriteValue skips null and empty strings, so an unset scalar property produces no
                // element.
                WriteValue(writer, "coverage", c_nsDc, Coverage);
                WriteValue(writer, "identifier", c_nsDc, Identifier);
                WriteValue(writer, "source", c_nsDc, Source);

                WriteAltValue(writer, "title", c_nsDc, Title);

                // Creators and Dates use an ordered rdf:Seq; the other lists use rdf:Bag. An empty
                // list writes no element at all.
                WriteValues(writer, "creator", c_nsDc, "Seq", Creators);
                WriteAltValue(writer, "description", c_nsDc, Description);

                WriteValues(writer, "contributor", c_nsDc, "Bag", Contributors);
                WriteValues(writer, "language", c_nsDc, "Bag", Languages);
                WriteValues(writer, "publisher", c_nsDc, "Bag", Publishers);
                WriteValues(writer, "relation", c_nsDc, "Bag", Relations);
                WriteAltValue(writer, "rights", c_nsDc, Copyright);
                WriteValues(writer, "type", c_nsDc, "Bag", Types);
                WriteValues(writer, "date", c_nsDc, "Seq", Dates);
                WriteValues(writer, "subject", c_nsDc, "Bag", Keywords);

                // dc user properties are appended after the typed ones. The namespace must equal
                // c_nsDc exactly under ordinal string comparison, and entries with empty text are
                // skipped.
                _userProps.Where(t_ => t_.Item1 == c_nsDc).ToList().ForEach(t__ => WriteValue(writer, t__.Item2, c_nsDc, t__.Item3));

                writer.WriteEndElement();
                #endregion

                #region xmp
                // rdf:Description
                writer.WriteStartElement("Description", c_nsRdf);
                writer.WriteAttributeString("xmlns", "xmp", string.Empty, c_nsXmp);
                writer.WriteAttributeString("about", c_nsRdf, string.Empty);

                // A single UtcNow value fills every unset date, so all fallback timestamps in one
                // packet are identical. They change on each rebuild.
                DateTime now = DateTime.UtcNow;
                // FormatUTC converts to UTC with whole seconds. For example, 16:04:00.5 local time
                // at +03:00 on 2012-12-11 is written as 2012-12-11T13:04:00+00:00.
                WriteValue(writer, "CreateDate", c_nsXmp, FormatUTC(CreateDate ?? now));
                WriteValue(writer, "ModifyDate", c_nsXmp, FormatUTC(ModifyDate ?? now));
                WriteValue(writer, "MetadataDate", c_nsXmp, FormatUTC(MetadataDate ?? now));

                WriteValue(writer, "CreatorTool", c_nsXmp, _creatorTool);

                _userProps.Where(t_ => t_.Item1 == c_nsXmp).ToList().ForEach(t__ => WriteValue(writer, t__.Item2, c_nsXmp, t__.Item3));

                writer.WriteEndElement();
                #endregion

                #region pdf
                // rdf:Description
                writer.WriteStartElement("Description", c_nsRdf);
                writer.WriteAttributeString("xmlns", "pdf", string.Empty, c_nsPdf);
                writer.WriteAttributeString("about", c_nsRdf, string.Empty);

                WriteValue(writer, "Producer", c_nsPdf, Producer);
                // PDFVersion comes from the document, not from a stored property. Read does not
                // keep it, and because it is listed in s_KnownProps it does not become a user
                // property either.
                WriteValue(writer, "PDFVersion", c_nsPdf, doc.PdfVersion);

                _userProps.Where(t_ => t_.Item1 == c_nsPdf).ToList().ForEach(t__ => WriteValue(writer, t__.Item2, c_nsPdf, t__.Item3));

                writer.WriteEndElement();
                #endregion

                // The pdfaid block follows doc.ConformanceLevel. The dictionary indexer throws
                // KeyNotFoundException for a level that has no entry in s_confParts. For example,
                // PdfA3u writes part 3 and conformance U.
                if (doc.ConformanceLevel != PdfAConformanceLevel.None)
                {
                    #region pdfaid
                    var t = s_confParts[doc.ConformanceLevel];
                    string conf = t.Item1;
                    int part = t.Item2;

                    writer.WriteStartElement("Description", c_nsRdf);
                    writer.WriteAttributeString("xmlns", "pdfaid", string.Empty, c_nsPdfAId);
                    writer.WriteAttributeString("about", c_nsRdf, string.Empty);

                    WriteValue(writer, "part", c_nsPdfAId, part.ToString());
                    WriteValue(writer, "conformance", c_nsPdfAId, conf);

                    writer.WriteEndElement();
                    #endregion
                }

                // Written only when PdfUa has a value; the integer is written as text, for example
                // 1 becomes pdfuaid:part 1.
                if (_pdfUa != null)
                {
                    writer.WriteStartElement("Description", c_nsRdf);
                    writer.WriteAttributeString("xmlns", "pdfuaid", string.Empty, c_nsPdfUAId);
                    writer.WriteAttributeString("about", c_nsRdf, string.Empty);

                    WriteValue(writer, "part", c_nsPdfUAId, _pdfUa.Value.ToString());

                    writer.WriteEndElement();
                }

                // Closes rdf:RDF, and the next call closes x:xmpmeta. Both must be closed before
                // the end xpacket instruction so that the instruction sits outside the metadata
                // element.
                writer.WriteEndElement();

                writer.WriteEndElement();

                // xpacket
                writer.WriteProcessingInstruction("xpacket", string.Format("end='{0}'", (ReadOnly ? 'r' : 'w')));

                // Pushes the writer's buffered output into ms before the using block ends, so the
                // returned stream holds the whole packet.
                writer.Flush();
            }

            return ms;
        }

#region Property setters
        //JS/XMP: coverage.	Extent of the resource content. 
        public string Coverage { get { return _coverage; } set { if (_coverage == value) return; _coverage = value; OnChanged(); } }

        //JS/XMP: identifier.	Unique identifier of the resource content. 
        public string Identifier { get { return _identifier; } set { if (_identifier == value) return; _identifier = value; OnChanged(); } }

        //JS/XMP: source.	Source document. 
        public string Source    { get { return _source; } set { if (_source == value) return; _source = value; OnChanged(); } }

        // title
        public string Title { get { return _title; } set { if (_title == value) return; _title = value; OnChanged(); } }

        // JS/XMP: creator: Document author. 
        public ObservableCollection<string> Creators { get { return _creators; } }

        // JS/XMP: description
        public string Description { get { return _description; } set { if (_description == value) return; _description = value; OnChanged(); } }

        // JS/XMP: subject: comma-separated document keywords
        public ObservableCollection<string> Keywords { get { return _keywords; } }

        // JS/XMP: contributor: Person other than the author who contributed to creating.
        public ObservableCollection<string> Contributors { get { return _contributors; } }

        // JS/XMP: language
        public ObservableCollection<string> Languages { get { return _languages; } }

        //JS/XMP: publisher.	A publisher of the resource. 
        public ObservableCollection<string> Publishers { get { return _publishers; } }

        // JS/XMP: relation
        public ObservableCollection<string> Relations { get { return _relations; } }
        // JS: copyright;XMP: rights
        public string Copyright { get { return _copyright; } set { if (_copyright == value) return; _copyright = value; OnChanged(); } }
        
        //JS/XMP: type.	Type of the resource. 
        public ObservableCollection<string> Types { get { return _types; } }
        
        //JS/XMP: date
        public ObservableCollection<string> Dates { get { return _dates; } }

        // XMP: CreateDate
        public DateTime? CreateDate { get { return _createDate; } set { if (_createDate == value) return; _createDate = value; OnChanged(); } }

        // XMP: ModifyDate
        // PDF/A: "Metadata values SHOULD be kept synchronized with one another" 
        public DateTime? ModifyDate { get { return _modifyDate; } set { if (_modifyDate == value) return; _modifyDate = value; OnChanged(); } }

        // XMP: MetadataDate: The date and time that any metadata for this resource was last changed
        public DateTime? MetadataDate { get { return _metadataDate; } set { if (_metadataDate == value) return; _metadataDate = value; OnChanged(); } }

        // JS/XMP: creatorTool	This is the name of the first known tool used to create the resource. If history is present in the metadata, this value SHOULD be the first entry in the history that represents a tool. Default size 256 
        public string CreatorTool { get { return _creatorTool; } set { if (_creatorTool == value) return; _creatorTool = value; OnChanged(); } }

        // XMP: Producer
        public string Producer { get { return _producer; } set { if (_producer == value) return; _producer = value; OnChanged(); } }
#endregion Property setters

        /// <summary>
        /// Changing this only changes the xpacket end marker, but it still drops the kept parsed
        /// stream.
        /// </summary>
        public bool ReadOnly { get { return _readOnly; } set { if (_readOnly == value) return; _readOnly = value; OnChanged(); } }

//        PDF/UA: On document catalog: XMP metadata stream dictionary entry with schema - pdfuaid:part="[digit]" where [digit] is present in spec.
        public int? PdfUa { get { return _pdfUa; } set { if (_pdfUa == value) return; _pdfUa = value; OnChanged(); } }

        /// <summary>
        /// Setting this drops the kept parsed stream. The pdfaid values written come from the
        /// document's ConformanceLevel.
        /// </summary>
        public PdfAConformanceLevel PdfA { get { return _pdfA; } set { if (_pdfA == value) return; _pdfA = value; OnChanged(); } }
#region reading
        /// <summary>
        /// Parser for metadata stream objects. It always reports success, because Read catches its
        /// own exceptions and leaves unread fields at their defaults.
        /// </summary>
        internal class Parser : PdfObjParser<Metadata, PdfStreamObject>
        {
            public static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, PdfStreamObject value, out Metadata obj)
            {
                obj = new Metadata();
                obj.Read(value);
                return true;
            }
        }

        /// <summary>
        /// This is the only effect: the next GetStream call regenerates the packet from the
        /// properties instead of returning the original bytes.
        /// </summary>
        private void OnChanged()
        {
            _parsedData = null;
        }

        /// <summary>
        /// Any add, remove, replace or clear on a subscribed collection is treated as a change.
        /// </summary>
        void OnNestedCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnChanged();
        }

        /// <summary>
        /// Writes a text element such as &lt;dc:source&gt;value&lt;/dc:source&gt;. A null or empty
        /// value writes nothing, so an optional field is left out rather than written empty.
        /// </summary>
        void WriteValue(XmlWriter w, string localName, string ns, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                w.WriteStartElement(localName, ns);
                w.WriteValue(value);
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// Wraps each entry in rdf:li inside the named RDF container. For example, Keywords {"a",
        /// "b"} gives dc:subject containing rdf:Bag with two rdf:li. An empty list writes nothing.
        /// </summary>
        void WriteValues(XmlWriter writer, string localName, string ns, string container, IList<string> values)
        {
            if (values.Count > 0)
            {
                writer.WriteStartElement(localName, ns);
                writer.WriteStartElement(container, c_nsRdf);
                foreach (var value in values)
                {
                    writer.WriteStartElement("li", c_nsRdf);
                    writer.WriteValue(value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a language alternative with the single entry x-default. For example, the title
        /// "Report" becomes dc:title/rdf:Alt/rdf:li xml:lang="x-default" containing Report.
        /// </summary>
        void WriteAltValue(XmlWriter writer, string localName, string ns, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                writer.WriteStartElement(localName, ns);
                writer.WriteStartElement("Alt", c_nsRdf);
                writer.WriteStartElement("li", c_nsRdf);
                writer.WriteAttributeString("xml", "lang", String.Empty, "x-default");
                writer.WriteValue(value);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Accepts only the three namespaces into which PrepMetadata writes user properties. Any
        /// other namespace throws here, because PrepMetadata would never write that property.
        /// </summary>
        void CheckUserPropNS(string ns)
        {
            if (ns != c_nsDc && ns != c_nsXmp && ns != c_nsPdf)
                throw new Exception("User property in unsupported namespace: " + ns);
        }

        /// <summary>
        /// This path is relative to the XmlDocument, so it matches only when x:xmpmeta is the
        /// document element. It covers every rdf:Description, so a property is found whichever
        /// description holds it.
        /// </summary>
        const string c_XPathPrefix = @"x:xmpmeta/rdf:RDF/rdf:Description/";

        /// <summary>
        /// Returns the InnerText of the first match in document order, or null when there is none.
        /// For an Alt with several languages, only the first rdf:li is read.
        /// </summary>
        string ReadString(XmlNode n, string xpath, XmlNamespaceManager xnm)
        {
            XmlNode node = n.SelectSingleNode(c_XPathPrefix + xpath, xnm);
            return node?.InnerText;
        }

        /// <summary>
        /// Returns null for a missing or unparsable value. DateTime.TryParse uses the current
        /// culture, and a value with an offset such as +00:00 is converted to local time.
        /// </summary>
        DateTime? ReadDate(XmlNode n, string xpath, XmlNamespaceManager xnm)
        {
            string str = ReadString(n, xpath, xnm);
            if (string.IsNullOrEmpty(str))
                return null;
            DateTime dt;
            return DateTime.TryParse(str, out dt) ? (DateTime?)dt : null;
        }

        /// <summary>
        /// Returns null for a missing value or one that int.TryParse rejects, such as "1a".
        /// </summary>
        int? ReadInt(XmlNode n, string xpath, XmlNamespaceManager xnm)
        {
            string str = ReadString(n, xpath, xnm);
            if (string.IsNullOrEmpty(str))
                return null;
            int val;
            return int.TryParse(str, out val) ? (int?)val : null;
        }

        /// <summary>
        /// Appends the text of every matched node to the list; the list is not cleared first. The
        /// handler is detached during the loop so that filling the list from the parsed stream does
        /// not clear _parsedData.
        /// </summary>
        void ReadStrings(XmlNode n, string xpath, XmlNamespaceManager xnm, ObservableCollection<string> strings)
        {
            XmlNodeList nodes = n.SelectNodes(c_XPathPrefix + xpath, xnm);
            if (nodes != null)
            {
                strings.CollectionChanged -= OnNestedCollectionChanged;
                foreach (XmlNode node in nodes)
                    strings.Add(node.InnerText);
                strings.CollectionChanged += OnNestedCollectionChanged;
            }
        }

        /// <summary>
        /// _parsedData is set before any XML is read, because GetXmlDocument reads through
        /// GetStream, which returns _parsedData when it is set. Read assigns fields directly, not
        /// through the properties, so the kept stream is not discarded.
        /// </summary>
        void Read(PdfStreamObject pso)
        {
            // Tags the stream with the metadata stream type used by the security layer.
            pso.EncryptionStreamType = Security.EncryptionStreamType.Metadata;

            // we have to inflate the metadata stream to parse it 
            _parsedData = pso;

            // Any failure while loading or querying the XML is swallowed. Fields assigned before
            // the failure keep their values, and _parsedData still holds the original stream.
            try
            {
                XmlDocument doc = GetXmlDocument(pso.Doc);

                XmlNamespaceManager xnm = new XmlNamespaceManager(doc.NameTable);
                xnm.AddNamespace("dc", c_nsDc);
                xnm.AddNamespace("rdf", c_nsRdf);
                xnm.AddNamespace("xmp", c_nsXmp);
                xnm.AddNamespace("x", c_nsMeta);
                xnm.AddNamespace("pdf", c_nsPdf);
                xnm.AddNamespace("pdfuaid", c_nsPdfUAId);
                xnm.AddNamespace("pdfaid", c_nsPdfAId);

                // The later pdf:Producer read assigns _producer again, and assigns null when that
                // element is absent.
                _producer = doc.SelectSingleNode("x:xmpmeta/@x:xmptk", xnm)?.Value;

                _coverage = ReadString(doc, "dc:coverage", xnm);
                _identifier = ReadString(doc, "dc:identifier", xnm);
                _source = ReadString(doc, "dc:source", xnm);

                // Reads only the first rdf:li of the Alt; the xml:lang attribute is not checked.
                _title = ReadString(doc, "dc:title/rdf:Alt/rdf:li", xnm);
                ReadStrings(doc, "dc:creator/rdf:Seq/rdf:li", xnm, _creators);
                _description = ReadString(doc, "dc:description/rdf:Alt/rdf:li", xnm);
                ReadStrings(doc, "dc:contributor/rdf:Bag/rdf:li", xnm, _contributors);
                ReadStrings(doc, "dc:language/rdf:Bag/rdf:li", xnm, _languages);
                ReadStrings(doc, "dc:publisher/rdf:Bag/rdf:li", xnm, _publishers);
                ReadStrings(doc, "dc:relation/rdf:Bag/rdf:li", xnm, _relations);
                _copyright = ReadString(doc, "dc:rights/rdf:Alt/rdf:li", xnm);
                ReadStrings(doc, "dc:type/rdf:Bag/rdf:li", xnm, _types);
                ReadStrings(doc, "dc:date/rdf:Seq/rdf:li", xnm, _dates);
                ReadStrings(doc, "dc:subject/rdf:Bag/rdf:li", xnm, _keywords);

                _createDate = ReadDate(doc, "xmp:CreateDate", xnm);
                _modifyDate = ReadDate(doc, "xmp:ModifyDate", xnm);
                _metadataDate = ReadDate(doc, "xmp:MetadataDate", xnm);
                _creatorTool = ReadString(doc, "xmp:CreatorTool", xnm);

                _producer = ReadString(doc, "pdf:Producer", xnm);

                _pdfUa = ReadInt(doc, "pdfuaid:part", xnm);

                // The conformance letter and the part are both needed. The pair is matched against
                // s_confParts with case-sensitive comparison: "A" with 1 gives PdfA1a, while "a"
                // with 1, or an unlisted pair such as "U" with 1, leaves None.
                _pdfA = PdfAConformanceLevel.None;
                var conf = ReadString(doc, "pdfaid:conformance", xnm);
                if (!string.IsNullOrEmpty(conf))
                {
                    var part = ReadInt(doc, "pdfaid:part", xnm);
                    if (part != null)
                    {
                        foreach (var kvp in s_confParts)
                        {
                            if (kvp.Value.Item1 == conf && kvp.Value.Item2 == part.Value)
                            {
                                _pdfA = kvp.Key;
                                break;
                            }
                        }
                    }
                }

                // Examines every child element of every rdf:Description. Only elements in the dc,
                // xmp or pdf namespace whose local name is not in s_KnownProps are kept, and only
                // their text. For example, dc:foo is kept, while dc:title and any pdfaid element
                // are not.
                var userProps = doc.SelectNodes("x:xmpmeta/rdf:RDF/rdf:Description/*", xnm);
                if (userProps != null)
                {
                    // Detached while filling, for the same reason as in ReadStrings: loading user
                    // properties must not discard _parsedData.
                    _userProps.CollectionChanged -= OnNestedCollectionChanged;

                    foreach (XmlNode n in userProps)
                    {
                        HashSet<string> knownTags;
                        if (s_KnownProps.TryGetValue(n.NamespaceURI, out knownTags) && !knownTags.Contains(n.LocalName))
                            _userProps.Add(new Tuple<string, string, string>(n.NamespaceURI, n.LocalName, n.InnerText));
                    }

                    _userProps.CollectionChanged += OnNestedCollectionChanged;
                }
            }
            catch
            {
            }
        }
#endregion

        /// <summary>
        /// Returns the original parsed stream as long as nothing has changed, and otherwise a newly
        /// built packet. In both cases the stream is rewound to position 0, so the caller reads
        /// from the start.
        /// </summary>
        public Stream GetStream(PdfDocument doc)
        {
            Stream res;
            if (_parsedData == null)
            {
                res = PrepMetadata(doc);
            }
            else
            {
                res = _parsedData.GetStream();    
            }

            res.Seek(0, SeekOrigin.Begin);
            return res;
        }

        public XmlDocument GetXmlDocument(PdfDocument doc)
        {
            using (var stm = GetStream(doc))
            {
                XmlDocument res = new XmlDocument();
                // With a null XmlResolver, Load does not fetch any external DTD or entity named in
                // the packet.
                res.XmlResolver = null;
                res.Load(stm);
                return res;
            }
        }

        /// <summary>
        /// Clears the descriptive fields, the lists, the dates, the user properties, ReadOnly and
        /// PdfUa by writing the fields directly. _producer and _pdfA are left unchanged. Clearing
        /// _userProps raises CollectionChanged, which runs OnChanged and drops _parsedData.
        /// </summary>
        public void Reset()
        {
            _userProps.Clear();

            _title = null;
            _creators.Clear();
            _description = null;
            _keywords.Clear();
            _contributors.Clear();
            _coverage = null;
            _identifier = null;
            _languages.Clear();
            _publishers.Clear();
            _relations.Clear();
            _copyright = null;
            _source = null;
            _types.Clear();
            _dates.Clear();
            _createDate = null;
            _modifyDate = null;
            _metadataDate = null;
            _creatorTool = null;

            _readOnly = false;
            _pdfUa = null;
        }

        /// <summary>
        /// The namespace is checked before the triple is added. Adding it raises CollectionChanged,
        /// which drops the kept stream so that the property appears in the next rebuilt packet.
        /// </summary>
        public void AddProperty(string ns, string name, string value)
        {
            CheckUserPropNS(ns);
            _userProps.Add(Tuple.Create(ns, name, value));
        }

        /// <summary>
        /// The "s" format gives yyyy-MM-ddTHH:mm:ss with no fraction, and +00:00 marks the value as
        /// UTC. A DateTime of Unspecified kind is treated as local time by ToUniversalTime.
        /// </summary>
        public static string FormatUTC(DateTime dateTime)
        {
            return dateTime.ToUniversalTime().ToString("s") + "+00:00";
        }
    }
}

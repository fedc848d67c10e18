/*
 * Reads the layout of a PDF file so objects can later be loaded on demand. ReadStructure finds the
 * startxref offset, follows the chain of cross-reference tables and streams into the XrefTable,
 * and gathers the trailer keys through TrailerInfo. It then sets up decryption from Encrypt, and
 * only after that registers entries kept in compressed object streams, because reading those
 * streams may need decryption. If the catalog or page tree still can't be reached, it clears the
 * table and falls back to DeepParse, which scans the whole file for trailers and object headers.
 * Each XrefEntry also tracks the object built from it and any callbacks waiting for that object.
 */
#region Using directives

using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Filters;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Common;

#endregion

namespace GrapeCity.Documents.Pdf.Parser
{
    /// <summary>
    /// All methods here share the base reader's single stream position and lookahead character, so
    /// each structure read begins with its own Seek instead of relying on where an earlier read
    /// stopped.
    /// </summary>
    internal class PdfParser : PdfDocStreamReaderBase
    {

        /// <summary>
        /// Records whether the startxref offset led to a classic "xref" keyword table or to a
        /// cross-reference stream object; ReadStructure stores it in MainXRefType.
        /// </summary>
        public enum XRefType
        {
            Table,
            Stream,
        }

        /// <summary>
        /// Collects trailer values across the whole xref chain. The section at startxref is read
        /// first and older sections are reached later through Prev, and Fill keeps the first value
        /// seen, so the newest trailer wins for each key. CompressedEntries holds type-2 stream
        /// entries until UpdateRootAndPages.
        /// </summary>
        private class TrailerInfo
        {
            public object Root;
            public object Encrypt;
            public object Info;
            public object ID;
            public readonly List<CompressedEntryInfo> CompressedEntries = new List<CompressedEntryInfo>();

            /// <summary>
            /// Root is taken even when it is PdfNull, while Encrypt, Info and ID skip an explicit
            /// null so an older trailer can still supply them. Example: the newest trailer has
            /// /Info null and the previous one has /Info 5 0 R, so Info ends up as 5 0 R.
            /// </summary>
            public void Fill(PdfDict trailer)
            {
                object obj;
                if (Root == null && trailer.TryGetValue("Root", out obj))
                {
                    Root = obj;
                }
                if (Encrypt == null && trailer.TryGetValue("Encrypt", out obj) && obj != PdfNull.Instance)
                {
                    Encrypt = obj;
                }
                if (Info == null && trailer.TryGetValue("Info", out obj) && obj != PdfNull.Instance)
                {
                    Info = obj;
                }
                if (ID == null && trailer.TryGetValue("ID", out obj) && obj != PdfNull.Instance)
                {
                    ID = obj;
                }
            }
        }

        /// <summary>
        /// A deferred type-2 xref stream entry: ObjectStreamID names the object stream to open
        /// through GetObjectStream, ObjectIndex selects a position in its header, and
        /// IgnoreFreeItem carries the hybrid-file flag into AddCompressedEntry.
        /// </summary>
        private struct CompressedEntryInfo
        {
            public int ObjectStreamID;
            public int ObjectIndex;
            public bool IgnoreFreeItem;
        }

        /// <summary>
        /// One pair from an xref stream's Index array, covering ObjectCount consecutive object
        /// numbers that start at FirstObjectID.
        /// </summary>
        private struct IndexEntry
        {
            public int FirstObjectID;
            public int ObjectCount;
        }

        /// <summary>
        /// A decoded object stream kept open for random access. Entries maps each header position
        /// to an object number and an offset inside the decoded data, and Reader reads from that
        /// data. Dispose(true) disposes the reader's stream, while the finalizer passes false and
        /// releases nothing.
        /// </summary>
        public class ObjectStream : IDisposable
        {
            public PdfStreamObject PdfObject;
            public readonly List<Entry> Entries;
            public readonly PdfDocStreamReader Reader;

            public ObjectStream(PdfStreamObject pso, List<Entry> entries, PdfDocStreamReader reader)
            {
                PdfObject = pso;
                Entries = entries;
                Reader = reader;
            }

            ~ObjectStream()
            {
                Dispose(false);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (disposing && Reader != null)
                {
                    Reader.Stream.Dispose();
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }


            /// <summary>
            /// Offset is measured from the start of the decoded data, with the stream's First value
            /// already added in GetObjectStream.
            /// </summary>
            public class Entry
            {
                public int ObjID;
                public long Offset;
            }

            /// <summary>
            /// Wraps the value stored at the given header position in the matching indirect object
            /// type, using generation 0, the implicit generation of objects held in object streams.
            /// A plain string is a PDF name, while PdfString is a string literal. Any value no
            /// earlier case matches is cast to PdfDict, and a null read returns null. objectIndex
            /// is not range-checked here.
            /// </summary>
            public PdfObject ReadPdfObject(int objectIndex)
            {
                var entry = Entries[objectIndex];
                Reader.Seek(entry.Offset);
                var obj = Reader.Read();
                if (obj == null)
                {
                    return null;
                }
                var objID = new PdfObjID(entry.ObjID, 0);
                if (obj is int)
                {
                    return new PdfIntObject(objID, (int)obj);
                }
                if (obj is float)
                {
                    return new PdfFloatObject(objID, (float)obj);
                }
                if (obj is bool)
                {
                    return new PdfBoolObject(objID, (bool)obj);
                }
                if (obj is PdfNull)
                {
                    return new PdfNullObject(objID);
                }
                if (obj is PdfString)
                {
                    return new PdfStringObject(objID, (PdfString)obj);
                }
                if (obj is string)
                {
                    return new PdfNameObject(objID, (string)obj);
                }
                if (obj is PdfRef)
                {
                    return new PdfRefObject(objID, (PdfRef)obj);
                }
                if (obj is PdfArray)
                {
                    return new PdfArrayObject(objID, (PdfArray)obj);
                }
                return new PdfDictObject(objID, (PdfDict)obj);
            }
        }

        /// <summary>
        /// Keyed by the object number of the object stream itself, so GetObjectStream decodes each
        /// stream once and reuses it afterwards.
        /// </summary>
        public class ObjectStreamList : System.Collections.ObjectModel.KeyedCollection<int, ObjectStream>
        {
            protected override int GetKeyForItem(ObjectStream item)
            {
                return item.PdfObject.ObjID.ObjID;
            }

            /// <summary>
            /// The protected Dictionary is null until the first item is added, and in that case the
            /// lookup simply reports a miss.
            /// </summary>
            public bool TryGetItem(int objID, out ObjectStream item)
            {
                item = null;
                if (Dictionary == null || !Dictionary.TryGetValue(objID, out item))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Per-object state: subclasses know where the object lives; WasRead, ParsedObject,
        /// References and Parsing track loading. ReadPdfObject marks the entry as read, while
        /// ReadPdfObjectSilent reads it without marking.
        /// </summary>
        public abstract class XrefEntry
        {
            public PdfObjID ObjID;
            public bool WasRead;
            public IPdfIndirectSerializableObject ParsedObject;
            public List<SetReferenceDelegate> References;
            public bool Parsing;

            public XrefEntry(PdfObjID objID)
            {
                ObjID = objID;
            }

            public PdfObject ReadPdfObject(PdfParser parser)
            {
                WasRead = true;
                return ReadPdfObjectSilent(parser);
            }

            public abstract PdfObject ReadPdfObjectSilent(PdfParser parser);
        }

        public class XrefNormalEntry : XrefEntry
        {
            public readonly long Offset;

            public XrefNormalEntry(PdfObjID objID, long offset)
                : base(objID)
            {
                Offset = offset;
            }

            /// <summary>
            /// Seeks the parser's main stream to the offset from the xref and reads the object
            /// there, which moves the shared position.
            /// </summary>
            public override PdfObject ReadPdfObjectSilent(PdfParser parser)
            {
                parser.Seek(Offset);
                return parser.ReadPdfObject();
            }
        }

        public class XrefCompressedEntry : XrefEntry
        {
            public readonly ObjectStream ObjectStream;
            public readonly int ObjectIndex; //index of this PDF object in pdf_object_stream

            /// <summary>
            /// The base ObjID is the object number from the stream header together with generation
            /// 0.
            /// </summary>
            public XrefCompressedEntry(ObjectStream objectStream, int objectIndex)
                : base(new PdfObjID(objectStream.Entries[objectIndex].ObjID, 0))
            {
                ObjectStream = objectStream;
                ObjectIndex = objectIndex;
            }

            /// <summary>
            /// Reads through the object stream's own reader, not the main file stream, and converts
            /// the value with ValueToPdfObject. When that returns null, the value is treated as a
            /// dictionary.
            /// </summary>
            public override PdfObject ReadPdfObjectSilent(PdfParser parser)
            {
                ObjectStream.Reader.Seek(ObjectStream.Entries[ObjectIndex].Offset);
                var objID = new PdfObjID(ObjectStream.Entries[ObjectIndex].ObjID, 0);
                var obj = ObjectStream.Reader.Read();
                var pdfObj = parser.ValueToPdfObject(obj, objID);
                if(pdfObj != null)
                {
                    return pdfObj;
                }
                return new PdfDictObject(objID, (PdfDict)obj);
            }
        }

        /// <summary>
        /// A dense list indexed by object number and padded with nulls, so Get is a direct index
        /// and gaps come back as null. AddNormalEntry, AddNormalEntryIgnoreFreeItems and
        /// AddCompressedEntry keep whatever already fills a slot, which makes the first section
        /// read (the newest) win. AddNormalEntryDeepParse overwrites instead. Enumeration skips
        /// null slots.
        /// </summary>
        public class XrefTable : System.Collections.Generic.IEnumerable<XrefEntry>
        {
            // largest object number a PDF file may use (PDF specification, implementation limits)
            private const int MaxObjID = 8388607;

            private List<XrefEntry> _actualItems = new List<XrefEntry>();

            /// <summary>
            /// Rejecting numbers above MaxObjID also caps how far the padding loops in the Add
            /// methods can grow _actualItems.
            /// </summary>
            private static bool IsValidObjID(int objID)
            {
                return objID >= 0 && objID <= MaxObjID;
            }

            // we store it separately because we don't want to store Nulls
            // usually there are a few free entries
            private HashSet<int> _freeItems = new HashSet<int>();

            /// <summary>
            /// ReadStructure calls this before DeepParse, so entries from a failed xref read are
            /// not mixed with scanned ones.
            /// </summary>
            public void Clear()
            {
                _actualItems.Clear();
                _freeItems.Clear();
            }

            /// <summary>
            /// Drops the first delta slots and shifts every remaining entry and free number down by
            /// delta. Example: with a lone table starting "3 2", slots 0 to 2 are removed and
            /// objects 3 and 4 become 0 and 1. delta must not exceed the number of slots, or
            /// RemoveRange throws.
            /// </summary>
            public void Fix(int delta)
            {
                _actualItems.RemoveRange(0, delta);
                for (var i = 0; i < _actualItems.Count; i++)
                {
                    var item = _actualItems[i];
                    if (item != null)
                    {
                        item.ObjID.ObjID = item.ObjID.ObjID - delta;
                    }
                }
                var newFreeItems = new HashSet<int>();
                foreach(var i in _freeItems)
                {
                    newFreeItems.Add(i - delta);
                }
                _freeItems = newFreeItems;
            }

            /// <summary>
            /// The Add methods pad only up to a slot they then fill or find already filled, so the
            /// last slot holds an entry whenever the list is non-empty. On an empty table this
            /// throws.
            /// </summary>
            public PdfObjID GetLastObjID()
            {
                return _actualItems[_actualItems.Count - 1].ObjID;
            }

            /// <summary>
            /// Only the object number is used; the generation is not compared. Out-of-range numbers
            /// and gaps give null.
            /// </summary>
            public XrefEntry Get(PdfObjID objID)
            {
                if (objID.ObjID < 0 || objID.ObjID >= _actualItems.Count)
                {
                    return null;
                }
                return _actualItems[objID.ObjID];
            }

            public XrefEntry Get(int objID)
            {
                if (objID < 0 || objID >= _actualItems.Count)
                {
                    return null;
                }
                return _actualItems[objID];
            }

            /// <summary>
            /// Used by DeepParse. It ignores the free set and overwrites the slot, so the last
            /// "obj" header for a number in file order wins.
            /// </summary>
            public void AddNormalEntryDeepParse(int objID, int gen, long offset)
            {
                if (!IsValidObjID(objID))
                {
                    return;
                }
                while (_actualItems.Count <= objID)
                {
                    _actualItems.Add(null);
                }
                var entry = new XrefNormalEntry(new PdfObjID(objID, gen), offset);
                _actualItems[objID] = entry;
            }

            /// <summary>
            /// Used for type-1 xref stream entries. Like AddNormalEntry, it keeps any entry already
            /// in the slot.
            /// </summary>
            public void AddNormalEntryIgnoreFreeItems(int objID, int gen, long offset)
            {
                //skip dependance on Free Items of Xref Table pointed by hybridReferenceFile (here Prev OR refers to XRefStm)
                // Per PDF 1.7 Specification, if xref conflict exists, then entries in xref stream take priority and override corresponding Xref table.
                // But if Free items are conflicted, indirect objs written in Xref Table dominate, because Xref Stream is hidden for legacy PDF readers

                if (!IsValidObjID(objID))
                {
                    return;
                }
                while (_actualItems.Count <= objID)
                {
                    _actualItems.Add(null);
                }
                if (_actualItems[objID] != null)
                {
                    return;
                }
                var entry = new XrefNormalEntry(new PdfObjID(objID, gen), offset);
                _actualItems[objID] = entry;
            }

            /// <summary>
            /// Used for "n" lines of classic tables. It skips a number that a newer section marked
            /// free or already filled. Example: a newer table marks 7 as "f" and an older one lists
            /// 7 as "n", so 7 stays absent.
            /// </summary>
            public void AddNormalEntry(int objID, int gen, long offset)
            {
                if (!IsValidObjID(objID) || _freeItems.Contains(objID))
                {
                    return;
                }

                while (_actualItems.Count <= objID)
                {
                    _actualItems.Add(null);
                }
                if (_actualItems[objID] != null)
                {
                    return;
                }

                var entry = new XrefNormalEntry(new PdfObjID(objID, gen), offset);
                _actualItems[objID] = entry;
            }

            /// <summary>
            /// Called only from UpdateRootAndPages, after every xref section is read, so these
            /// entries fill only slots no table or stream line claimed. An index outside the
            /// stream's header is dropped silently. ignoreFreeItem is true for hybrid files.
            /// </summary>
            public void AddCompressedEntry(ObjectStream objectStream, int objectIndex, bool ignoreFreeItem)
            {
                if (objectIndex < 0 || objectIndex >= objectStream.Entries.Count)
                {
                    return;
                }
                var objID = objectStream.Entries[objectIndex].ObjID;
                if (!IsValidObjID(objID) || (!ignoreFreeItem && _freeItems.Contains(objID)))
                {
                    return;
                }

                while (_actualItems.Count <= objID)
                {
                    _actualItems.Add(null);
                }
                if (_actualItems[objID] != null)
                {
                    return;
                }

                var entry = new XrefCompressedEntry(objectStream, objectIndex);
                _actualItems[objID] = entry;
            }

            /// <summary>
            /// Marks the number free so AddNormalEntry, and AddCompressedEntry unless it is told to
            /// ignore free items, skip it later. An entry already in that slot is left in place.
            /// </summary>
            public void AddFreeEntry(int objID, int nextGen)
            {
                _freeItems.Add(objID);
            }

            System.Collections.Generic.IEnumerator<XrefEntry> IEnumerable<XrefEntry>.GetEnumerator()
            {
                return new Enumerator(this);
            }
            
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new Enumerator(this);
            }

            /// <summary>
            /// Walks the live list without taking a copy and yields only non-null slots. Current is
            /// valid only after MoveNext has returned true.
            /// </summary>
            private class Enumerator : System.Collections.Generic.IEnumerator<XrefEntry>
            {
                private int _index;
                private XrefTable _table;

                public Enumerator(XrefTable table)
                {
                    _table = table;
                    _index = -1;
                }

                public XrefEntry Current
                {
                    get
                    {
                        return _table._actualItems[_index];
                    }
                }

                object System.Collections.IEnumerator.Current
                {
                    get
                    {
                        return _table._actualItems[_index];
                    }
                }

                public void Dispose()
                {

                }

                /// <summary>
                /// Advances past null slots. Once the index reaches Count it stays there, so
                /// further calls keep returning false until Reset.
                /// </summary>
                public bool MoveNext()
                {
                    if (_index >= _table._actualItems.Count)
                    {
                        return false;
                    }

                    while(++_index < _table._actualItems.Count)
                    {
                        if(_table._actualItems[_index] != null)
                        {
                            break;
                        }
                    }
                    return _index < _table._actualItems.Count;
                }

                public void Reset()
                {
                    _index = -1;
                }
            }
        }

        private readonly PdfDocument _doc;
        /// <summary>
        /// When set, strings read under a dictionary's Contents key are returned without
        /// decryption.
        /// </summary>
        public bool ReadSignatureObject;

        public readonly XrefTable Objects = new XrefTable();

        /// <summary>
        /// The offset parsed from startxref by GetXrefPosition.
        /// </summary>
        public long MainXRefPos;
        public XRefType MainXRefType;

        public readonly ObjectStreamList ObjectStreams = new ObjectStreamList();
        /// <summary>
        /// Objects whose strings and stream data are read without decryption: each xref stream read
        /// and the referenced Encrypt dictionary.
        /// </summary>
        public readonly HashSet<PdfObjID> UnencryptedObjects = new HashSet<PdfObjID>();

        public List<Action<PdfParser>> ParsingFinishedCallbacks = new List<Action<PdfParser>>();

        public HashSet<PdfObjID> ResolvingReferences = new HashSet<PdfObjID>();

        /// <summary>
        /// Offsets already followed through Prev, so a cyclic Prev chain ends with an error instead
        /// of endless recursion. Streams and tables each have their own set.
        /// </summary>
        private readonly HashSet<long> _visitedXRefStreamOffsets = new HashSet<long>();

        private readonly HashSet<long> _visitedXRefTableOffsets = new HashSet<long>();

        /// <summary>
        /// Called with the built object once SetParsedObject stores it, or right away if it already
        /// exists.
        /// </summary>
        public delegate void SetReferenceDelegate(object obj);

        public PdfParser(PdfDocument doc, Stream stream)
            : base(stream)
        {
            _doc = doc;
        }

        private bool SkipObjectHeader()
        {
            PdfObjID id;
            return ReadObjectHeader(out id);
        }

        private long GetXrefPosition()
        {
            // Scans backward from the end of the file one byte at a time, seeking and reading
            // token-length bytes at each position. It returns the position of the last match, or
            // -1 when the loop runs past the start.
            long FindTokenPos(byte[] token)
            {
                var length = token.Length;
                var buf = new byte[length];
                var pos = Stream.Length - length;
                for (; pos >= 0; pos--)
                {
                    Stream.Seek(pos, SeekOrigin.Begin);
                    Stream.Read(buf, 0, length);
                    if (Common.Util.AreBytesEqual(buf, 0, token, 0, length))
                    {
                        break;
                    }
                }
                return pos;
            }

            // The EOF marker and a startxref token (or the cs_startref fallback) are both
            // required; their absence throws.
            var eofPos = FindTokenPos(PdfUtil.cs_EOF);
            if(eofPos < 0)
            {
                throw new PdfParserException(Strings.Parser_EofNotFound, Stream.Position);
            }

            int tokenLength;
            var statxrefPos = FindTokenPos(PdfUtil.cs_startxref);
            if(statxrefPos < 0)
            {
                statxrefPos = FindTokenPos(PdfUtil.cs_startref);
                if (statxrefPos < 0)
                {
                    throw new PdfParserException(Strings.Parser_startxrefNotFound, Stream.Position);
                }
                tokenLength = PdfUtil.cs_startref.Length;
            }
            else
            {
                tokenLength = PdfUtil.cs_startxref.Length;
            }

            // Reads from just past the token through the EOF marker and a few bytes beyond. Extra
            // bytes do no harm because parsing stops at the first non-digit after the number, and
            // any bytes a short Read leaves at zero are non-digits too.
            var length = (int)(eofPos - statxrefPos + tokenLength);
            if (length <= 0)
            {
                throw new PdfParserException(Strings.Parser_startxrefOffsetNotFound, Stream.Position);
            }
            var buffer = new byte[length];
            Stream.Seek(statxrefPos + tokenLength, SeekOrigin.Begin);
            Stream.Read(buffer, 0, length);
            int i = 0;
            // Example: if the bytes after the token are "\n1234\n", the newline is skipped and the
            // digits build 1, 12, 123, 1234.
            while (i < buffer.Length && (buffer[i] < '0' || buffer[i] > '9'))
            {
                i++;
            }
            if (i >= buffer.Length)
            {
                throw new PdfParserException(Strings.Parser_startxrefOffsetNotFound, Stream.Position);
            }

            long offset = 0;
            while (i < buffer.Length && (buffer[i] >= '0' && buffer[i] <= '9'))
            {
                offset = offset * 10 + buffer[i] - '0';
                i++;
            }

            // An offset at or past the startxref token is only logged and still returned; if
            // reading there fails, ReadStructure falls back to DeepParse.
            if (offset >= statxrefPos)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.Parser_InvalidStartxref, offset)));
            }
            return offset;
        }

        /// <summary>
        /// Expects the stream just past the "xref" keyword. It reads subsections of "first count"
        /// followed by count entries of "offset gen n|f" until the "trailer" keyword, then reads
        /// the trailer dictionary and follows XRefStm and Prev. On malformed input it logs and
        /// returns false, and entries already added stay in the table.
        /// </summary>
        private bool ReadCrossReferenceTable(TrailerInfo trailerInfo)
        {
            // Start of the first subsection of this table only; it is used below for Fix.
            var firstObjID = -1;
            while (true)
            {
                var firstObjIDStr = ReadIdentEx();
                if(firstObjIDStr == "trailer")
                {
                    break;
                }
                var objCountStr = ReadIdentEx();
                if(!TryParseInt(firstObjIDStr, out var first) || !TryParseInt(objCountStr, out var count))
                {
                    PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_InvalidCrossReferenceTable, Stream.Position)));
                    return false;
                }

                if(firstObjID < 0)
                {
                    firstObjID = first;
                }

                for(int i = 0; i < count; i ++)
                {
                    var offsetStr = ReadIdentEx();
                    var genStr = ReadIdentEx();
                    if(!TryParseLong(offsetStr, out var offset) || !TryParseInt(genStr, out var gen))
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_InvalidCrossReferenceTable, Stream.Position)));
                        return false;
                    }
                    var type = (char)SkipWhiteSpaceChars();
                    // Subsection entries are numbered consecutively: "0 3" assigns numbers 0, 1
                    // and 2 in order.
                    var objID = first + i;
                    if(type == 'n')
                    {
                        Objects.AddNormalEntry(objID, gen, offset);
                    }
                    else if(type == 'f')
                    {
                        Objects.AddFreeEntry(objID, gen);
                    }
                    else
                    {
                        PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_InvalidCrossReferenceTable, Stream.Position)));
                        return false;
                    }
                    // Loads the byte after the type letter as the lookahead, so the next
                    // ReadIdentEx does not start on 'n' or 'f'.
                    m_LastChar = Stream.ReadByte();
                }
            }

            var trailer = Read() as PdfDict;
            if(trailer == null)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_TrailerDictNotFound, Stream.Position)));
                return false;
            }

            trailerInfo.Fill(trailer);

            var xRefStm = trailer.GetInt("XRefStm", default(int?));
            var prev = trailer.GetInt("Prev", default(int?));

            // A table with no XRefStm and no Prev ends the chain. If its first subsection starts
            // above 0, Fix shifts all entries down by that amount; for example, a lone table
            // starting at 5 maps object 5 to 0.
            if (!xRefStm.HasValue && !prev.HasValue)
            {
                if (firstObjID > 0)
                {
                    Objects.Fix(firstObjID);
                }
                return true;
            }

            // In a hybrid file, the table's own lines were added just above, so they keep their
            // slots over type-1 lines in the XRefStm stream. The hybrid flag passed on is true
            // only when Prev is also present.
            if (xRefStm.HasValue)
            {
                Seek(xRefStm.Value);
                if (!ReadCrossReferenceStream(trailerInfo, xRefStm.HasValue && prev.HasValue))
                {
                    return false;
                }
            }

            // A Prev of 0 is ignored. A repeated offset stops the chain, and the target must begin
            // with the "xref" keyword.
            if (prev.HasValue && prev.Value > 0)
            {
                if (!_visitedXRefTableOffsets.Add(prev.Value))
                {
                    PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_InvalidCrossReferenceTable, Stream.Position)));
                    return false;
                }
                Seek(prev.Value);
                var objIDStr = ReadIdentEx();
                if(objIDStr != "xref")
                {
                    PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_PreviousCrossReferenceTableNotFound, Stream.Position)));
                    return false;
                }
                if (!ReadCrossReferenceTable(trailerInfo))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the cached object stream or builds it. The stream object itself must already be
        /// in the table, which holds because compressed entries are registered only after every
        /// section is read. Its header has N pairs of "objnum offset", each shifted by First.
        /// Example: N=2, First=10 and header "12 0 13 5" give entries (12,10) and (13,15). A
        /// malformed header disposes the decoded data and rethrows.
        /// </summary>
        private ObjectStream GetObjectStream(int objID)
        {
            if(ObjectStreams.TryGetItem(objID, out var result))
            {
                return result;
            }

            var ppsoid = new PdfObjID(objID, 0);
            PdfStreamObject pso;
            if (!(ReadPdfObject(ppsoid) is PdfStreamObject psoLocal))
            {
                PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, string.Format(Strings.Parser_ObjectStreamNotFound, ppsoid)));
                return null;
            }
            else
            {
                pso = psoLocal;
            }

            var n = pso.Value.GetInt("N");
            var first = pso.Value.GetInt("First");

            var stream = GetObjectStream(pso, EncryptionStreamType.Default);

            var reader = new PdfDocStreamReader(this, stream);

            var entries = new List<ObjectStream.Entry>();
            try
            {
                reader.Seek(0);
                for (int i = 0; i < n; i++)
                {
                    var strObjID = reader.ReadIdentEx();
                    if (!TryParseInt(strObjID, out var entryObjID))
                    {
                        throw new PdfException(string.Format(Strings.Parser_InvalidObjectStream, pso.ObjID));
                    }
                    strObjID = reader.ReadIdentEx();
                    if (!TryParseLong(strObjID, out var offset))
                    {
                        throw new PdfException(string.Format(Strings.Parser_InvalidObjectStream, pso.ObjID));
                    }
                    entries.Add(new ObjectStream.Entry { ObjID = entryObjID, Offset = offset + first});
                }
            }
            catch
            {
                stream.Dispose();
                throw;
            }

            result = new ObjectStream(pso, entries, reader);
            ObjectStreams.Add(result);
            return result;
        }

        /// <summary>
        /// Reads field 2 as the offset using W[1] big-endian bytes and field 3 as the generation
        /// using W[2] bytes; W[2]=0 means generation 0. Example: with W=[1,2,1], the bytes 01 00 F0
        /// 00 give type 1, offset 240 and generation 0.
        /// </summary>
        private void ReadNormalEntry(int objID, Stream stream, int[] W)
        {
            long offset;
            int gen;
            offset = (long)PdfUtil.ReadBE(stream, W[1]);
            gen = W[2] == 0 ? 0 : (int)PdfUtil.ReadBE(stream, W[2]);
            Objects.AddNormalEntryIgnoreFreeItems(objID, gen, offset);
        }

        /// <summary>
        /// Expects the position at the stream object's "N G obj" header. Its data is decoded
        /// without decryption, because GetObjectStream skips cross-reference streams. Entries are
        /// read in Index order, the stream's dictionary is applied as a trailer, and Prev is
        /// followed with the same hybrid flag.
        /// </summary>
        private bool ReadCrossReferenceStream(TrailerInfo trailerInfo, bool hybridReferenceFile)
        {
            if (!(ReadPdfObject() is PdfStreamObject entriesObject))
            {
                PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_InvalidCrossReferenceStreamObject, Stream.Position)));
                return false;
            }

            using (var stream = GetObjectStream(entriesObject, EncryptionStreamType.Default))
            {
                var size = entriesObject.Value.GetInt("Size");

                IndexEntry[] indexEntries;
                // Example: Index [0 3 10 2] covers objects 0, 1, 2, 10 and 11. An odd trailing
                // element is dropped by the integer division, and without Index the single run is
                // 0 to Size-1.
                if (entriesObject.Value.TryGetIntArray("Index", out var indexArray, false))
                {

                    indexEntries = new IndexEntry[indexArray.Length / 2];
                    for (var i = 0; i < indexEntries.Length; i++)
                    {
                        indexEntries[i] = new IndexEntry { FirstObjectID = indexArray[i * 2], ObjectCount = indexArray[i * 2 + 1] };
                    }
                }
                else
                {
                    indexEntries = new IndexEntry[] { new IndexEntry { FirstObjectID = 0, ObjectCount = size } };
                }
                var W = entriesObject.Value.GetIntArray("W", false);
                if (W.Length != 3)
                {
                    PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_InvalidCrossReferenceStreamObject, Stream.Position)));
                    return false;
                }
                // With no type field, every entry is read as type 1 (an uncompressed object at a
                // file offset).
                if (W[0] == 0)
                {
                    for(var i = 0; i < indexEntries.Length; i ++)
                    {
                        var indexEntry = indexEntries[i];
                        for (int j = 0; j < indexEntry.ObjectCount; j++)
                        {
                            ReadNormalEntry(indexEntry.FirstObjectID + j, stream, W);
                        }
                    }
                }
                else
                {
                    for (var k = 0; k < indexEntries.Length; k++)
                    {
                        var indexEntry = indexEntries[k];
                        for (int j = 0; j < indexEntry.ObjectCount; j++)
                        {
                            var type = PdfUtil.ReadBE(stream, W[0]);
                            switch (type)
                            {
                                case 0:
                                    var nextFreeEntry = (int)PdfUtil.ReadBE(stream, W[1]);
                                    var gen = (int)PdfUtil.ReadBE(stream, W[2]);
                                    Objects.AddFreeEntry(nextFreeEntry, gen);
                                    break;
                                case 1:
                                    ReadNormalEntry(indexEntry.FirstObjectID + j, stream, W);
                                    break;
                                // Compressed entries are only recorded here; they are registered
                                // after encryption is set up, because object streams may have to
                                // be decrypted.
                                case 2:
                                    var objStreamID = (int)PdfUtil.ReadBE(stream, W[1]);
                                    var objIndex = (int)PdfUtil.ReadBE(stream, W[2]);
                                    trailerInfo.CompressedEntries.Add(new CompressedEntryInfo
                                    {
                                        ObjectStreamID = objStreamID, ObjectIndex = objIndex, IgnoreFreeItem = hybridReferenceFile
                                    });
                                    break;
                                // An unknown type stops the whole chain with false, leaving the
                                // entries read so far in the table.
                                default:
                                    PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_InvalidCrossReferenceStreamObject, type, Stream.Position)));
                                    return false;
                            }
                        }
                    }
                }
            }

            //by spec, xref stream is not encrypted
            UnencryptedObjects.Add(entriesObject.ObjID);

            // Filled after the entries, so values from a newer section, filled earlier, are kept.
            trailerInfo.Fill(entriesObject.Value);

            if(entriesObject.Value.TryGetInt("Prev", out var prev))
            {
                if (!_visitedXRefStreamOffsets.Add(prev))
                {
                    PdfDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, string.Format(Strings.Parser_InvalidCrossReferenceStreamObject, Stream.Position)));
                    return false;
                }
                Seek(prev);
                if (!ReadCrossReferenceStream(trailerInfo, hybridReferenceFile))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decrypts with the number and generation of the object being read, unless that object is
        /// in UnencryptedObjects or no decrypt handler is set. For signature objects, the Contents
        /// value stays raw.
        /// </summary>
        protected override PdfString ReadString()
        {
            var pdfStr = base.ReadString();
            if (Doc.Security.DecryptHandler != null && !UnencryptedObjects.Contains(_readObjID))
            {
                if (!ReadSignatureObject || m_ReadDictKey != "Contents")
                {
                    Doc.Security.DecryptHandler.DecryptString(pdfStr, _readObjID.ObjID, _readObjID.Gen);
                }
            }
            return pdfStr;
        }
        /// <summary>
        /// Follows the same decryption rule as ReadString, for hex strings.
        /// </summary>
        protected override PdfString ReadHexString()
        {
            var pdfStr = base.ReadHexString();
            if (Doc.Security.DecryptHandler != null && !UnencryptedObjects.Contains(_readObjID))
            {
                if (!ReadSignatureObject || m_ReadDictKey != "Contents")
                {
                    Doc.Security.DecryptHandler.DecryptString(pdfStr, _readObjID.ObjID, _readObjID.Gen);
                }
            }
            return pdfStr;
        }


        /// <summary>
        /// Returns null when the number is not in the table; the generation in objID is not
        /// compared. Reading marks the entry as read.
        /// </summary>
        public PdfObject ReadPdfObject(PdfObjID objID)
        {
            return Objects.Get(objID)?.ReadPdfObject(this);
        }


        /// <summary>
        /// Fallback scan in two passes over the whole file. The first pass looks at line starts for
        /// a trailer keyword followed by "&lt;&lt;", and fills trailerInfo from each dictionary
        /// that has Root; because Fill keeps first values, the earliest such trailer in the file
        /// supplies each key. The second pass registers every "N G obj" header followed by a line
        /// end.
        /// </summary>
        private bool DeepParse(TrailerInfo trailerInfo)
        {
            Seek(0L);
            while(m_LastChar >= 0)
            {
                // Moves to the next line end. A CR that is not followed by LF restarts the search
                // from the byte after it, so only LF or CRLF line ends begin a check.
                while (m_LastChar >= 0 && m_LastChar != 13 && m_LastChar != 10 )
                {
                    m_LastChar = Stream.ReadByte();
                }
                if(m_LastChar == 13)
                {
                    m_LastChar = Stream.ReadByte();
                    if (m_LastChar != 10)
                    {
                        continue;
                    }
                }
                else if (m_LastChar != 10)
                {
                    continue;
                }
                
                //m_LastChar == '\n'
                m_LastChar = Stream.ReadByte();
                if (m_LastChar == 't') // trailer
                {
                    m_LastChar = Stream.ReadByte();
                    if (m_LastChar == 'r')
                    {
                        m_LastChar = Stream.ReadByte();
                        if (m_LastChar == 'a')
                        {
                            m_LastChar = Stream.ReadByte();
                            if (m_LastChar == 'i')
                            {
                                m_LastChar = Stream.ReadByte();
                                if (m_LastChar == 'l')
                                {
                                    m_LastChar = Stream.ReadByte();
                                    if (m_LastChar == 'e')
                                    {
                                        m_LastChar = Stream.ReadByte();
                                        if (m_LastChar == 'r')
                                        {
                                            m_LastChar = Stream.ReadByte();
                                            if (m_LastChar == '\r')
                                            {
                                                m_LastChar = Stream.ReadByte();
                                            }
                                            if (m_LastChar == '\n')
                                            {
                                                if (SkipWhiteSpaceChars() < 0)
                                                {
                                                    return false;
                                                }
                                                if (m_LastChar == '<')
                                                {
                                                    m_LastChar = Stream.ReadByte();
                                                    if (m_LastChar == '<')
                                                    {
                                                        try
                                                        {
                                                            // Errors while reading a candidate dictionary are
                                                            // swallowed, and the scan goes on with the next
                                                            // line.
                                                            var dict = ReadDict();

                                                            if (!dict.TryGetValue("Root", out var root))
                                                            {
                                                                continue;
                                                            }
                                                            trailerInfo.Fill(dict);
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Without any trailer holding Root the scan fails, and ReadStructure throws.
            if (trailerInfo.Root == null)
            {
                return false;
            }

            // The second pass skips the header line and tries each non-whitespace position as an
            // object header.
            Seek(0L);
            if(SkipToEol() < 0)
            {
                return false;
            }
            while (m_LastChar >= 0 && SkipWhiteSpaceChars() >= 0)
            {
                //try obj
                var offset = Stream.Position - 1;
                // offset is taken before TryReadNumber because m_LastChar, the first digit, has
                // already been read. Example: "12 0 obj\n" at byte 500 registers object 12,
                // generation 0, offset 500.
                if (TryReadNumber(out var objID))
                {

                    do
                    {
                        m_LastChar = Stream.ReadByte();
                    } while (m_LastChar == ' ');

                    if (TryReadNumber(out var gen))
                    {
                        do
                        {
                            m_LastChar = Stream.ReadByte();
                        } while (m_LastChar == ' ');
                        if (m_LastChar == 'o')
                        {
                            m_LastChar = Stream.ReadByte();
                            if (m_LastChar == 'b')
                            {
                                m_LastChar = Stream.ReadByte();
                                if (m_LastChar == 'j')
                                {
                                    m_LastChar = Stream.ReadByte();
                                    // Only spaces and then CR or LF may follow the keyword, so a
                                    // header with "<<" on the same line is not registered.
                                    if (m_LastChar == ' ' || m_LastChar == '\r' || m_LastChar == '\n')
                                    {
                                        while (m_LastChar == ' ')
                                        {
                                            m_LastChar = Stream.ReadByte();
                                        }
                                        if (m_LastChar == '\r' || m_LastChar == '\n')
                                        {
                                            Objects.AddNormalEntryDeepParse(objID, gen, offset);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// On a non-digit it consumes one byte and returns false, so DeepParse's loop moves
        /// forward. The digits must be followed by a space; otherwise it returns false with
        /// m_LastChar on that character.
        /// </summary>
        private bool TryReadNumber(out int value)
        {
            value = 0;
            if (m_LastChar < '0' || m_LastChar > '9')
            {
                m_LastChar = Stream.ReadByte();
                return false;
            }
            m_Cache.Clear();
            while (m_LastChar >= '0' && m_LastChar <= '9')
            {
                m_Cache.Append((char)m_LastChar);
                m_LastChar = Stream.ReadByte();
            }
            if (m_LastChar != ' ')
            {
                return false;
            }
            value = ParseInt(m_Cache.ToString());
            return true;
        }

        /// <summary>
        /// Accepts a dictionary holder directly or resolves a PdfRef to one. Anything else,
        /// including null, gives null.
        /// </summary>
        internal static IPdfDictHolder GetPdfDictHolder(object obj)
        {
            var holder = obj as IPdfDictHolder;
            if (holder == null)
            {
                var pdfRef = obj as PdfRef;
                if (pdfRef != null)
                {
                    holder = pdfRef.GetValue() as IPdfDictHolder;
                }
            }
            return holder;
        }

        /// <summary>
        /// Reads information from file structure:
        /// Trailer, Cross-reference table or stream, root (document catalog), 
        /// linearization and etc.
        /// </summary>
        public void ReadStructure(PdfPassword password, out IPdfDictHolder root, out IPdfDictHolder documentInfo, out IPdfDictHolder pages, out bool linearized, out string version)
        {
            // Steps run in order: startxref offset, header version, linearization check, xref
            // chain, UpdateRootAndPages, and, if the catalog or pages are missing, DeepParse
            // followed by a second UpdateRootAndPages.
            MainXRefPos = GetXrefPosition();

            version = null;

            // Example: a first token "%PDF-1.7" gives version "1.7"; any other first token leaves
            // version null.
            Seek(0L);
            var pdfStr = ReadIdent();
            if (pdfStr.StartsWith("%PDF-"))
            {
                version = pdfStr.Substring(5);
            }
            SkipWhiteSpaceChars();
            SkipComment();
            // The first object after the header and its comment line is read; if it is a
            // dictionary with a Linearized key, the file counts as linearized.
            var rootObj = ReadPdfObject() as PdfDictObject;
            linearized = rootObj != null && rootObj.Value.ContainsKey("Linearized");

            var trailerInfo = new TrailerInfo();

            Seek(MainXRefPos);

            bool isCrossReference = false;
            var typeStr = ReadIdentEx();
            if (typeStr == "xref")
            {
                MainXRefType = XRefType.Table;
                isCrossReference = ReadCrossReferenceTable(trailerInfo);
            }
            else
            {
                Seek(MainXRefPos);
                // A valid object header at the offset means a cross-reference stream. The position
                // is reset so ReadCrossReferenceStream can read that header itself.
                if (ReadObjectHeader(out var objID))
                {
                    MainXRefType = XRefType.Stream;
                    Seek(MainXRefPos);
                    isCrossReference = ReadCrossReferenceStream(trailerInfo, false);
                }
                else
                {
                    // Searches backward from near the end for whitespace followed by the "xref"
                    // keyword. Reaching an "endobj" first sets pos to 0, so only a table after the
                    // last object counts. On success the stream sits just past "xref", ready for
                    // ReadCrossReferenceTable.
                    var pos = Stream.Length - 4;
                    for(; pos > 0; pos--)
                    {
                        Seek(pos);
                        if(m_LastChar <= ' ')
                        {
                            if(ReadIdentEx() == "xref")
                            {
                                break;
                            }
                            continue;
                        }
                        if(m_LastChar == 'e')// endobj
                        {
                            if (ReadIdent() == "endobj")
                            {
                                pos = 0;
                                break;
                            }
                        }
                    }

                    if (pos > 0)    // 0 means xrefpos not found.
                    {
                        MainXRefType = XRefType.Table;
                        isCrossReference = ReadCrossReferenceTable(trailerInfo);
                    }
                }
            }

            root = null;
            pages = null;
            if (isCrossReference)
            {
                UpdateRootAndPages(out root, out pages, trailerInfo, password);
            }

            // The table, FileID and security state are reset so the scan starts fresh. trailerInfo
            // is kept, so values found so far stay and DeepParse's Fill only fills gaps.
            if (root == null || pages == null)
            {
                Objects.Clear();

                Doc.FileID = null;
                Doc.Security.Reset();

                if (!DeepParse(trailerInfo))
                {
                    throw new PdfException(Strings.Parser_DocumentCatalogNotFound);
                }

                UpdateRootAndPages(out root, out pages, trailerInfo, password);

                if (root == null || pages == null)
                {
                    throw new PdfException(Strings.Parser_DocumentCatalogNotFound);
                }
            }
            // Gives null when no trailer had Info.
            documentInfo = GetPdfDictHolder(trailerInfo.Info);
        }

        /// <summary>
        /// A Length of 0 or less gives an empty stream. Otherwise the data at pso.Offset is
        /// decrypted into a temporary buffer and then run through the filters; decryption is
        /// skipped when there is no handler, when the object is in UnencryptedObjects, or when the
        /// object is a cross-reference stream. The result is rewound to 0 and carries the filter
        /// name and decode parameters. This moves the main stream position.
        /// </summary>
        public PdfMemoryStream GetObjectStream(PdfStreamObject pso, EncryptionStreamType est = EncryptionStreamType.Default)
        {
            var streamLength = pso.Value.GetInt("Length");
            if (streamLength <= 0)
            {
                return new PdfMemoryStream();
            }
            ImageFilterType filter;
            IPdfDictHolder decodeParams;
            var pdfMStream = new PdfMemoryStream(streamLength);
            if (Doc.Security.DecryptHandler != null && !UnencryptedObjects.Contains(pso.ObjID) && !pso.IsCrossReferenceStream())
            {
                Stream.Seek(pso.Offset, SeekOrigin.Begin);
                using (var decrptedStream = new MemoryStream())
                {
                    Doc.Security.DecryptHandler.DecryptStream(Stream, decrptedStream, streamLength, est, pso.ObjID.ObjID, pso.ObjID.Gen);

                    decrptedStream.Seek(0, SeekOrigin.Begin);
                    DecodeFilterBase.ReadStream(decrptedStream, pdfMStream, (int)decrptedStream.Length, pso.Value, out filter, out decodeParams);
                }
            }
            else
            {
                Stream.Seek(pso.Offset, SeekOrigin.Begin);
                DecodeFilterBase.ReadStream(Stream, pdfMStream, streamLength, pso.Value, out filter, out decodeParams);
            }

            pdfMStream.Seek(0, SeekOrigin.Begin);
            pdfMStream.FilterType = filter.ToString();
            pdfMStream.DecodeParams = decodeParams;
            return pdfMStream;
        }

        /// <summary>
        /// Sets the flag that marks an object as being built. Numbers not in the table are ignored,
        /// and GetObjectParsing reports false for them.
        /// </summary>
        public void SetObjectParsing(PdfObjID objID, bool value)
        {
            var entry = Objects.Get(objID);
            if (entry != null)
            {
                entry.Parsing = value;
            }
        }
        public bool GetObjectParsing(PdfObjID objID)
        {
            var entry = Objects.Get(objID);
            return entry != null && entry.Parsing;
        }

        /// <summary>
        /// The entry must exist, since it is used without a null check. Stores the built object,
        /// clears Parsing, runs each waiting callback once and then empties the list so no callback
        /// runs twice.
        /// </summary>
        public void SetParsedObject(PdfObjID objID, IPdfIndirectSerializableObject obj)
        {
            obj.OldObjID = objID; //for debug
            var entry = Objects.Get(objID);
            entry.ParsedObject = obj;
            entry.Parsing = false;
            if (entry.References != null)
            {
                foreach (var setReference in entry.References)
                {
                    setReference(obj);
                }
                entry.References.Clear();
            }
        }

        /// <summary>
        /// Returns null both for unknown numbers and for objects not built yet.
        /// </summary>
        public object GetParsedObject(PdfObjID objID)
        {
            return Objects.Get(objID)?.ParsedObject;
        }

        /// <summary>
        /// Runs the callback at once if the object is built, or queues it for SetParsedObject. For
        /// numbers not in the table the callback is never called.
        /// </summary>
        public void RegisterObjectReference(PdfObjID objID, SetReferenceDelegate callback)
        {
            var entry = Objects.Get(objID);
            if (entry != null)
            {
                if (entry.ParsedObject != null)
                {
                    callback(entry.ParsedObject);
                    return;
                }
                if (entry.References == null)
                {
                    entry.References = new List<SetReferenceDelegate>();
                }
                entry.References.Add(callback);
            }
        }


        public override PdfDocument Doc
        {
            get { return _doc; }
        }

        /// <summary>
        /// Order matters: the file ID comes first, then the decrypt handler from Encrypt, then
        /// compressed entries, whose object streams may need that handler, and finally Root and its
        /// Pages entry. An ID that FileID.Parse rejects throws.
        /// </summary>
        private void UpdateRootAndPages(out IPdfDictHolder lRoot, out IPdfDictHolder lPages, TrailerInfo trailerInfo, PdfPassword password)
        {
            FileID fileID;
            if (trailerInfo.ID != null)
            {
                fileID = FileID.Parse(Doc, trailerInfo.ID as PdfArray);
                if (fileID == null)
                {
                    throw new PdfException(Strings.Parser_InvalidFileID);
                }
                Doc.FileID = fileID;
            }
            else
            {
                Doc.FileID = null;
            }

            if (trailerInfo.Encrypt != null && trailerInfo.Encrypt != PdfNull.Instance)
            {
                try
                {
                    var encrypt = trailerInfo.Encrypt as IPdfDictHolder;
                    if (encrypt == null)
                    {
                        if (trailerInfo.Encrypt is PdfRef encryptRef)
                        {

                            // The Encrypt dictionary is recorded as unencrypted before it is
                            // resolved, so its strings are never passed to the decrypt handler,
                            // now or on later reads.
                            UnencryptedObjects.Add(encryptRef.RefID);
                            if (!encryptRef.TryGetReferencedDict(out encrypt))
                            {
                                encrypt = null;
                            }
                        }
                    }
                    if (encrypt == null)
                    {
                        throw new Exception(string.Format("Can't convert {0} PDF dictionary.", trailerInfo.Encrypt.GetType()));
                    }
                    Doc.Security.DecryptHandler = SecurityHandlerBase.Create(Doc, encrypt);
                    Doc.Security.DecryptHandler.InitializeDecrypt(Doc, password);
                }
                catch (PdfPasswordException)
                {
                    throw;
                }
                catch(Exception ex)
                {
                    throw new PdfException(string.Format(Strings.Parser_EncryptException, ex.Message), ex);
                }
            }

            // Object streams that can't be read are skipped after GetObjectStream logs a warning;
            // their objects then stay absent from the table.
            for (var i = 0; i < trailerInfo.CompressedEntries.Count; i++)
            {
                var entry = trailerInfo.CompressedEntries[i];
                var objectStream = GetObjectStream(entry.ObjectStreamID);
                if(objectStream != null)
                {
                    Objects.AddCompressedEntry(objectStream, entry.ObjectIndex, entry.IgnoreFreeItem);
                }
            }

            lPages = null;
            lRoot = GetPdfDictHolder(trailerInfo.Root);
            if (lRoot != null && lRoot.Value.TryGetValue("Pages", out var pagesObj))
            {
                lPages = GetPdfDictHolder(pagesObj);
            }
        }
    }
}

/*
 * Parses the embedded bitmap strikes of a font from its bitmap location table and bitmap data
 * table (EBLC/EBDT, or CBLC/CBDT when the color flag is set) into a tree of strikes, index
 * subtables and glyph image records, and can write a glyph-filtered subset of both tables back
 * out. The constructor walks the location table's size records; each record reads its index
 * subtable array, and each subtable reads its glyph records from the data table. Calling
 * AppendComponentGlyphIDs before Serialize adds the parts of composite bitmaps to the glyph set.
 * Serialize filters every subtable through AddFiltered, writes the location table with placeholder
 * fields that it patches once positions are known, and then writes the data table in the same
 * strike, subtable and glyph order, so the running data offsets stay in step.
 */
using TU = GrapeCity.Documents.Text.OpenTypeTableUtil;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Holds the parsed strikes of one location/data table pair; _colorTable decides which pair of
    /// table tags and which version number Serialize writes.
    /// </summary>
    internal class EmbeddedBitmapDataTable : IFontTable
    {
        #region Fields
        /// <summary>
        /// One entry per size record in the location table, in file order; Serialize keeps that
        /// order but drops any strike that is left with no glyphs after filtering.
        /// </summary>
        private readonly BitmapSizeTable[] _strikes;
        private readonly bool _colorTable;

        #endregion

        #region Construction and serialization

        /// <summary>
        /// pLC points at the start of the location table and pDT at the start of the data table;
        /// every offset read further down is resolved against one of these two bases or against a
        /// subtable array inside the location table.
        /// </summary>
        internal unsafe EmbeddedBitmapDataTable(byte* pDT, byte* pLC, bool colorTable)
        {
            // The location table starts with a 4-byte version, so the number of size records sits
            // at offset 4 and the records themselves start at offset 8.
            int count = BE.ReadLONG(pLC + 4);
            _strikes = new BitmapSizeTable[count];
            _colorTable = colorTable;
            byte* pBST = pLC + 8; // BitmapSizeTables
            for (int i = 0; i < count; i++)
            {
                // Each BitmapSizeTable reads its 48-byte record and advances pBST past it, so the
                // records are read back to back.
                _strikes[i] = new BitmapSizeTable(ref pBST, pLC, pDT);
            }
        }

        /// <summary>
        /// Returns false and writes nothing when no strike keeps any glyph; otherwise it appends
        /// two TableRec entries, location table first and data table second. A null glyphIDs keeps
        /// every non-null glyph, because AddFiltered treats null as no filter.
        /// </summary>
        internal bool Serialize(FontWriter fw, List<TableRec> tables, HashSet<ushort> glyphIDs)
        {
            int strikesCount = _strikes.Length;
            List<BitmapSizeElement> strikes = new List<BitmapSizeElement>(strikesCount);
            // index subtable list; sorted by glyph index
            for (int i = 0; i < strikesCount; i++)
            {
                var bst = _strikes[i];
                int subtablesCount = bst.Subtables.Length;
                List<IndexSubTable> subtables = new List<IndexSubTable>(subtablesCount);
                for (int k = 0; k < subtablesCount; k++)
                {
                    // AddFiltered may append zero, one or several subtables for one source
                    // subtable, so the filtered list can be shorter or longer than the original.
                    bst.Subtables[k].AddFiltered(subtables, glyphIDs);
                }
                // subtablesCount now counts filtered subtables; a strike with none of them is not
                // written at all.
                subtablesCount = subtables.Count;
                if (subtablesCount > 0)
                {
                    var bse = new BitmapSizeElement { Bst = bst, Subtables = subtables };
                    // The strike's glyph range is recomputed from what survived filtering instead
                    // of being copied from the source record; AddFiltered keeps no null entries
                    // and every subtable it adds has at least one glyph, so both ends exist.
                    bse.StartGlyphIndex = subtables[0].Glyphs[0].GlyphIndex;
                    var lastImageData = subtables[subtablesCount - 1].Glyphs;
                    bse.EndGlyphIndex = lastImageData[lastImageData.Length - 1].GlyphIndex;
                    strikes.Add(bse);
                }
            }
            strikesCount = strikes.Count;
            if (strikesCount == 0)
            {
                return false;
            }
            // bdtStartPos marks where the location table starts; the index subtable array offsets
            // patched below are measured from it.
            int bdtStartPos = fw.NextPosition;
            TableRec rec = new TableRec
            {
                Tag = _colorTable ? TableTag.CBLC : TableTag.EBLC,
                Offset = bdtStartPos,
            };
            // Version as a 16.16 value: 3.0 for the color table, 2.0 otherwise.
            fw.WriteLONG(_colorTable ? 0x00030000 : 0x00020000);
            fw.WriteLONG(strikesCount);
            // write Bitmap Size elements
            for (int i = 0; i < strikesCount; i++)
            {
                var bse = strikes[i]; // bitmap size element
                // Each call writes a size record in the layout the constructor reads, leaves its
                // first 8 bytes blank and stores the record's position in bse.PosBST so those
                // bytes can be patched later.
                bse.Bst.Serialize(fw, bse);
            }
            // Running offset into the data table that is about to be written; it starts at 4
            // because the data table begins with its own 4-byte version, and each subtable's
            // Serialize advances it by the bytes of glyph data that subtable covers.
            int ebdtPos = 4;
            for (int i = 0; i < strikesCount; i++)
            {
                var bse = strikes[i];
                // Each strike's index subtable array follows directly after the previous strike's
                // subtables.
                int indexSubTableArrayStart = fw.NextPosition;
                var subtables = bse.Subtables;
                // index subtable array
                for (int k = 0; k < subtables.Count; k++)
                {
                    var ist = subtables[k];
                    fw.WriteUSHORT(ist.Glyphs[0].GlyphIndex);
                    fw.WriteUSHORT(ist.Glyphs[ist.Glyphs.Length - 1].GlyphIndex);
                    // Each array entry is 8 bytes; its 4-byte offset to the subtable is skipped
                    // here and filled in by the next loop once the subtable's position is known.
                    fw.NextPosition += 4;
                }
                // index subtables
                for (int k = 0; k < subtables.Count; k++)
                {
                    int p = fw.NextPosition;
                    // Seek back to entry k's offset field (entry start plus 4) and store the
                    // subtable's offset relative to the array start; e.g. with two subtables the
                    // array takes 16 bytes, so the first subtable is written at offset 16.
                    fw.NextPosition = k * 8 + indexSubTableArrayStart + 4;
                    fw.WriteLONG(p - indexSubTableArrayStart);
                    fw.NextPosition = p;
                    // The subtable writes its header with the current ebdtPos as its image data
                    // offset and returns with ebdtPos moved past its glyphs, ready for the next
                    // subtable.
                    subtables[k].Serialize(fw, ref ebdtPos);
                }
                // update IndexSubTableArrayOffset and IndexTablesSize 
                int end = fw.NextPosition;
                // Patch the first 8 bytes of the size record: the array offset from the location
                // table start, then the total size of the array plus all its subtables.
                fw.NextPosition = bse.PosBST;
                fw.WriteLONG(indexSubTableArrayStart - bdtStartPos);
                fw.WriteLONG(end - indexSubTableArrayStart);
                fw.NextPosition = end;
            }
            // The location table's length is fixed before the data table starts, so the two
            // records do not overlap.
            rec.Length = fw.NextPosition - rec.Offset;
            tables.Add(rec);
            // write EbDT
            rec = new TableRec { Tag = _colorTable ? TableTag.CBDT : TableTag.EBDT, Offset = fw.NextPosition };
            fw.WriteLONG(_colorTable ? 0x00030000 : 0x00020000);
            // Glyph data must be written in exactly the strike, subtable and glyph order in which
            // ebdtPos was advanced, or the offsets stored in the location table would not point at
            // the right records.
            for (int i = 0; i < strikesCount; i++)
            {
                var subtables = strikes[i].Subtables;
                for (int j = 0; j < subtables.Count; j++)
                {
                    var glyphs = subtables[j].Glyphs;
                    foreach (var igd in glyphs)
                    {
                        // Null entries were counted with zero length when offsets were computed,
                        // so skipping them keeps the data in step with those offsets.
                        if (igd != null)
                        {
                            igd.Serialize(fw);
                        }
                    }
                }
            }
            rec.Length = fw.NextPosition - rec.Offset;
            tables.Add(rec);
            // The padding is written after the length is recorded, so it is not counted in the
            // data table's length.
            fw.PadToFourBytePosition();

            return true;
        }
        #endregion

        /// <summary>
        /// Returns the internal array itself, not a copy.
        /// </summary>
        public BitmapSizeTable[] Strikes
        {
            get { return _strikes; }
        }

        /// <summary>
        /// Scratch record used only during Serialize, pairing a source strike with its filtered
        /// subtables and the values computed for writing it.
        /// </summary>
        internal class BitmapSizeElement
        {
            internal BitmapSizeTable Bst;
            internal List<IndexSubTable> Subtables;
            /// <summary>
            /// First and last glyph index across the filtered subtables, written into the size
            /// record in place of the source range.
            /// </summary>
            internal ushort StartGlyphIndex;
            internal ushort EndGlyphIndex;
            /// <summary>
            /// Writer position of this strike's size record, saved by BitmapSizeTable.Serialize so
            /// the array offset and table size can be patched after the subtables are written.
            /// </summary>
            internal int PosBST;
        }

        /// <summary>
        /// Adds to glyphIDs the glyph codes used by composite bitmaps whose own glyph is already in
        /// the set; only formats 8 and 9 return components here. Each strike is scanned again and
        /// again until a full pass adds nothing, so a part that is itself a composite pulls in its
        /// own parts too.
        /// </summary>
        internal void AppendComponentGlyphIDs(HashSet<ushort> glyphIDs)
        {
            for (int i = 0; i < _strikes.Length; i++)
            {
                var strike = _strikes[i];
                var subtables = strike.Subtables;
                int subtableCount = subtables.Length;
                bool again;
                do
                {
                    again = false;
                    for (int j = 0; j < subtableCount; j++)
                    {
                        var glyphs = subtables[j].Glyphs;
                        foreach (var igd in glyphs)
                        {
                            if (igd != null)
                            {
                                var cg = igd.Components;
                                if ((cg != null) && (glyphIDs.Contains(igd.GlyphIndex)))
                                {
                                    for (int k = 0; k < cg.Length; k++)
                                    {
                                        // HashSet.Add returns true only for an ID not yet present,
                                        // so the loop stops once the set stops growing; e.g. if
                                        // glyph 5 uses 7 and 7 uses 9, a pass that adds 7 after
                                        // glyph 7 was scanned needs one more pass to add 9.
                                        again |= glyphIDs.Add(cg[k].GlyphCode);
                                    }
                                }
                            }
                        }
                    }
                } while (again);
            }
        }
        /// <summary>
        /// One strike: the 48-byte size record from the location table together with the index
        /// subtables it points to.
        /// </summary>
        internal class BitmapSizeTable
        {
            #region Construction and serialization

            /// <summary>
            /// p is advanced past the record; pBase is the location table start, which the record's
            /// subtable array offset is relative to.
            /// </summary>
            internal unsafe BitmapSizeTable(ref byte* p, byte* pBase, byte* pDT)
            {
                // Offset 0 holds the array offset and offset 8 the subtable count; the table size
                // at offset 4 and the field at offset 12 are not kept, because Serialize
                // recomputes the first and writes zero for the second.
                int indexSubTableArrayOffset = BE.ReadLONG(p);
                int subTableCount = BE.ReadLONG(p + 8);
                _subtables = ReadSubtableArray(pBase + indexSubTableArrayOffset, pDT, subTableCount);
                p += 16; // skip all of the above
                // Two 12-byte line metrics records, horizontal then vertical.
                _hori = new TU.SbitLineMetrics(p);
                p += 12;
                _vert = new TU.SbitLineMetrics(p);
                p += 12;
                // The last 8 bytes: start and end glyph index, then one byte each for ppemX,
                // ppemY, bit depth and flags.
                _startGlyphIndex = BE.ReadUSHORT(p);
                _endGlyphIndex = BE.ReadUSHORT(p + 2);
                _ppemX = p[4];
                _ppemY = p[5];
                _bitDepth = p[6];
                _flags = (sbyte)*(p + 7);
                p += 8;
            }

            /// <summary>
            /// Writes the record in the layout the constructor reads; the first 8 bytes are skipped
            /// and patched later by the outer Serialize through bse.PosBST.
            /// </summary>
            internal void Serialize(FontWriter fw, BitmapSizeElement bse)
            {
                bse.PosBST = fw.NextPosition;
                fw.NextPosition += 8;
                fw.WriteLONG(bse.Subtables.Count);
                // The field at offset 12 is written as zero.
                fw.WriteLONG(0);
                _hori.Serialize(fw);
                _vert.Serialize(fw);
                // The glyph range comes from the filtered subtables held in bse, not from the
                // values read at construction.
                fw.WriteUSHORT(bse.StartGlyphIndex);
                fw.WriteUSHORT(bse.EndGlyphIndex);
                fw.WriteBYTE(_ppemX);
                fw.WriteBYTE(_ppemY);
                fw.WriteBYTE(_bitDepth);
                fw.WriteSBYTE(_flags);
            }
            #endregion

            public int PpemX
            {
                get { return _ppemX; }
            }
            public int PpemY
            {
                get { return _ppemY; }
            }
            public int BitDepth
            {
                get { return _bitDepth; }
            }
            /// <summary>
            /// The signed byte is sign-extended to int.
            /// </summary>
            public int Flags
            {
                get { return _flags; }
            }

            public IndexSubTable[] Subtables
            {
                get { return _subtables; }
            }
            public TU.SbitLineMetrics Hori
            {
                get { return _hori; }
            }
            public TU.SbitLineMetrics Vert
            {
                get { return _vert; }
            }

            /// <summary>
            /// Reads count 8-byte entries of first glyph, last glyph and a 4-byte offset, and
            /// builds each subtable from that offset, which is relative to the start of this array,
            /// not to the location table.
            /// </summary>
            private static unsafe IndexSubTable[] ReadSubtableArray(byte* p, byte* pDT, int count)
            {
                byte* pBase = p;
                var array = new IndexSubTable[count];
                for (int i = 0; i < count; i++)
                {
                    int firstGlyphIndex = BE.ReadUSHORT_Int(p);
                    int lastGlyphIndex = BE.ReadUSHORT_Int(p + 2);
                    array[i] = new IndexSubTable(pBase + BE.ReadLONG(p + 4), pDT, firstGlyphIndex, lastGlyphIndex);
                    p += 8;
                }
                return array;
            }
            #region Fields

            private readonly IndexSubTable[] _subtables;

            private readonly TU.SbitLineMetrics _hori;
            private readonly TU.SbitLineMetrics _vert;
            private readonly ushort _startGlyphIndex;
            private readonly ushort _endGlyphIndex;
            private readonly byte _ppemX;
            private readonly byte _ppemY;
            private readonly byte _bitDepth;
            private readonly sbyte _flags;

            #endregion
        }

        /// <summary>
        /// One run of glyphs in a strike: the index format says how glyph indices and data offsets
        /// are found, and the image format says how each glyph's data record is laid out.
        /// </summary>
        internal class IndexSubTable
        {
            #region Fields

            /// <summary>
            /// Glyph records in subtable order; in formats 1, 3 and 4 a glyph with no data is a
            /// null entry, and the array stays null if the index format is not recognised and the
            /// error call returns.
            /// </summary>
            private GlyphImageData[] _glyphs;
            private TU.BigGlyphMetrics _bgm;
            private ushort _indexFormat;
            private ushort _imageFormat;
            /// <summary>
            /// Set only by index formats 2 and 5 and read only by their writers; it stays -1
            /// otherwise.
            /// </summary>
            private int _imageSize = -1; // for data format 2

            #endregion

            /// <summary>
            /// Used by AddFiltered to build filtered copies through object initializers.
            /// </summary>
            internal IndexSubTable()
            {
            }

            /// <summary>
            /// For formats 1 to 3 the glyph count comes from the array entry's range, e.g. fgi 10
            /// and lgi 14 give 5 glyphs; formats 4 and 5 read their own count from the subtable.
            /// </summary>
            internal unsafe IndexSubTable(byte* p, byte* pDT, int fgi, int lgi)
            {
                _indexFormat = BE.ReadUSHORT(p);
                switch (_indexFormat)
                {
                    case 1:
                        ReadFormat1(p, pDT, fgi, lgi - fgi + 1);
                        break;
                    case 2:
                        ReadFormat2(p, pDT, fgi, lgi - fgi + 1);
                        break;
                    case 3:
                        ReadFormat3(p, pDT, fgi, lgi - fgi + 1);
                        break;
                    case 4:
                        ReadFormat4(p, pDT);
                        break;
                    case 5:
                        ReadFormat5(p, pDT);
                        break;
                    default:
                        Err.IncorrectLCIndexFormat(_indexFormat);
                        break;
                }
            }
            #region Serialization

            /// <summary>
            /// Writes the 8-byte header, using ebdtPos as the data table offset of this subtable's
            /// first glyph, then the format body; ebdtPos comes back advanced by this subtable's
            /// glyph data. The body is padded to a 4-byte boundary so the next subtable starts
            /// aligned.
            /// </summary>
            internal void Serialize(FontWriter fw, ref int ebdtPos)
            {
                fw.WriteUSHORT(_indexFormat);
                fw.WriteUSHORT(_imageFormat);
                fw.WriteLONG(ebdtPos);
                switch (_indexFormat)
                {
                    case 1:
                        WriteFormat1(fw, ref ebdtPos);
                        break;
                    case 2:
                        WriteFormat2(fw, ref ebdtPos);
                        break;
                    case 3:
                        WriteFormat3(fw, ref ebdtPos);
                        break;
                    case 4:
                        WriteFormat4(fw, ref ebdtPos);
                        break;
                    case 5:
                        WriteFormat5(fw, ref ebdtPos);
                        break;
                }
                fw.PadToFourBytePosition();
            }

            #endregion

            public GlyphImageData[] Glyphs
            {
                get { return _glyphs; }
            }
            public TU.BigGlyphMetrics BigGlyphMetrics
            {
                get { return _bgm; }
            }

            /// <summary>
            /// copying glyph tables subset containing glyph IDs present in filter
            /// </summary>
            /// <param name="subtables"></param>
            /// <param name="glyphIDs"></param>
            internal void AddFiltered(List<IndexSubTable> subtables, HashSet<ushort> glyphIDs)
            {
                // A subtable whose format was not recognised has no glyph array and contributes
                // nothing.
                if (_glyphs == null)
                {
                    return;
                }
                List<GlyphImageData> newGlyphs = null;
                // needNewTable turns true once a skipped or null entry follows a kept glyph;
                // needFormat5 turns true when a later glyph is kept after such a gap, i.e. the
                // kept glyphs do not form one unbroken run of positions.
                bool needFormat5 = false;
                bool needNewTable = false;
                for (int i = 0; i < _glyphs.Length; i++)
                {
                    var gid = _glyphs[i];
                    if (gid != null)
                    {
                        // A null filter keeps every non-null glyph.
                        if ((glyphIDs == null) || glyphIDs.Contains(gid.GlyphIndex))
                        {
                            if (newGlyphs == null)
                            {
                                newGlyphs = new List<GlyphImageData>();
                            }
                            else if (needNewTable)
                            {
                                needFormat5 = true;
                            }
                            newGlyphs.Add(gid);
                            continue;
                        }
                    }
                    if (newGlyphs != null)
                    {
                        needNewTable = true;
                    }
                }
                if (newGlyphs == null)
                {
                    return;
                }
                // All glyphs were kept, which also means none was null, so the original subtable
                // is reused as is.
                if (newGlyphs.Count == _glyphs.Length)
                {
                    subtables.Add(this);
                    return;
                }
                ushort fmt = _indexFormat;
                // A single new subtable is enough when the kept glyphs form one unbroken run, or
                // when the format can list glyphs with gaps: formats 4 and 5 carry glyph IDs, and
                // format 2, which has none, is switched to 5 when there are gaps. Metrics and
                // image size are carried over for these formats.
                if (!needFormat5 || ((fmt == 2) || (fmt == 4) || (fmt == 5)))
                {
                    IndexSubTable st = new IndexSubTable
                    {
                        _glyphs = newGlyphs.ToArray(),
                        _bgm = this._bgm,
                        _indexFormat = (needFormat5 && (fmt == 2)) ? (ushort)5 : fmt,
                        _imageFormat = _imageFormat,
                        _imageSize = _imageSize,
                    };
                    subtables.Add(st);
                    return;
                }
                // Only formats 1 and 3 with gaps reach here; they derive each glyph's index from
                // its position, so the kept glyphs are split into runs of consecutive indices with
                // one subtable per run. E.g. kept indices 10, 11, 14 give breaks 0, 2, 3 and the
                // runs [10, 11] and [14].
                List<int> seqBreaks = new List<int> { 0 };
                for (int i = 1; i < newGlyphs.Count; i++)
                {
                    if (newGlyphs[i].GlyphIndex - 1 != newGlyphs[i - 1].GlyphIndex)
                    {
                        seqBreaks.Add(i);
                    }
                }
                seqBreaks.Add(newGlyphs.Count);
                int count = seqBreaks.Count - 1;
                for (int i = 0; i < count; i++)
                {
                    int length = seqBreaks[i + 1] - seqBreaks[i];
                    GlyphImageData[] newGids = new GlyphImageData[length];
                    newGlyphs.CopyTo(seqBreaks[i], newGids, 0, length);
                    // Metrics and image size are not copied here, because the format 1 and 3
                    // writers do not use them.
                    IndexSubTable st = new IndexSubTable
                    {
                        _glyphs = newGids,
                        _indexFormat = fmt,
                        _imageFormat = _imageFormat,
                    };
                    subtables.Add(st);
                }
            }

            #region Parsing

            /// <summary>
            /// Layout: index format, image format, data offset at 4, then count+1 32-bit offsets
            /// from 8, each relative to the subtable's image data start.
            /// </summary>
            private unsafe void ReadFormat1(byte* p, byte* pDT, int firstGlyph, int count)
            {
                _imageFormat = BE.ReadUSHORT(p + 2);
                int dataStart = BE.ReadLONG(p + 4);
                int nextOffset = BE.ReadLONG(p + 8);
                // Although offsetArray in this Index Format has (count + 1) elements, the actual number of glyphs
                // in an Index Subtable is count.
                _glyphs = new GlyphImageData[count];
                // p moves to the second offset; the first one was read into nextOffset above.
                p += 12;
                pDT += dataStart;
                for (int i = 0; i < count; i++)
                {
                    int prevOffset = nextOffset;
                    nextOffset = BE.ReadLONG(p);
                    // Glyph i spans offset i to offset i+1, and an empty span leaves a null entry;
                    // e.g. offsets 0, 12, 12, 30 give a 12-byte glyph, a null and an 18-byte
                    // glyph.
                    if (nextOffset > prevOffset)
                    {
                        _glyphs[i] = ReadGlyphImage(pDT + prevOffset, nextOffset - prevOffset, firstGlyph + i);
                    }
                    p += 4;
                }
            }

            /// <summary>
            /// Writes count+1 offsets relative to this subtable's first glyph; a null glyph adds no
            /// length and so yields two equal offsets, which ReadFormat1 reads back as null.
            /// ebdtPos ends where the next subtable's data starts.
            /// </summary>
            private void WriteFormat1(FontWriter fw, ref int ebdtPos)
            {
                int count = _glyphs.Length;
                int ebdtPos0 = ebdtPos;
                for (int i = 0; i < count; i++)
                {
                    fw.WriteLONG((int)(ebdtPos - ebdtPos0));
                    var gid = _glyphs[i];
                    if (gid != null)
                    {
                        ebdtPos += gid.GetDataLength();
                    }
                }
                fw.WriteLONG((int)(ebdtPos - ebdtPos0));
            }

            /// <summary>
            /// All glyphs share one image size and one set of big metrics; the data is packed with
            /// no offset array, so glyph i starts at i times imageSize.
            /// </summary>
            private unsafe void ReadFormat2(byte* p, byte* pDT, int firstGlyph, int count)
            {
                _imageFormat = BE.ReadUSHORT(p + 2);
                int dataStart = BE.ReadLONG(p + 4);
                _imageSize = BE.ReadLONG(p + 8);
                _bgm = new TU.BigGlyphMetrics(p + 12);
                p = pDT + dataStart;
                _glyphs = new GlyphImageData[count];
                for (int i = 0; i < count; i++)
                {
                    _glyphs[i] = ReadGlyphImage(p, _imageSize, firstGlyph + i);
                    p += _imageSize;
                }
            }

            /// <summary>
            /// No per-glyph entries are written; ebdtPos advances by imageSize for each glyph, e.g.
            /// 3 glyphs of 20 bytes move it by 60.
            /// </summary>
            private void WriteFormat2(FontWriter fw, ref int ebdtPos)
            {
                fw.WriteLONG(_imageSize);
                _bgm.Serialize(fw);
                ebdtPos += _imageSize * _glyphs.Length;
            }

            /// <summary>
            /// Same as format 1 except that the offsets are 16-bit: the first offset sits at 8 and
            /// the rest follow from 10.
            /// </summary>
            private unsafe void ReadFormat3(byte* p, byte* pDT, int firstGlyph, int count)
            {
                _imageFormat = BE.ReadUSHORT(p + 2);
                int dataStart = BE.ReadLONG(p + 4);
                // Although offsetArray in this Index Format has (count + 1) elements, the actual number of glyphs 
                // in an Index Subtable is count.
                int nextOffset = BE.ReadUSHORT_Int(p + 8);
                _glyphs = new GlyphImageData[count];
                p += 10;
                pDT += dataStart;
                for (int i = 0; i < count; i++)
                {
                    int prevOffset = nextOffset;
                    nextOffset = BE.ReadUSHORT_Int(p);
                    if (nextOffset > prevOffset)
                    {
                        _glyphs[i] = ReadGlyphImage(pDT + prevOffset, nextOffset - prevOffset, firstGlyph + i);
                    }
                    p += 2;
                }
            }

            /// <summary>
            /// Same as WriteFormat1 but with 2-byte offsets, matching what ReadFormat3 reads.
            /// </summary>
            private void WriteFormat3(FontWriter fw, ref int ebdtPos)
            {
                int count = _glyphs.Length;
                int ebdtPos0 = ebdtPos;
                for (int i = 0; i < count; i++)
                {
                    fw.WriteInt_USHORT((int)(ebdtPos - ebdtPos0));
                    var gid = _glyphs[i];
                    if (gid != null)
                    {
                        ebdtPos += gid.GetDataLength();
                    }
                }
                fw.WriteInt_USHORT((int)(ebdtPos - ebdtPos0));
            }

            /// <summary>
            /// Layout: glyph count at 8, then numGlyphs+1 four-byte pairs of glyph ID and 16-bit
            /// offset from 12. Each glyph takes the ID of its own pair and spans up to the next
            /// pair's offset.
            /// </summary>
            private unsafe void ReadFormat4(byte* p, byte* pDT)
            {
                _imageFormat = BE.ReadUSHORT(p + 2);
                int dataStart = BE.ReadLONG(p + 4);
                int numGlyphs = BE.ReadLONG(p + 8);
                // Although glyphArray in this Index Format has (numGlyphs + 1) elements, the actual number of glyphs
                // in an Index Subtable is numGlyphs.
                int prevGlyph = BE.ReadUSHORT_Int(p + 12);
                int nextOffset = BE.ReadUSHORT_Int(p + 14);
                _glyphs = new GlyphImageData[numGlyphs];
                // p now points at the second pair; the first pair's ID and offset were read above.
                p += 16;
                pDT += dataStart;
                for (int i = 0; i < numGlyphs; i++)
                {
                    int prevOffset = nextOffset;
                    nextOffset = BE.ReadUSHORT_Int(p + 2);
                    if (nextOffset > prevOffset)
                    {
                        _glyphs[i] = ReadGlyphImage(pDT + prevOffset, nextOffset - prevOffset, prevGlyph);
                    }
                    // Only after the glyph is read does prevGlyph move on to the next pair's ID,
                    // which belongs to the next glyph.
                    prevGlyph = BE.ReadUSHORT_Int(p);
                    p += 4;
                }
            }

            /// <summary>
            /// Writes the count, one ID and offset pair per glyph, then a closing pair with ID 0
            /// that holds the end offset; a null glyph is written with ID 0 and adds no length.
            /// </summary>
            private void WriteFormat4(FontWriter fw, ref int ebdtPos)
            {
                int count = _glyphs.Length;
                fw.WriteLONG(count);
                int ebdtPos0 = ebdtPos;
                for (int i = 0; i < count; i++)
                {
                    var gid = _glyphs[i];
                    fw.WriteInt_USHORT(gid == null ? 0 : gid.GlyphIndex);
                    fw.WriteInt_USHORT((int)(ebdtPos - ebdtPos0));
                    if (gid != null)
                    {
                        ebdtPos += gid.GetDataLength();
                    }
                }
                fw.WriteUSHORT(0);
                fw.WriteInt_USHORT((int)(ebdtPos - ebdtPos0));
            }
            
            /// <summary>
            /// identical to index format 2, but with an explicit glyph code array
            /// </summary>
            /// <param name="p"></param>
            /// <param name="pDT"></param>
            private unsafe void ReadFormat5(byte* p, byte* pDT)
            {
                // Layout: image size at 8, big metrics at 12, glyph count at 20 and one 2-byte
                // glyph ID per glyph from 24; the image data is packed at imageSize per glyph.
                _imageFormat = BE.ReadUSHORT(p + 2);
                int imageDataOffset = BE.ReadLONG(p + 4);
                _imageSize = BE.ReadLONG(p + 8);
                p += 12;
                _bgm = new TU.BigGlyphMetrics(p);
                p += 8;
                int numGlyphs = BE.ReadLONG(p);
                _glyphs = new GlyphImageData[numGlyphs];
                p += 4;
                pDT += imageDataOffset;
                for (int i = 0; i < numGlyphs; i++)
                {
                    // ReadGlyphImage never returns null, so every entry of a format 5 subtable is
                    // set.
                    _glyphs[i] = ReadGlyphImage(pDT, _imageSize, BE.ReadUSHORT_Int(p));
                    pDT += _imageSize;
                    p += 2;
                }
            }

            /// <summary>
            /// Writes the shared image size and metrics, then the count and one glyph ID per glyph;
            /// as in format 2, ebdtPos advances by imageSize per glyph.
            /// </summary>
            private void WriteFormat5(FontWriter fw, ref int ebdtPos)
            {
                fw.WriteLONG(_imageSize);
                _bgm.Serialize(fw);
                int count = _glyphs.Length;
                fw.WriteLONG(count);
                for (int i = 0; i < count; i++)
                {
                    // Entries here are never null: they come from ReadFormat5, which fills every
                    // slot, or from AddFiltered, which keeps no nulls.
                    fw.WriteUSHORT(_glyphs[i].GlyphIndex);
                }
                ebdtPos += _imageSize * count;
            }

            /// <summary>
            /// Picks the record class from this subtable's image format. Formats 1, 2, 5, 6 and 7
            /// are sized by the length the index gives; formats 8, 9 and 17 to 19 take their size
            /// from the record itself, so no length is passed to them.
            /// </summary>
            private unsafe GlyphImageData ReadGlyphImage(byte* p, int length, int glyphIndex)
            {
                GlyphImageData res;
                switch (_imageFormat)
                {
                    case 1:
                        res = new GlyphImageData1(glyphIndex, p, length);
                        break;
                    case 2:
                        res = new GlyphImageData2(glyphIndex, p, length);
                        break;
                    case 5:
                        res = new GlyphImageData5(glyphIndex, p, length);
                        break;
                    case 6:
                        res = new GlyphImageData6(glyphIndex, p, length);
                        break;
                    case 7:
                        res = new GlyphImageData7(glyphIndex, p, length);
                        break;
                    case 8:
                        res = new GlyphImageData8(glyphIndex, p);
                        break;
                    case 9:
                        res = new GlyphImageData9(glyphIndex, p);
                        break;
                    case 17:
                        res = new GlyphImageData17(glyphIndex, p);
                        break;
                    case 18:
                        res = new GlyphImageData18(glyphIndex, p);
                        break;
                    case 19:
                        res = new GlyphImageData19(glyphIndex, p);
                        break;
                    // For an unknown format, if the error call returns, a bare record is kept that
                    // has zero length and writes nothing, so it keeps its glyph index without
                    // shifting any offsets.
                    default:
                        Err.IncorrectDTImageDataFormat(_imageFormat);
                        res = new GlyphImageData(glyphIndex);
                        break;
                }
                return res;
            }
            #endregion
        }

        #region Image data records

        /// <summary>
        /// Base record holding only the glyph index. In every subclass GetDataLength must equal the
        /// bytes Serialize writes, because the index writers advance the data offset by
        /// GetDataLength while the table writer emits Serialize's output.
        /// </summary>
        internal class GlyphImageData
        {
            private readonly ushort _glyphIndex;

            internal GlyphImageData(int glyphIndex)
            {
                // The index is stored in 16 bits, matching the glyph ID fields it is written to.
                _glyphIndex = (ushort)glyphIndex;
            }
            internal virtual int GetDataLength()
            {
                return 0;
            }
            internal virtual void Serialize(FontWriter fw)
            {
            }
            #region Properties

            public ushort GlyphIndex
            {
                get { return _glyphIndex; }
            }
            public virtual int Format
            {
                get { return 0; }
            }
            public virtual byte[] BinaryData
            {
                get { return null; }
            }
            public virtual TU.SmallGlyphMetrics SmallMetrics
            {
                get { return null; }
            }
            public virtual TU.BigGlyphMetrics BigMetrics
            {
                get { return null; }
            }
            public virtual GlyphComponent[] Components
            {
                get { return null; }
            }
            #endregion
        }

        /// <summary>
        /// Small metrics (5 bytes) followed by bitmap bytes; length covers the whole record as the
        /// index gives it, so the bitmap gets length - 5 bytes, e.g. 32 bytes of a 37-byte record.
        /// </summary>
        internal class GlyphImageData1 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData1(int glyphIndex, byte* p, int length)
                : base(glyphIndex)
            {
                _sgm = new TU.SmallGlyphMetrics(p); // 5 bytes
                p += 5;
                length -= 5;
                _imageData = U.ReadBytes(p, length);
            }
            internal override int GetDataLength()
            {
                return 5 + _imageData.Length;
            }
            internal override void Serialize(FontWriter fw)
            {
                _sgm.Serialize(fw);
                fw.WriteDATA(_imageData);
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 1; }
            }
            public override TU.SmallGlyphMetrics SmallMetrics
            {
                get { return _sgm; }
            }
            public override byte[] BinaryData
            {
                get { return _imageData; }
            }
            #endregion
            #region Fields

            private readonly TU.SmallGlyphMetrics _sgm;
            private readonly byte[] _imageData;

            #endregion
        }

        /// <summary>
        /// Same layout and handling as GlyphImageData1; only the reported Format differs.
        /// </summary>
        internal class GlyphImageData2 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData2(int glyphIndex, byte* p, int length)
                : base(glyphIndex)
            {
                _sgm = new TU.SmallGlyphMetrics(p); // 5 bytes
                p += 5;
                length -= 5;
                _imageData = U.ReadBytes(p, length);
            }
            internal override int GetDataLength()
            {
                return 5 + _imageData.Length;
            }
            internal override void Serialize(FontWriter fw)
            {
                _sgm.Serialize(fw);
                fw.WriteDATA(_imageData);
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 2; }
            }
            public override TU.SmallGlyphMetrics SmallMetrics
            {
                get { return _sgm; }
            }
            public override byte[] BinaryData
            {
                get { return _imageData; }
            }
            #endregion
            #region Fields

            private readonly TU.SmallGlyphMetrics _sgm;
            private readonly byte[] _imageData;

            #endregion
        }
        /// <summary>
        /// Bitmap bytes only, with no metrics header, so the record length equals the byte count.
        /// </summary>
        internal class GlyphImageData5 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData5(int glyphIndex, byte* p, int length)
                : base(glyphIndex)
            {
                _imageData = U.ReadBytes(p, length);
            }
            internal override int GetDataLength()
            {
                return _imageData.Length;
            }
            internal override void Serialize(FontWriter fw)
            {
                fw.WriteDATA(_imageData);
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 5; }
            }
            public override byte[] BinaryData
            {
                get { return _imageData; }
            }
            #endregion
            #region Fields

            private readonly byte[] _imageData;

            #endregion
        }

        /// <summary>
        /// Big metrics (8 bytes) followed by bitmap bytes; length covers both, so the bitmap gets
        /// length - 8 bytes.
        /// </summary>
        internal class GlyphImageData6 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData6(int glyphIndex, byte* p, int length)
                : base(glyphIndex)
            {
                _bgm = new TU.BigGlyphMetrics(p); // 8 bytes
                p += 8;
                length -= 8;
                _imageData = U.ReadBytes(p, length);
            }
            internal override int GetDataLength()
            {
                return 8 + _imageData.Length;
            }
            internal override void Serialize(FontWriter fw)
            {
                _bgm.Serialize(fw);
                fw.WriteDATA(_imageData);
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 6; }
            }
            public override TU.BigGlyphMetrics BigMetrics
            {
                get { return _bgm; }
            }
            public override byte[] BinaryData
            {
                get { return _imageData; }
            }
            #endregion
            #region Fields

            private readonly TU.BigGlyphMetrics _bgm;
            private readonly byte[] _imageData;

            #endregion
        }
        /// <summary>
        /// Same layout and handling as GlyphImageData6; only the reported Format differs.
        /// </summary>
        internal class GlyphImageData7 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData7(int glyphIndex, byte* p, int length)
                : base(glyphIndex)
            {
                _bgm = new TU.BigGlyphMetrics(p); // 8 bytes
                p += 8;
                length -= 8;
                _imageData = U.ReadBytes(p, length);
            }
            internal override int GetDataLength()
            {
                return 8 + _imageData.Length;
            }
            internal override void Serialize(FontWriter fw)
            {
                _bgm.Serialize(fw);
                fw.WriteDATA(_imageData);
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 7; }
            }
            public override TU.BigGlyphMetrics BigMetrics
            {
                get { return _bgm; }
            }
            public override byte[] BinaryData
            {
                get { return _imageData; }
            }
            #endregion
            #region Fields

            private readonly TU.BigGlyphMetrics _bgm;
            private readonly byte[] _imageData;

            #endregion
        }

        /// <summary>
        /// Composite record: small metrics, one pad byte, a 2-byte component count, then 4-byte
        /// components. Its size comes from the count, e.g. 3 components give 5 + 1 + 2 + 12 = 20
        /// bytes.
        /// </summary>
        internal class GlyphImageData8 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData8(int glyphIndex, byte* p)
                : base(glyphIndex)
            {
                _sgm = new TU.SmallGlyphMetrics(p); // 5 bytes
                p += 5;
                // skip 1 byte padding
                int count = BE.ReadUSHORT_Int(p + 1);
                _components = new GlyphComponent[count];  
                // p was left after the metrics, so 3 bytes cover the pad byte and the count and
                // reach the first component.
                p += 3; // skip 3 bytes of the above
                for (int i = 0; i < count; i++)
                {
                    _components[i] = new GlyphComponent(ref p);
                }
            }
            internal override int GetDataLength()
            {
                return _components.Length * GlyphComponent.Size + 5 + 1/*pad*/ + 2/*ncomp*/;
            }
            internal override void Serialize(FontWriter fw)
            {
                _sgm.Serialize(fw);
                fw.WriteBYTE(0);    // padding
                int count = _components.Length;
                fw.WriteInt_USHORT(count);  // NumComponents
                for (int i = 0; i < count; i++)
                {
                    _components[i].Serialize(fw);
                }
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 8; }
            }
            public override TU.SmallGlyphMetrics SmallMetrics
            {
                get { return _sgm; }
            }
            public override GlyphComponent[] Components
            {
                get { return _components; }
            }
            #endregion
            #region Fields

            private readonly TU.SmallGlyphMetrics _sgm;
            private readonly GlyphComponent[] _components;

            #endregion
        }

        /// <summary>
        /// Composite record with big metrics: 8 bytes of metrics, a 2-byte count and 4-byte
        /// components, e.g. 2 components give 8 + 2 + 8 = 18 bytes.
        /// </summary>
        internal class GlyphImageData9 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData9(int glyphIndex, byte* p)
                : base(glyphIndex)
            {
                _bgm = new TU.BigGlyphMetrics(p); // 8 bytes
                p += 8;
                int count = BE.ReadUSHORT_Int(p);
                _components = new GlyphComponent[count];
                p += 2; // skip 2 bytes of the above
                for (int i = 0; i < count; i++)
                {
                    _components[i] = new GlyphComponent(ref p);
                }
            }
            internal override int GetDataLength()
            {
                return _components.Length * GlyphComponent.Size + 8 + 2/*ncomp*/;
            }
            internal override void Serialize(FontWriter fw)
            {
                _bgm.Serialize(fw);
                int count = _components.Length;
                fw.WriteInt_USHORT(count);  // NumComponents
                for (int i = 0; i < count; i++)
                {
                    _components[i].Serialize(fw);
                }
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 9; }
            }
            public override TU.BigGlyphMetrics BigMetrics
            {
                get { return _bgm; }
            }
            public override GlyphComponent[] Components
            {
                get { return _components; }
            }
            #endregion
            #region Fields

            private readonly TU.BigGlyphMetrics _bgm;
            private readonly GlyphComponent[] _components;

            #endregion
        }

        /// <summary>
        /// One 4-byte part of a composite: the part's glyph ID and signed one-byte x and y offsets.
        /// AppendComponentGlyphIDs follows GlyphCode so the parts stay in a subset.
        /// </summary>
        internal struct GlyphComponent
        {
            internal const int Size = 4;
            private readonly ushort _glyphCode;
            private readonly sbyte _xOffset;
            private readonly sbyte _yOffset;
            /// <summary>
            /// Advances p by Size so the composite records can read their components one after
            /// another in a loop.
            /// </summary>
            internal unsafe GlyphComponent(ref byte* p)
            {
                _glyphCode = BE.ReadUSHORT(p);
                _xOffset = (sbyte)*(p+2);
                _yOffset = (sbyte)*(p+3);
                p += Size;
            }
            internal void Serialize(FontWriter fw)
            {
                fw.WriteUSHORT(_glyphCode);
                fw.WriteSBYTE(_xOffset);
                fw.WriteSBYTE(_yOffset);
            }
            public ushort GlyphCode
            {
                get { return _glyphCode; }
            }
            public sbyte XOffset
            {
                get { return _xOffset; }
            }
            public sbyte YOffset
            {
                get { return _yOffset; }
            }
        }

        /// <summary>
        /// Small metrics, a 4-byte data length, then that many bytes; the length the index gives is
        /// not used, and e.g. 100 data bytes make a 109-byte record.
        /// </summary>
        internal class GlyphImageData17 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData17(int glyphIndex, byte* p)
                : base(glyphIndex)
            {
                _sgm = new TU.SmallGlyphMetrics(p);
                p += 5;
                int length = BE.ReadLONG(p);
                _imageData = U.ReadBytes(p + 4, length);
            }

            internal override int GetDataLength()
            {
                return 5 + 4 + _imageData.Length;
            }

            internal override void Serialize(FontWriter fw)
            {
                _sgm.Serialize(fw);
                // The length field is written from the array, so it always matches the bytes that
                // follow.
                fw.WriteLONG(_imageData.Length);
                fw.WriteDATA(_imageData);
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 17; }
            }
            public override TU.SmallGlyphMetrics SmallMetrics
            {
                get { return _sgm; }
            }
            public override byte[] BinaryData
            {
                get { return _imageData; }
            }
            #endregion
            #region Fields

            private readonly TU.SmallGlyphMetrics _sgm;
            private readonly byte[] _imageData;

            #endregion
        }

        /// <summary>
        /// Big metrics, a 4-byte data length, then the bytes; e.g. 100 data bytes make a 112-byte
        /// record.
        /// </summary>
        internal class GlyphImageData18 : GlyphImageData
        {
            #region Construction and serialization

            internal unsafe GlyphImageData18(int glyphIndex, byte* p)
                : base(glyphIndex)
            {
                _bgm = new TU.BigGlyphMetrics(p);
                p += 8;
                int length = BE.ReadLONG(p);
                _imageData = U.ReadBytes(p + 4, length);
            }

            internal override int GetDataLength()
            {
                return 8 + 4 + _imageData.Length;
            }

            internal override void Serialize(FontWriter fw)
            {
                _bgm.Serialize(fw);
                fw.WriteLONG(_imageData.Length);
                fw.WriteDATA(_imageData);
            }
            #endregion

            #region Properties

            public override int Format
            {
                get { return 18; }
            }
            public override TU.BigGlyphMetrics BigMetrics
            {
                get { return _bgm; }
            }
            public override byte[] BinaryData
            {
                get { return _imageData; }
            }
            #endregion
            #region Fields

            private readonly TU.BigGlyphMetrics _bgm;
            private readonly byte[] _imageData;

            #endregion
        }

        /// <summary>
        /// Only a 4-byte data length and the bytes, with no metrics; e.g. 100 data bytes make a
        /// 104-byte record.
        /// </summary>
        internal class GlyphImageData19 : GlyphImageData
        {
            internal unsafe GlyphImageData19(int glyphIndex, byte* p)
                : base(glyphIndex)
            {
                int length = BE.ReadLONG(p);
                _imageData = U.ReadBytes(p + 4, length);
            }

            internal override int GetDataLength()
            {
                return _imageData.Length + 4;
            }
            internal override void Serialize(FontWriter fw)
            {
                fw.WriteLONG(_imageData.Length);
                fw.WriteDATA(_imageData);
            }
            
            public override int Format
            {
                get { return 19; }
            }
            public override byte[] BinaryData
            {
                get { return _imageData; }
            }

            #region Fields

            private readonly byte[] _imageData;

            #endregion
        }
        #endregion
    }
}

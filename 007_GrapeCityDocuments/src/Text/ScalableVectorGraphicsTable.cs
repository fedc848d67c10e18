/*
 * Parses an SVG font table from a raw big-endian buffer into document entries, each holding a
 * glyph ID range and its own copy of the SVG document bytes. Serialize writes the table back,
 * optionally keeping only the entries whose range touches a given glyph set, and recomputes every
 * offset.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    internal unsafe class ScalableVectorGraphicsTable : IFontTable
    {
        public class DocumentEntry
        {
            private readonly byte[] _svgDocument;
            private readonly ushort _startGlyphID;
            private readonly ushort _endGlyphID;

            /// <summary>
            /// Reads one 12-byte record: start glyph, end glyph, offset and length. It copies the
            /// document from pBase plus the offset, so offsets count from the document list start.
            /// Advancing the ref pointer by 12 is what moves the caller's loop to the next record.
            /// </summary>
            internal DocumentEntry(ref byte* p, byte* pBase)
            {
                _startGlyphID = BE.ReadUSHORT(p);
                _endGlyphID = BE.ReadUSHORT(p + 2);
                var offset = BE.ReadLONG(p + 4);
                var length = BE.ReadLONG(p + 8);
                _svgDocument = U.ReadBytes(pBase + offset, length);

                p += 12;
            }

            public byte[] SvgDocument => _svgDocument;
            public ushort StartGlyphID => _startGlyphID;
            public ushort EndGlyphID => _endGlyphID;
        }

        private readonly DocumentEntry[] _documentEntries;

        internal ScalableVectorGraphicsTable(byte* p)
        {
            // The LONG at byte 2 is the offset from the table start to the document list, so p now
            // points at the list's count.
            p += BE.ReadLONG(p + 2);

            int count = BE.ReadUSHORT_Int(p);
            _documentEntries = new DocumentEntry[count];

            var pBase2 = p;
            p += 2;
            for (int i = 0; i < count; i++)
            {
                _documentEntries[i] = new DocumentEntry(ref p, pBase2);
            }
        }

        internal bool Serialize(FontWriter fw, List<TableRec> tables, HashSet<ushort> glyphIDs)
        {
            var count = _documentEntries.Length;

            var list = new List<DocumentEntry>(count);

            for (int i = 0; i < count; i++)
            {
                var de = _documentEntries[i];

                // A null set keeps every entry. Otherwise an entry is kept if any glyph in its
                // inclusive range is in the set, and kept entries stay in their original order.
                if (glyphIDs == null)
                    list.Add(de);
                else
                {
                    bool add = false;
                    for (ushort id = de.StartGlyphID; id <= de.EndGlyphID; id++)
                    {
                        if (glyphIDs.Contains(id))
                        {
                            add = true; break;
                        }
                    }
                    if (add)
                        list.Add(de);
                }
            }

            count = list.Count;
            // When no entry is kept, nothing is written and no record is added, so the caller can
            // drop the table.
            if (count == 0)
                return false;

            var rec = new TableRec
            {
                Tag = TableTag.SVG,
                Offset = fw.NextPosition
            };
            fw.WriteUSHORT(0);
            // The header is version 0, then offset 10 to the document list (the 2-byte version
            // plus two 4-byte fields), then a zero field.
            fw.WriteLONG(2 + 8);
            fw.WriteLONG(0);

            // Documents start after the count and the 12-byte records. For example, with 3 entries
            // the first document sits at 3*12+2 = 38 from the list start, and each next one
            // follows at the previous offset plus its length.
            int offset = count * 12 + 2;
            fw.WriteInt_USHORT(count);

            for (int i = 0; i < count; i++)
            {
                var de = list[i];
                fw.WriteUSHORT(de.StartGlyphID);
                fw.WriteUSHORT(de.EndGlyphID);
                fw.WriteLONG(offset);
                int length = de.SvgDocument.Length;
                fw.WriteLONG(length);
                offset += length;
            }
            for (int i = 0; i < count; i++)
            {
                fw.WriteDATA(list[i].SvgDocument);
            }

            rec.Length = fw.NextPosition - rec.Offset;
            tables.Add(rec);
            fw.PadToFourBytePosition();

            return true;
        }

        public DocumentEntry[] DocumentEntries => _documentEntries;
    }
}

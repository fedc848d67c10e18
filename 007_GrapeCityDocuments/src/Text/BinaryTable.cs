/*
 * Keeps a font table as raw bytes, taken from a byte array or from a pointer and length, and
 * writes them back unchanged. Serialize records the tag, offset and length in a TableRec for the
 * caller's list.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    class BinaryTable : IFontTable
    {
        readonly TableTag _tableTag;

        internal BinaryTable(byte[] bytes, TableTag tableTag)
        {
            BinaryData = bytes;
            _tableTag = tableTag;
        }

        internal unsafe BinaryTable(byte* p, int length, TableTag tableTag)
        {
            BinaryData = U.ReadBytes(p, length);
            _tableTag = tableTag;
        }

        internal byte[] BinaryData { get; }

        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            var rec = new TableRec()
            {
                Tag = _tableTag,
                Offset = fw.NextPosition,
            };

            fw.WriteDATA(BinaryData);
            rec.Length = fw.NextPosition - rec.Offset;

            tables.Add(rec);
            // Padding comes after Length is measured, so Length excludes the pad bytes.
            fw.PadToFourBytePosition();
        }
    }
}

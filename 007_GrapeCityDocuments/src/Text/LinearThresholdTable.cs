/*
 * Reads the 'LTSH' table, a glyph count at offset 2 followed by one byte per glyph from offset 4,
 * and writes it back. The table is written as version 0, the count, the bytes, and padding after
 * the recorded length of 4 + count.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class LinearThresholdTable : IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly byte[] _yPels;

        //@C1IgnoreNamespace
        internal unsafe LinearThresholdTable(byte* p)
        {
            int numGlyphs = BE.ReadUSHORT_Int(p + 2);
            _yPels = U.ReadBytes(p + 4, numGlyphs);
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            var tbl = new TableRec { Tag = TableTag.LTSH, Offset = fw.NextPosition };
            int numGlyphs = _yPels.Length;
            fw.EnsureExtraSpace(numGlyphs + 4);
            fw.WriteUSHORT(0);
            // The count is taken from the array length, so the header always matches the number of
            // bytes written.
            fw.WriteInt_USHORT(numGlyphs);
            fw.WriteDATA(_yPels);
            tbl.Length = fw.NextPosition - tbl.Offset;
            tables.Add(tbl);
            fw.PadToFourBytePosition();
        }

        //@C1IgnoreExcess
        public byte[] YPels
        {
            get 
            { 
                return _yPels;
            }
        }
    }
}

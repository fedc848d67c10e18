/*
 * Holds an OpenType cvt table as an array of signed 16-bit values decoded from big-endian bytes,
 * and writes them back as a cvt table record.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    internal class CvtTable : IFontTable
    {
        internal unsafe CvtTable(byte[] bytes)
        {
            // Each value takes two bytes, so an odd trailing byte is ignored.
            var len = bytes.Length >> 1;
            var shorts = new short[len];
            fixed (short* ds = shorts)
            {
                fixed (byte* sb = bytes)
                {
                    BE.ReadSHORTs(sb, (byte*)ds, len);
                }
            }
            Values = shorts;
        }

        internal unsafe CvtTable(byte* p, int length)
        {
            // length arrives in bytes and becomes a count of 16-bit values.
            length >>= 1;

            var shorts = new short[length];
            fixed (short* ds = shorts)
            {
                BE.ReadSHORTs(p, (byte*)ds, length);
            }
            Values = shorts;
        }

        internal short[] Values { get; }

        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            var table = new TableRec
            {
                Tag = TableTag.cvt,
                Offset = fw.NextPosition,
            };

            fw.WriteDATA(this.Values);

            // Length is recorded before padding, so it excludes the pad bytes added to reach a
            // four-byte boundary.
            table.Length = fw.NextPosition - table.Offset;
            tables.Add(table);

            fw.PadToFourBytePosition();
        }
    }
}

/*
 * Reads the 'hdmx' table into a list of device records and writes it back. Each record holds a
 * pixel size, a maximum width and one width byte per glyph. The constructor walks records using
 * the stride declared in the header. Serialize recomputes that stride from a glyph count, writes
 * every record and pads each one to four bytes.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class HorizontalDeviceMetricsTable : IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly DeviceRecord[] _records;

        //@C1IgnoreExcess
        public class DeviceRecord
        {
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private readonly byte[] _widths;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private readonly byte _pixelSize;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private readonly byte _maxWidth;

            //@C1IgnoreNamespace
            internal unsafe DeviceRecord(byte* p, int numGlyphs)
            {
                // Record layout: byte 0 is the pixel size, byte 1 is the maximum width, and
                // numGlyphs width bytes follow from byte 2.
                _pixelSize = *p;
                _maxWidth = p[1];
                _widths = U.ReadBytes(p + 2, numGlyphs);
            }

            //@C1IgnoreExcess
            public byte PixelSize
            {
                get 
                { 
                    return _pixelSize;
                }
            }

            //@C1IgnoreExcess
            public byte MaxWidth
            {
                get 
                { 
                    return _maxWidth;
                }
            }

            //@C1IgnoreExcess
            public byte[] Widths
            {
                get 
                {
                    return _widths;
                }
            }
        }

        //@C1IgnoreNamespace
        internal unsafe HorizontalDeviceMetricsTable(byte* p, int numGlyphs)
        {
            // The value at offset 2, the record count, is what sizes the array and bounds the loop
            // below. The 16-bit field at offset 0 is not read.
            int version = BE.ReadSHORT_Int(p + 2);
            // The record size is read as a signed 32-bit value. When the high bit is set, only the
            // low 16 bits are kept; for example, 0xFFFF0024 becomes 0x24, which is 36.
            int sizeDeviceRecord = BE.ReadLONG(p + 4);
            if (sizeDeviceRecord < 0)
                sizeDeviceRecord &= 0xffff;

            // Records start right after the 8-byte header.
            p += 8;
            _records = new DeviceRecord[version];
            for (int i = 0; i < version; i++)
            {
                _records[i] = new DeviceRecord(p, numGlyphs);
                // Advancing by the declared size rather than 2 + numGlyphs steps over any padding
                // at the end of each record.
                p += sizeDeviceRecord;
            }
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables, int numGlyphs)
        {
            var tbl = new TableRec { Tag = TableTag.hdmx, Offset = fw.NextPosition };
            int length = _records.Length;
            // The record size is rounded up to a multiple of four. Example: 5 glyphs give 5 + 2 =
            // 7, plus 3 is 10, and masking off the low two bits gives 8.
            int sizeDeviceRecord = (numGlyphs + 2 + 3) & ~3;

            fw.EnsureExtraSpace(sizeDeviceRecord * length + 8);
            // The header is written as version 0, then the record count, then the 32-bit record
            // size: 8 bytes in all, matching the reserved space.
            fw.WriteUSHORT(0);
            fw.WriteInt_SHORT(length);
            fw.WriteLONG(sizeDeviceRecord);
            for (int i = 0; i < length; i++)
            {
                var deviceRecord = _records[i];
                fw.WriteBYTE(deviceRecord.PixelSize);
                fw.WriteBYTE(deviceRecord.MaxWidth);
                // The width bytes come from the parsed array, while the header's record size comes
                // from the numGlyphs argument. The two agree only when the caller passes the same
                // glyph count that was used when parsing.
                fw.WriteDATA(deviceRecord.Widths);
                // Padding each record brings it up to the rounded sizeDeviceRecord. Because the
                // header is 8 bytes, the table ends aligned when it started aligned, and no pad
                // follows the length.
                fw.PadToFourBytePosition();
            }
            tbl.Length = fw.NextPosition - tbl.Offset;
            tables.Add(tbl);
        }

        //@C1IgnoreExcess
        public DeviceRecord[] Records
        {
            get
            {
                return _records;
            }
        }
    }
}

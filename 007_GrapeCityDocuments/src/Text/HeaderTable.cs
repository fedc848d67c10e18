/*
 * Reads a font's 'head' table from big-endian bytes into read-only fields and writes it back
 * through a FontWriter. The constructor reads each field at a fixed byte offset. Serialize emits
 * the same 54-byte layout in the same order. It writes constants in place of the fields that were
 * not read: version, checkSumAdjustment, magic number, fontDirectionHint and glyphDataFormat. It
 * then adds the table's offset and unpadded length to the caller's table list and pads the writer
 * to a four-byte boundary. The properties return the parsed values, plus a bounding-box width and
 * height derived from the extents.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class HeaderTable : IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly int _fontRevision;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _flags;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _unitsPerEm;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly DateTime _created;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly DateTime _modified;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _xMin;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _yMin;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _xMax;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _yMax;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _macStyle;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _lowestRecPpem;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly bool _longOffsets;

        //@C1IgnoreNamespace
        internal unsafe HeaderTable(byte* p)
        {
            // Offset 4 skips the 4-byte version field. Bytes 8 to 15 (checkSumAdjustment and magic
            // number) are never read, which is why the next read jumps to offset 16.
            _fontRevision = BE.ReadLONG(p + 4);
            _flags = BE.ReadUSHORT(p + 16);
            _unitsPerEm = BE.ReadUSHORT(p + 18);
            _created = BE.ReadLONGDATETIME(p + 20);
            _modified = BE.ReadLONGDATETIME(p + 28);
            _xMin = BE.ReadSHORT(p + 36);
            _yMin = BE.ReadSHORT(p + 38);
            _xMax = BE.ReadSHORT(p + 40);
            _yMax = BE.ReadSHORT(p + 42);
            _macStyle = BE.ReadUSHORT(p + 44);
            _lowestRecPpem = BE.ReadUSHORT(p + 46);
            // indexToLocFormat is read as an integer, and only the value 1 gives true. Zero or any
            // other value is treated as short offsets. This matches the meaning of LocaTable's
            // longOffsets argument.
            _longOffsets = BE.ReadUSHORT_Int(p + 50) == 1;
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            // The start position is captured before any byte is written, so the table length can
            // later be found as the difference between the writer's end and start positions.
            var tbl = new TableRec { Tag = TableTag.head, Offset = fw.NextPosition };

            // The write order must mirror the read offsets: 4+4+4+4 bytes bring the writer to
            // offset 16 for flags, and the table ends at 54 after glyphDataFormat. Reordering or
            // dropping a write shifts every later field.
            fw.WriteULONG(0x00010000u);                 // version 1.0
            fw.WriteLONG(_fontRevision);                // Fixed 16,16
            // The source font's checkSumAdjustment is not kept. Zero is written in its place.
            fw.WriteLONG(0);                            // checkSumAdjustment
            fw.WriteLONG(0x5F0F3CF5);                   // magicNumber
            fw.WriteUSHORT(_flags);                     // flags
            fw.WriteUSHORT(_unitsPerEm);                // unitsPerEm
            fw.WriteLONGDATETIME(_created);             // created
            fw.WriteLONGDATETIME(_modified);            // modified
            fw.WriteSHORT(_xMin);                       // xmin
            fw.WriteSHORT(_yMin);                       // ymin
            fw.WriteSHORT(_xMax);                       // xmax
            fw.WriteSHORT(_yMax);                       // ymax
            fw.WriteUSHORT(_macStyle);                  // macStyle
            fw.WriteUSHORT(_lowestRecPpem);             // lowestRecPpem
            // fontDirectionHint is not parsed, so 2 is written regardless of what the source table
            // held.
            fw.WriteSHORT(2);                           // fontDirectionHint
            fw.WriteInt_SHORT(_longOffsets ? 1 : 0);    // indexToLocFormat
            fw.WriteSHORT(0);                           // glyphDataFormat
            // The length is taken before padding, so it records the table's own 54 bytes and
            // excludes the pad bytes.
            tbl.Length = fw.NextPosition - tbl.Offset;
            tables.Add(tbl);
            // Padding comes after the length is recorded, so the next table starts on a four-byte
            // boundary without inflating this table's length.
            fw.PadToFourBytePosition();
        }

        //@C1IgnoreExcess
        public int FontRevision
        {
            get
            {
                return _fontRevision;
            }
        }

        //@C1IgnoreExcess
        public int Flags
        {
            get 
            {
                return _flags;
            }
        }

        //@C1IgnoreExcess
        public ushort UnitsPerEm
        {
            get 
            {
                return _unitsPerEm;
            }
        }

        //@C1IgnoreExcess
        public DateTime Created
        {
            get 
            { 
                return _created;
            }
        }

        //@C1IgnoreExcess
        public DateTime Modified
        {
            get 
            { 
                return _modified;
            }
        }

        //@C1IgnoreExcess
        public short BoundingBoxWidth
        {
            get
            { 
                // Example: xMin -100 and xMax 1000 give 1100. The cast back to short wraps when
                // the difference exceeds 32767; for instance, xMin -20000 and xMax 20000 give
                // 40000, which becomes negative.
                return (short)(_xMax - _xMin);
            }
        }

        //@C1IgnoreExcess
        public short BoundingBoxHeight
        {
            get
            { 
                // Example: yMin -250 and yMax 900 give 1150. The same short wraparound applies as
                // for the width.
                return (short)(_yMax - _yMin);
            }
        }

        //@C1IgnoreExcess
        public short XMin
        {
            get 
            {
                return _xMin;
            }
        }

        //@C1IgnoreExcess
        public short YMin
        {
            get 
            {
                return _yMin;
            }
        }

        //@C1IgnoreExcess
        public short XMax
        {
            get 
            { 
                return _xMax;
            }
        }

        //@C1IgnoreExcess
        public short YMax
        {
            get 
            { 
                return _yMax;
            }
        }

        //@C1IgnoreExcess
        public int MacStyle
        {
            get 
            { 
                return _macStyle;
            }
        }

        //@C1IgnoreExcess
        public ushort LowestRecPpem
        {
            get 
            { 
                return _lowestRecPpem;
            }
        }

        //@C1IgnoreExcess
        public bool LongOffsets
        {
            get 
            { 
                return _longOffsets;
            }
        }
    }
}

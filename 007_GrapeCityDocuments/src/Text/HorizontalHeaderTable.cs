/*
 * Reads the 'hhea' table from big-endian bytes and writes it back as a 36-byte block. It covers
 * line metrics, horizontal extremes, caret slope and offset, and the count of full horizontal
 * metric entries. The reserved fields and metricDataFormat are skipped when parsing and written as
 * zeros. Serialize then adds the table's offset and unpadded length to the caller's list and pads
 * the writer to four bytes.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class HorizontalHeaderTable : IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _ascender;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _descender;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _lineGap;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _advanceWidthMax;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _minLeftSideBearing;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _minRightSideBearing;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _xMaxExtent;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _caretSlopeRise;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _caretSlopeRun;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly short _caretOffset;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly ushort _numberOfHMetrics;

        //@C1IgnoreNamespace
        internal unsafe HorizontalHeaderTable(byte* p)
        {
            // Offset 4 skips the 4-byte version field. The fields that follow are read in layout
            // order, two bytes apart.
            _ascender = BE.ReadSHORT(p + 4);
            _descender = BE.ReadSHORT(p + 6);
            _lineGap = BE.ReadSHORT(p + 8);
            _advanceWidthMax = BE.ReadUSHORT(p + 10);
            _minLeftSideBearing = BE.ReadSHORT(p + 12);
            _minRightSideBearing = BE.ReadSHORT(p + 14);
            _xMaxExtent = BE.ReadSHORT(p + 16);
            _caretSlopeRise = BE.ReadSHORT(p + 18);
            _caretSlopeRun = BE.ReadSHORT(p + 20);
            _caretOffset = BE.ReadSHORT(p + 22);
            // Bytes 24 to 33 hold reserved words and metricDataFormat and are skipped, so the last
            // field is read at offset 34.
            _numberOfHMetrics = BE.ReadUSHORT(p + 34);
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            var tbl = new TableRec { Tag = TableTag.hhea, Offset = fw.NextPosition };
            // 36 bytes is the whole table: 4 for version, 2 each for the ten metric fields up to
            // caretOffset, 8 reserved, 2 for metricDataFormat and 2 for the metrics count.
            fw.EnsureExtraSpace(36);

            // The two words form the fixed-point version 1.0 (0x00010000). The version in the
            // source table is not kept.
            fw.WriteUSHORT(1);
            fw.WriteUSHORT(0);

            fw.WriteSHORT(_ascender);    // ascender
            fw.WriteSHORT(_descender);   // descender
            fw.WriteSHORT(_lineGap);   // lineGap

            fw.WriteUSHORT(_advanceWidthMax);   // advanceWidthMax
            fw.WriteSHORT(_minLeftSideBearing);   // minLeftSideBearing
            fw.WriteSHORT(_minRightSideBearing);   // minRightSideBearing
            fw.WriteSHORT(_xMaxExtent);    // xMaxExtent
            fw.WriteSHORT(_caretSlopeRise);   // caretSlopeRise
            fw.WriteSHORT(_caretSlopeRun);   // caretSlopeRun
            fw.WriteSHORT(_caretOffset);    // caretOffset
            // The two 32-bit zeros cover the reserved bytes 24 to 31, keeping metricDataFormat at
            // offset 32 and the count at offset 34, as the constructor expects.
            fw.WriteULONG(0);   // (reserved)
            fw.WriteULONG(0);   // (reserved)
            fw.WriteUSHORT(0);    // metricDataFormat
            // This count tells how many leading 'hmtx' entries carry both an advance and a
            // bearing. It corresponds to the numberOfHMetrics argument of HorizontalMetricsTable,
            // whose GetAdvanceWidth reuses the last advance for later glyphs.
            fw.WriteUSHORT(_numberOfHMetrics);    // numOfLongHorMetrics
            
            // The length is recorded before padding, so it is 36.
            tbl.Length = fw.NextPosition - tbl.Offset;
            tables.Add(tbl);
            fw.PadToFourBytePosition();
        }

        //@C1IgnoreExcess
        public short Ascender
        {
            get
            {
                return _ascender;
            }
        }

        //@C1IgnoreExcess
        public short Descender
        {
            get
            {
                return _descender;
            }
        }

        //@C1IgnoreExcess
        public short LineGap 
        {
            get 
            { 
                return _lineGap;
            }
        }

        //@C1IgnoreExcess
        public int AdvanceWidthMax
        {
            get 
            { 
                return _advanceWidthMax;
            }
        }

        //@C1IgnoreExcess
        public short MinLeftSideBearing 
        { 
            get 
            { 
                return _minLeftSideBearing;
            }
        }

        //@C1IgnoreExcess
        public short MinRightSideBearing 
        {
            get 
            { 
                return _minRightSideBearing;
            }
        }

        //@C1IgnoreExcess
        public short XMaxExtent 
        { 
            get 
            { 
                return _xMaxExtent;
            }
        }

        //@C1IgnoreExcess
        public short CaretSlopeRise 
        { 
            get 
            {
                return _caretSlopeRise;
            }
        }

        //@C1IgnoreExcess
        public short CaretSlopeRun 
        { 
            get 
            { 
                return _caretSlopeRun;
            }
        }

        //@C1IgnoreExcess
        public short CaretOffset 
        { 
            get 
            { 
                return _caretOffset;
            }
        }

        //@C1IgnoreExcess
        public ushort NumberOfHMetrics 
        { 
            get 
            { 
                return _numberOfHMetrics;
            }
        }
    }
}

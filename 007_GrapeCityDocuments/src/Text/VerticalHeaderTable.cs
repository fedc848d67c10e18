using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    // https://docs.microsoft.com/en-us/typography/opentype/spec/vhea
    internal unsafe class VerticalHeaderTable : IFontTable
    {
        private readonly int _version; //Fixed	Version number of the vertical header table: 0x00010000 for version 1.0.
        private readonly short _vertTypoAscender; //FWORD	Vertical typographic ascender.
        private readonly short _vertTypoDescender; //FWORD	Vertical typographic descender.
        private readonly short _vertTypoLineGap; //FWORD	Vertical typographic line gap.
        private readonly short _advanceHeightMax; //UFWORD	The maximum advance height measurement in FUnits found in the font.
        private readonly short _minTopSideBearing; //FWORD	The minimum top side bearing measurement in FUnits found in the font.
        private readonly short _minBottomSideBearing; //FWORD	The minimum bottom side bearing measurement in FUnits found in the font.
        private readonly short _yMaxExtent; //FWORD	The maximum vertical extent measurement in FUnits found in the font.
        private readonly short _caretSlopeRise; //int16	The value of the caretSlopeRise field divided by the value of the caretSlopeRun field determines the slope angle of the caret.
        private readonly short _caretSlopeRun; //int16	See the caretSlopeRise field.
        private readonly short _caretOffset; //FWORD	Zero for non-slanted fonts, non-zero for slanted fonts.
        private readonly ushort _numOfLongVMetrics; //uint16	The number of advance heights in the vertical metrics (vmtx) table.
        // followed by four reserved int16 fields and metricDataFormat (int16), all set to 0.

        internal VerticalHeaderTable(byte* p)
        {
            // Bytes 24..33 (four reserved fields and metricDataFormat) are skipped.
            // numOfLongVMetrics is the last field, at 34.
            _version = BE.ReadLONG(p);
            _vertTypoAscender = BE.ReadSHORT(p + 4);
            _vertTypoDescender = BE.ReadSHORT(p + 6);
            _vertTypoLineGap = BE.ReadSHORT(p + 8);
            // Read as signed and written back as the same 16 bits. Values above 32767 round-trip
            // but show as negative through AdvanceHeightMax.
            _advanceHeightMax = BE.ReadSHORT(p + 10);
            _minTopSideBearing = BE.ReadSHORT(p + 12);
            _minBottomSideBearing = BE.ReadSHORT(p + 14);
            _yMaxExtent = BE.ReadSHORT(p + 16);
            _caretSlopeRise = BE.ReadSHORT(p + 18);
            _caretSlopeRun = BE.ReadSHORT(p + 20);
            _caretOffset = BE.ReadSHORT(p + 22);
            _numOfLongVMetrics = BE.ReadUSHORT(p + 34);
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            var rec = new TableRec
            {
                Tag = TableTag.vhea,
                Offset = fw.NextPosition
            };

            // Fixed 36 bytes: 4 for version, 20 for the ten int16 fields, 8 reserved, 2 for
            // metricDataFormat and 2 for numOfLongVMetrics.
            fw.EnsureExtraSpace(36);

            fw.WriteLONG(_version);
            fw.WriteSHORT(_vertTypoAscender);
            fw.WriteSHORT(_vertTypoDescender);
            fw.WriteSHORT(_vertTypoLineGap);
            fw.WriteSHORT(_advanceHeightMax);
            fw.WriteSHORT(_minTopSideBearing);
            fw.WriteSHORT(_minBottomSideBearing);
            fw.WriteSHORT(_yMaxExtent);
            fw.WriteSHORT(_caretSlopeRise);
            fw.WriteSHORT(_caretSlopeRun);
            fw.WriteSHORT(_caretOffset);
            // The two zero longs fill the four reserved int16 fields.
            fw.WriteULONG(0);
            fw.WriteULONG(0);
            // metricDataFormat is always written as 0, since it is never read.
            fw.WriteUSHORT(0); // _metricDataFormat
            // Written unchanged. It gives the number of long records in vmtx.
            fw.WriteUSHORT(_numOfLongVMetrics);

            // Length is taken before padding, so pad bytes are not counted.
            rec.Length = fw.NextPosition - rec.Offset;
            tables.Add(rec);
            fw.PadToFourBytePosition();
        }

        public int Version => _version;
        public short VertTypoAscender => _vertTypoAscender;
        public short VertTypoDescender => _vertTypoDescender;
        public short VertTypoLineGap => _vertTypoLineGap;
        public short AdvanceHeightMax => _advanceHeightMax;
        public short MinTopSideBearing => _minTopSideBearing;
        public short MinBottomSideBearing => _minBottomSideBearing;
        public short YMaxExtent => _yMaxExtent;
        public short CaretSlopeRise => _caretSlopeRise;
        public short CaretSlopeRun => _caretSlopeRun;
        public short CaretOffset => _caretOffset;
        public ushort NumOfLongVMetrics => _numOfLongVMetrics;
    }
}

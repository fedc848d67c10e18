using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    // https://learn.microsoft.com/en-us/typography/opentype/spec/vorg
    internal unsafe class VerticalOriginTable : IFontTable
    {

        // Offset	Name	                        Type    	Description
        // 0	    majorVersion	                uint16	    Major version number of the vertical origin table — set to 1.
        // 2	    minorVersion	                uint16	    Minor version number of the vertical origin table — set to 0.
        // 4	    defaultVertOriginY	            int16	    The default vertical origin.
        // 6	    numVertOriginYMetrics	        uint16	    The number of vertical origin measurements. Also the number of records in the vertOriginYMetrics array that follows.
        // 8	    vertOriginYMetricsRecords[]	    Metrics record[]	Array of vertOriginYMetrics records.numVertOriginYMetrics

        // The vertOriginYMetrics array has the following format:
        // Type	        Name	    Description
        // uint16   	glyphIndex	    Glyph index of the glyph.
        // int16    	vertOriginY	    The y coordinate, in font design units, of the glyph’s vertical origin.

        private readonly ushort[] _glyphIndices;
        private readonly short[] _vertOriginYs;
        private readonly short _defaultVertOriginY;
        private readonly int _metricsCount;

        /// <summary>
        /// The version fields at bytes 0..3 are not read. Records are 4 bytes each, starting at
        /// byte 8.
        /// </summary>
        internal VerticalOriginTable(byte* p)
        {
            _defaultVertOriginY = BE.ReadSHORT(p + 4);
            int num = BE.ReadUSHORT_Int(p + 6);
            _metricsCount = num;

            _glyphIndices = new ushort[num];
            _vertOriginYs = new short[num];
            p += 8;


            for (int i = 0; i < num; i++)
            {
                _glyphIndices[i] = BE.ReadUSHORT(p);
                _vertOriginYs[i] = BE.ReadSHORT(p + 2);
                p += 4;
            }

        }

        internal void Serialize(FontWriter fw, List<TableRec> tables, HashSet<ushort> glyphIDs)
        {
            var rec = new TableRec
            {
                Tag = TableTag.VORG,
                Offset = fw.NextPosition
            };
            // Version is always written as 1.0, whatever was read.
            fw.WriteUSHORT(1);
            fw.WriteUSHORT(0);
            fw.WriteSHORT(_defaultVertOriginY);

            int pos1 = fw.NextPosition;
            // The count is not known until the filter has run, so its slot is skipped and patched
            // afterwards.
            fw.NextPosition += 2;

            int count = 0;
            for (int i = 0; i < _metricsCount; i++)
            {
                var id = _glyphIndices[i];
                // A null set keeps every record. Records keep their input order, so a sorted input
                // stays sorted for GetVertOriginY.
                if (glyphIDs == null || glyphIDs.Contains(id))
                {
                    fw.WriteUSHORT(id);
                    fw.WriteSHORT(_vertOriginYs[i]);
                    count++;
                }
            }

            int pos2 = fw.NextPosition;
            fw.NextPosition = pos1;
            fw.WriteInt_USHORT(count);
            fw.NextPosition = pos2;

            // Length is 8 bytes of header plus 4 per kept record.
            rec.Length = fw.NextPosition - rec.Offset;
            tables.Add(rec);
        }

        public short DefaultVertOriginY => _defaultVertOriginY;
        public int MetricsCount => _metricsCount;
        public ushort[] GlyphIndices => _glyphIndices;
        public short[] VertOriginYs => _vertOriginYs;

        /// <summary>
        /// Binary search that relies on _glyphIndices being in ascending order. With duplicates,
        /// any matching record may be returned. A glyph without a record, or an empty table, gets
        /// the default origin.
        /// </summary>
        public short GetVertOriginY(int glyphIndex)
        {
            int left = 0;
            int right = _metricsCount - 1;
            var gis = _glyphIndices;
            while (left <= right)
            {
                int mid = (left + right) >> 1;
                int gi = gis[mid];
                if (gi < glyphIndex)
                {
                    left = mid + 1;
                }
                else if (gi > glyphIndex)
                {
                    right = mid - 1;
                }
                else
                {
                    return _vertOriginYs[mid];
                }
            }
            return _defaultVertOriginY;
        }
    }
}

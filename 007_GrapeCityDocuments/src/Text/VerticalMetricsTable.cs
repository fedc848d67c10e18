using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    // https://docs.microsoft.com/en-us/typography/opentype/spec/vmtx
    internal unsafe class VerticalMetricsTable : IFontTable
    {
        // each metrics record represents 4 bytes
        // vmtx is a series of glyph metrics in two arrays
        //
        // advanceHeights[]	UFWORD, array of advance heights determines how much to advance in writing direction after drawing a glyph while laying out text vertically.
        // topSideBearings[]	FWORD, array of top side bearings (record the top side bearing for glyph indices greater than or equal to numOfLongVerMetrics), which is derived from the bounding box min Y value of the corresponding glyph

        private readonly ushort[] _advanceHeights;
        private readonly short[] _topSideBearings;
        private readonly int _lastVMetricsIndex;

        /// <summary>
        /// A table shorter than the counts claim is accepted. Records beyond length are not read
        /// and stay zero, and Serialize writes them as zeros.
        /// </summary>
        internal VerticalMetricsTable(byte* p,
            int numGlyphs, // number of glyphs in the font
            int numberOfVMetrics, // numOfLongVerMetrics from vhea
            int length // the table length
            )
        {
            _advanceHeights = new ushort[numberOfVMetrics];
            _topSideBearings = new short[numGlyphs];
            _lastVMetricsIndex = numberOfVMetrics - 1;


            // A negative length counts as 0. Each long record is 4 bytes, so length 10 with 5 long
            // metrics reads 2.
            int readableVMetrics = Math.Min(numberOfVMetrics, Math.Max(length, 0) >> 2);
            for (int i = 0; i < readableVMetrics; i++)
            {
                _advanceHeights[i] = BE.ReadUSHORT(p);
                _topSideBearings[i] = BE.ReadSHORT(p + 2);
                p += 4;
            }

            // Caps the trailing side bearings at the bytes left after the long records. numGlyphs
            // 10, 3 long metrics and length 20 give (20 - 12) / 2 + 3 = 7, so glyphs 3..6 are read
            // and 7..9 stay 0.
            numGlyphs = Math.Min(numGlyphs, ((length - (numberOfVMetrics << 2)) >> 1) + numberOfVMetrics);
            for (; numberOfVMetrics < numGlyphs; numberOfVMetrics++)
            {
                _topSideBearings[numberOfVMetrics] = BE.ReadSHORT(p);
                p += 2;
            }
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables, int numGlyphs, int numberOfVMetrics)
        {
            var rec = new TableRec
            {
                Tag = TableTag.vmtx,
                Offset = fw.NextPosition
            };

            // 4 bytes per long record and 2 per trailing side bearing. Neither count may exceed
            // the arrays read in.
            fw.EnsureExtraSpace(numberOfVMetrics * 4 + (numGlyphs - numberOfVMetrics) * 2);

            for (int i = 0; i < numberOfVMetrics; i++)
            {
                fw.WriteUSHORT(_advanceHeights[i]);
                fw.WriteSHORT(_topSideBearings[i]);
            }

            for (; numberOfVMetrics < numGlyphs; numberOfVMetrics++)
            {
                fw.WriteSHORT(_topSideBearings[numberOfVMetrics]);
            }

            rec.Length = fw.NextPosition - rec.Offset;
            tables.Add(rec);
            fw.PadToFourBytePosition();
        }

        public ushort GetAdvanceHeight(int glyphIndex)
        {
            // Glyphs past the last long record share its advance height.
            if (glyphIndex <= _lastVMetricsIndex)
                return _advanceHeights[glyphIndex];
            return _advanceHeights[_lastVMetricsIndex];
        }

        public short GetTopSideBearing(int glyphIndex)
        {
            return _topSideBearings[glyphIndex];
        }
    }
}

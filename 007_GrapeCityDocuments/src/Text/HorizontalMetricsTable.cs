/*
 * Reads the 'hmtx' table into advance widths and left side bearings and writes it back. The first
 * numberOfHMetrics entries are 4-byte advance/bearing pairs, and the remaining glyphs carry only a
 * 2-byte bearing. Both read loops are clamped to the table's byte length, so a table shorter than
 * its declared counts leaves the unread entries at zero. GetAdvanceWidth reuses the last stored
 * advance for every glyph past the paired range.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class HorizontalMetricsTable :IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        readonly ushort[] _advanceWidths;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        readonly short[] _leftSideBearings;
        //@C1NamingConvention.FieldWithTrailingUnderscore
        readonly int _lastHMetricsIndex;

        //@C1IgnoreNamespace
        internal unsafe HorizontalMetricsTable(byte* p, int numGlyphs, int numberOfHMetrics, int length)
        {
            _advanceWidths = new ushort[numberOfHMetrics];
            // The bearing array is sized to the larger of the two counts, so both loops and
            // GetLeftSideBearing index within it, whichever count is bigger.
            _leftSideBearings = new short[Math.Max(numGlyphs, numberOfHMetrics)];
            _lastHMetricsIndex = numberOfHMetrics - 1;
            // length >> 2 is the number of whole 4-byte pairs that fit. Example: length 10 with
            // numberOfHMetrics 5 reads only 2 pairs.
            int metricsCount = Math.Min(numberOfHMetrics, length >> 2);
            int index;
            for (index = 0; index < metricsCount; ++index)
            {
                _advanceWidths[index] = BE.ReadUSHORT(p);
                _leftSideBearings[index] = BE.ReadSHORT(p + 2);
                p += 4;
            }
            // some fonts declare more glyphs than the table holds, so the count is clamped here
            numGlyphs = Math.Min(numGlyphs, (length - (metricsCount << 2) >> 1) + metricsCount);
            // The clamp above parses as (length - metricsCount*4) >> 1, because subtraction binds
            // tighter than shift. Example: length 20 with 3 pairs leaves (20 - 12) >> 1 = 4
            // bearings, so at most 7 glyphs are read.
            while (index < numGlyphs)
            {
                _leftSideBearings[index] = BE.ReadSHORT(p);
                ++index;
                p += 2;
            }
        }

        //@C1IgnoreExcess
        public ushort GetAdvanceWidth(int glyphIndex)
        {
            // Example: with numberOfHMetrics 3, glyphs 0 to 2 use their own advance and glyph 10
            // uses entry 2. If numberOfHMetrics is 0, the array is empty and any call throws.
            return _advanceWidths[
                glyphIndex <= _lastHMetricsIndex
                    ? glyphIndex
                    : _lastHMetricsIndex];
        }

        //@C1IgnoreExcess
        public short GetLeftSideBearing(int glyphIndex)
        {
            // No clamping is done here. An index at or past max(numGlyphs, numberOfHMetrics)
            // throws, and entries the constructor did not reach return 0.
            return _leftSideBearings[glyphIndex];
        }

        //@C1IgnoreExcess
        internal int LastHMetricsIndex
        {
            get 
            {
                return _lastHMetricsIndex;
            }
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables, int numGlyphs, int numberOfHMetrics)
        {
            var tbl = new TableRec { Tag = TableTag.hmtx, Offset = fw.NextPosition };
            // The reserve is 4 bytes per pair plus 2 per bearing-only glyph. Example: 3 pairs and
            // 7 glyphs give 12 + 8 = 20 bytes.
            fw.EnsureExtraSpace((numberOfHMetrics << 2) + ((numGlyphs - numberOfHMetrics) << 1));
            for (int i = 0; i < numberOfHMetrics; ++i)
            {
                fw.WriteUSHORT(_advanceWidths[i]);
                fw.WriteSHORT(_leftSideBearings[i]);
            }
            // The numberOfHMetrics parameter itself serves as the loop counter, continuing from
            // the last paired index up to numGlyphs.
            for (; numberOfHMetrics < numGlyphs; ++numberOfHMetrics)
            {
                fw.WriteSHORT(_leftSideBearings[numberOfHMetrics]);
            }
            tbl.Length = fw.NextPosition - tbl.Offset;
            tables.Add(tbl);
            fw.PadToFourBytePosition();
        }
    }
}

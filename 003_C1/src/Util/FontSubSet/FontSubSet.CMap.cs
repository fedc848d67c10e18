using System;
using System.Collections.Generic;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        #region 'cmap', 'hmtx' & 'vmtx' tables
        /// <summary>
        /// Reads the Mac Roman (1,0), Windows symbol (3,0), Windows BMP (3,1) and full Unicode (3,10)
        /// character maps, then the advance widths and heights. A font with none of the maps is invalid.
        /// </summary>
        private bool ReadCMap()
        {
            var cmapStream = GetFontTableStream("cmap");
            if (cmapStream == null)
            {
                SetInvalid();
                return false;
            }

            using (cmapStream)
            using (var br = new BigEndianBinaryReader(cmapStream))
            {
                // The version field is skipped; the subtable count sits at position 2 and the
                // 8-byte encoding records follow it.
                br.BaseStream.Position = 2; // version
                int count = br.ReadUInt16();
                for (var i = 0; i < count; i++)
                {
                    int platform = br.ReadUInt16();
                    int encoding = br.ReadUInt16();
                    long offset = br.ReadUInt32();
                    // Reading a subtable seeks away from the record list, so the position is saved
                    // here and restored below before the next record is read.
                    var oldPosition = br.BaseStream.Position;
                    // A symbol (3,0) map always takes the _cmap_1_0 slot, while a Mac (1,0) map
                    // only fills it when it is still empty, so a symbol map wins whatever order
                    // the records come in.
                    if (platform == 3 && encoding == 0)
                    {
                        _isFontSpecific = true;
                        _cmap_1_0 = ReadCMapSubtable(offset, br);
                    }
                    else if (platform == 1 && encoding == 0 && _cmap_1_0 == null)
                        _cmap_1_0 = ReadCMapSubtable(offset, br);
                    else if (platform == 3 && encoding == 1)
                        _cmap_3_1 = ReadCMapSubtable(offset, br);
                    else if (platform == 3 && encoding == 10)
                        _cmap_ext = ReadCMapSubtable12(offset, br);
                    br.BaseStream.Position = oldPosition;
                }
            }

            // A subtable in an unread format leaves its map null, so a font whose only maps are in
            // such formats also ends up invalid here.
            if (IsInvalid)
                return false;

            ReadAdvances();
            return true;
        }

        /// <summary>
        /// Formats 0 (byte encoding), 4 (segments) and 6 (trimmed table); others give null.
        /// </summary>
        private static Dictionary<ushort, ushort> ReadCMapSubtable(long offset, BinaryReader br)
        {
            // Subtable offsets are used directly as positions in the table stream.
            br.BaseStream.Position = offset;
            int format = br.ReadUInt16();
            var map = new Dictionary<ushort, ushort>();
            switch (format)
            {
                case 0:
                    br.BaseStream.Position += 4; // length, language
                    for (var ch = 0; ch < 256; ch++)
                    {
                        var glyph = br.ReadByte();
                        // Glyph 0 is the missing glyph, so it is left out and a failed lookup
                        // means unmapped.
                        if (glyph != 0)
                            map[(ushort)ch] = glyph;
                    }
                    break;
                case 4:
                    {
                        br.BaseStream.Position += 4; // length, language
                        // The stored value is twice the segment count, e.g. 0x000A gives 5
                        // segments.
                        var segCount = br.ReadUInt16() / 2;
                        br.BaseStream.Position += 6; // searchRange, entrySelector, rangeShift
                        var endCodes = new ushort[segCount];
                        var startCodes = new ushort[segCount];
                        var deltas = new short[segCount];
                        var rangeOffsets = new ushort[segCount];
                        for (var i = 0; i < segCount; i++)
                            endCodes[i] = br.ReadUInt16();
                        br.ReadUInt16(); // reservedPad
                        for (var i = 0; i < segCount; i++)
                            startCodes[i] = br.ReadUInt16();
                        for (var i = 0; i < segCount; i++)
                            deltas[i] = br.ReadInt16();
                        var rangeOffsetsPosition = br.BaseStream.Position;
                        for (var i = 0; i < segCount; i++)
                            rangeOffsets[i] = br.ReadUInt16();
                        for (var i = 0; i < segCount; i++)
                        {
                            // ch is an int, so it cannot wrap, but code 0xFFFF, which ends the
                            // last segment, is never mapped.
                            for (int ch = startCodes[i]; ch <= endCodes[i] && ch != 0xFFFF; ch++)
                            {
                                int glyph;
                                if (rangeOffsets[i] == 0)
                                    glyph = (ch + deltas[i]) & 0xFFFF;
                                else
                                {
                                    // The offset is counted from the idRangeOffset entry itself.
                                    br.BaseStream.Position = rangeOffsetsPosition + i * 2 + rangeOffsets[i] + (ch - startCodes[i]) * 2;
                                    // E.g. for segment 2 with idRangeOffset 20 and ch three past
                                    // startCode, the glyph is read at rangeOffsetsPosition + 4 +
                                    // 20 + 6.
                                    glyph = br.ReadUInt16();
                                    // The delta only applies to a nonzero glyph from the array, so
                                    // 0 stays missing.
                                    if (glyph != 0)
                                        glyph = (glyph + deltas[i]) & 0xFFFF;
                                }
                                if (glyph != 0)
                                    map[(ushort)ch] = (ushort)glyph;
                            }
                        }
                    }
                    break;
                case 6:
                    {
                        br.BaseStream.Position += 4; // length, language
                        int firstCode = br.ReadUInt16();
                        int entryCount = br.ReadUInt16();
                        for (var i = 0; i < entryCount; i++)
                        {
                            var glyph = br.ReadUInt16();
                            if (glyph != 0)
                                map[(ushort)(firstCode + i)] = glyph;
                        }
                    }
                    break;
                default:
                    return null;
            }
            return map;
        }

        /// <summary>
        /// Format 12 (segmented coverage of the full Unicode range); others give null.
        /// </summary>
        private static Dictionary<int, ushort> ReadCMapSubtable12(long offset, BinaryReader br)
        {
            br.BaseStream.Position = offset;
            if (br.ReadUInt16() != 12)
                return null;
            // 10 bytes: a 16-bit reserved field plus 32-bit length and language.
            br.BaseStream.Position += 10; // reserved, length, language
            var groupCount = br.ReadUInt32();
            var map = new Dictionary<int, ushort>();
            for (var i = 0; i < groupCount; i++)
            {
                var startCode = br.ReadInt32();
                var endCode = br.ReadInt32();
                var glyph = br.ReadInt32();
                // A group maps consecutive codes to consecutive glyphs; e.g. 0x1F600-0x1F602 from
                // glyph 500 gives 500, 501 and 502. A later group overwrites codes already mapped,
                // and glyph ids are cut to 16 bits.
                for (var ch = startCode; ch <= endCode; ch++, glyph++)
                    map[ch] = (ushort)glyph;
            }
            return map;
        }

        /// <summary>
        /// Reads the long metrics of 'hmtx' and 'vmtx'. A font without 'vmtx' advances one em
        /// per glyph vertically.
        /// </summary>
        private void ReadAdvances()
        {
            _advanceWidths = ReadLongMetrics("hmtx", _numberOfHMetrics);
            // The index of the last long metric; 0 when 'hmtx' is absent or has no long metrics.
            _lastHMetricsIndex = _advanceWidths == null ? 0 : _advanceWidths.Length - 1;
            // The one-entry fallback keeps index 0 valid, so _lastVMetricsIndex is never negative.
            _advanceHeights = ReadLongMetrics("vmtx", _numberOfVMetrics) ?? new[] { _unitsPerEm };
            _lastVMetricsIndex = _advanceHeights.Length - 1;
        }

        private ushort[] ReadLongMetrics(string tableName, int count)
        {
            var stream = GetFontTableStream(tableName);
            if (stream == null)
                return null;

            using (stream)
            using (var br = new BigEndianBinaryReader(stream))
            {
                // A count of 0 gives null even when the table exists, so the caller's fallback
                // applies.
                if (count == 0)
                    return null;
                var advances = new ushort[count];
                for (var i = 0; i < count; i++)
                {
                    advances[i] = br.ReadUInt16();
                    // Each long metric is 4 bytes: the advance, then the side bearing, which is
                    // skipped.
                    br.ReadInt16(); // side bearing
                }
                return advances;
            }
        }
        #endregion
    }
}

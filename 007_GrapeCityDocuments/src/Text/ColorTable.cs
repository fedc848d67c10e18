/*
 * Reads an OpenType COLR version 0 table into arrays of base glyph records and layer records, and
 * writes it back either whole or limited to a set of glyph IDs. The constructor walks both record
 * arrays from offsets in the table header, and each record constructor advances a shared pointer.
 * Serialize writes a new table at the writer's current position and adds its TableRec to the
 * caller's list. When subsetting, it drops layers that no kept base glyph reaches and shifts each
 * kept base glyph's first layer index to match. IndexOf and AppendLayerGlyphIDs search and expand
 * glyph sets over the parsed records.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    internal class ColorTable : IFontTable
    {
        // https://docs.microsoft.com/en-us/typography/opentype/spec/colr
        public struct BaseGlyph
        {
            private readonly ushort _glyphID;
            private readonly ushort _firstLayerIndex;
            private readonly ushort _numLayers;

            /// <summary>
            /// Reads the 6-byte record at p as three big-endian values and moves p past it, so
            /// repeated calls walk a packed record array.
            /// </summary>
            internal unsafe BaseGlyph(ref byte* p)
            {
                _glyphID = BE.ReadUSHORT(p);
                _firstLayerIndex = BE.ReadUSHORT(p + 2);
                _numLayers = BE.ReadUSHORT(p + 4);
                p += 6;
            }

            public ushort GlyphID { get => _glyphID; }
            public ushort FirstLayerIndex { get => _firstLayerIndex; }
            public ushort NumLayers { get => _numLayers; }
        }

        // https://docs.microsoft.com/en-us/typography/opentype/spec/colr
        public struct Layer
        {
            private readonly ushort _layerGlyphID;
            private readonly ushort _paletteIndex;

            /// <summary>
            /// Same pattern as BaseGlyph, for a 4-byte layer record: glyph ID, then palette index,
            /// with p advanced by 4.
            /// </summary>
            internal unsafe Layer(ref byte* p)
            {
                _layerGlyphID = BE.ReadUSHORT(p);
                _paletteIndex = BE.ReadUSHORT(p + 2);
                p += 4;
            }

            public ushort LayerGlyphID { get => _layerGlyphID; }
            public ushort PaletteIndex { get => _paletteIndex; }
        }

        private readonly BaseGlyph[] _baseGlyphs;
        private readonly Layer[] _layers;

        internal unsafe ColorTable(byte* p)
        {
            // Header fields sit at fixed offsets from the table start p, and the version at offset
            // 0 is not read. Both record offsets are relative to p, not to the font.
            var numBaseGlyphRecords = BE.ReadUSHORT_Int(p + 2);
            var baseGlyphRecordsOffset = BE.ReadLONG(p + 4);
            var layerRecordsOffset = BE.ReadLONG(p + 8);
            var numLayerRecords = BE.ReadUSHORT_Int(p + 12);

            var pp = p + baseGlyphRecordsOffset;
            _baseGlyphs = new BaseGlyph[numBaseGlyphRecords];
            for (var i = 0; i < numBaseGlyphRecords; i++)
            {
                // The record constructor advances pp, so record i is read at
                // baseGlyphRecordsOffset + 6 * i.
                _baseGlyphs[i] = new BaseGlyph(ref pp);
            }

            pp = p + layerRecordsOffset;
            _layers = new Layer[numLayerRecords];
            for (var i = 0; i < numLayerRecords; i++)
            {
                _layers[i] = new Layer(ref pp);
            }
        }

        /// <summary>
        /// Returns false and writes nothing when glyphIDs is given but keeps no base glyph. A null
        /// glyphIDs copies every record unchanged. Kept base glyphs stay in their parsed order.
        /// </summary>
        internal bool Serialize(FontWriter fw, List<TableRec> tables, HashSet<ushort> glyphIDs)
        {
            List<BaseGlyph> subsetBaseGlyphs = null;
            int numBaseGlyphs = _baseGlyphs.Length;
            if (glyphIDs != null)
            {
                subsetBaseGlyphs = new List<BaseGlyph>(numBaseGlyphs);
                for (var i = 0; i < numBaseGlyphs; i++)
                {
                    var bg = _baseGlyphs[i];
                    if (glyphIDs.Contains(bg.GlyphID))
                    {
                        subsetBaseGlyphs.Add(bg);
                    }
                }
                numBaseGlyphs = subsetBaseGlyphs.Count;
                if (numBaseGlyphs == 0)
                {
                    return false;
                }
            }

            // https://docs.microsoft.com/en-us/typography/opentype/spec/colr
            var colrTable = new TableRec
            {
                Tag = TableTag.COLR,
                Offset = fw.NextPosition,
            };

            // uint16 version = 0
            fw.WriteUSHORT(0);
            // uint16 numBaseGlyphRecords
            fw.WriteInt_USHORT(numBaseGlyphs);
            // Offset32 baseGlyphRecordsOffset = 14
            fw.WriteLONG(14);
            // Offset32 layerRecordsOffset
            fw.WriteLONG(numBaseGlyphs * 6 + 14);

            // The header is 14 bytes once numLayerRecords follows below (2+2+4+4+2), so base
            // records start at 14 and layer records at 14 + 6 per base glyph; for 3 kept base
            // glyphs the layer offset is 32.
            int numLayers = _layers.Length;
            if (glyphIDs == null)
            {
                // uint16 numLayerRecords
                fw.WriteInt_USHORT(numLayers);

                // BaseGlyphRecord baseGlyphRecords[numBaseGlyphRecords]
                for (var i = 0; i < numBaseGlyphs; i++)
                {
                    var bg = _baseGlyphs[i];
                    fw.WriteUSHORT(bg.GlyphID);
                    fw.WriteUSHORT(bg.FirstLayerIndex);
                    fw.WriteUSHORT(bg.NumLayers);
                }

                // LayerRecord layerRecords[numLayerRecords]
                for (var i = 0; i < numLayers; i++)
                {
                    var l = _layers[i];
                    fw.WriteUSHORT(l.LayerGlyphID);
                    fw.WriteUSHORT(l.PaletteIndex);
                }
            }
            else
            {
                //       下位16bit：start index
                //       上位16bit：size
                List<uint> layerRangeList = new List<uint>();
                // rngStart holds the first index of the current run of unreachable layers, or -1
                // outside such a run. Each run is packed into layerRangeList when a reachable
                // layer ends it, so ranges come out in ascending start order.
                int rngStart = -1;
                int newNumLayers = 0;
                for (var i = 0; i < numLayers; i++)
                {
                    bool isTheLayerReachable = false;
                    for (int j = 0; j < numBaseGlyphs; j++)
                    {
                        var bg = subsetBaseGlyphs[j];
                        // Layer i is kept if it falls in [FirstLayerIndex, FirstLayerIndex +
                        // NumLayers) of any kept base glyph; every base glyph is checked for every
                        // layer.
                        if (bg.FirstLayerIndex <= i && bg.FirstLayerIndex + bg.NumLayers > i)
                        {
                            isTheLayerReachable = true;
                            break;
                        }
                    }
                    if (isTheLayerReachable)
                    {
                        newNumLayers++;
                        if (rngStart >= 0)
                        {
                            // Packs the run size into the high 16 bits and its start into the low
                            // 16 bits; for example, unreachable layers 2 and 3 closed at i = 4
                            // give (2 << 16) | 2.
                            layerRangeList.Add(((uint)(i - rngStart)) << 16 | ((uint)rngStart));
                            rngStart = -1;
                        }
                    }
                    else
                    {
                        if (rngStart < 0)
                        {
                            rngStart = i;
                        }
                    }
                }
                // 最後にレンジスタートが設定されていたら（=除外する layer で終わっていたら）
                // layerRange に push する
                if (rngStart >= 0)
                {
                    layerRangeList.Add(((uint)(numLayers - rngStart)) << 16 | ((uint)rngStart));
                }

                // uint16 numLayerRecords
                fw.WriteInt_USHORT(newNumLayers);

                var numLayerRanges = layerRangeList.Count;

                // BaseGlyphRecord baseGlyphRecords[numBaseGlyphRecords]
                for (var i = 0; i < numBaseGlyphs; i++)
                {
                    var bg = subsetBaseGlyphs[i];
                    fw.WriteUSHORT(bg.GlyphID);

                    // FirstLayerIndex は除外された ranges が大元の FirstLayerIndex 前にあったかによってずれる
                    int layerIdx = bg.FirstLayerIndex;
                    // Subtracts the size of every excluded range that starts at or before the
                    // original index. Because ranges are ascending, the first range starting
                    // beyond it ends the scan. Example: with one excluded range of start 2 and
                    // size 2, an original FirstLayerIndex of 4 becomes 2.
                    int idxOffset = layerIdx;
                    for (var j = 0; j < numLayerRanges; j++)
                    {
                        var rng = layerRangeList[j];
                        if (layerIdx < (rng & 0xFFFF))
                        {
                            break;
                        }
                        idxOffset -= (int)(rng >> 16);
                    }
                    fw.WriteInt_USHORT(idxOffset);

                    // NumLayers is written unchanged, since every layer inside a kept base glyph's
                    // span is reachable and none is removed from within it.
                    fw.WriteUSHORT(bg.NumLayers);
                }

                // LayerRecord layerRecords[numLayerRecords]
                // 大元とは異なる numLayerRecords 分書き出されなければならない
                var rngIdx = 0;
                // excStart is the start of the next excluded range and excSck is its size; layers
                // before excStart are copied.
                int excStart = NextRangeStart(layerRangeList, ref rngIdx, out int excSck);
                for (var i = 0; i < numLayers; i++)
                {
                    if (i < excStart)
                    {
                        var l = _layers[i];
                        fw.WriteUSHORT(l.LayerGlyphID);
                        fw.WriteUSHORT(l.PaletteIndex);
                    }
                    else
                    {
                        // Skips the excluded range: adding size - 1 here, plus the loop's own
                        // increment, lands on the first layer after it. With range start 2 and
                        // size 2, i goes from 2 to 4.
                        i += excSck - 1;
                        excStart = NextRangeStart(layerRangeList, ref rngIdx, out excSck);
                    }
                }
            }

            // Length is taken before padding, so the recorded table length excludes the pad bytes.
            colrTable.Length = fw.NextPosition - colrTable.Offset;
            tables.Add(colrTable);

            fw.PadToFourBytePosition();
            return true;

            // Returns the start of the range at idx and its size, advancing idx;
            // past the last range, returns 0x10000 with size 0.
            static int NextRangeStart(List<uint> ranges, ref int idx, out int size)
            {
                if (idx < ranges.Count)
                {
                    var rng = ranges[idx];
                    size = (int)(rng >> 16);
                    var start = (int)(rng & 0xFFFF);
                    idx++;
                    return start;
                }
                size = 0;
                // This sentinel is above any 16-bit start, so every remaining layer compares below
                // excStart and the rest are copied.
                return 0x010000;
            }
        }

        public BaseGlyph[] BaseGlyphs { get => _baseGlyphs; }
        public Layer[] Layers { get => _layers; }

        /// <summary>
        /// Binary search for the first base glyph record with the given glyph ID. It relies on
        /// _baseGlyphs being sorted ascending by GlyphID. Returns that record's index, or -1 when
        /// the ID is absent or the array is empty.
        /// </summary>
        internal int IndexOf(int glyphID)
        {
            var glyphs = _baseGlyphs;
            int lo = 0, hi = glyphs.Length - 1, m;
            while (lo <= hi)
            {
                m = (lo + hi) >> 1;
                if (glyphs[m].GlyphID < glyphID)
                {
                    lo = m + 1;
                }
                else
                {
                    hi = m - 1;
                }
            }
            // lo ends at the first position whose GlyphID is not below glyphID, which may be past
            // the end of the array.
            if (lo < glyphs.Length && glyphs[lo].GlyphID == glyphID)
            {
                return lo;
            }
            return -1;
        }

        /// <summary>
        /// Adds to glyphIDs the layer glyph IDs of every base glyph already in the set, so a subset
        /// also keeps the glyphs its color layers draw. Each base glyph's layer span must lie
        /// within the parsed layer array.
        /// </summary>
        internal void AppendLayerGlyphIDs(HashSet<ushort> glyphIDs)
        {
            for (var i = 0; i < _baseGlyphs.Length; i++)
            {
                var bg = _baseGlyphs[i];
                if (glyphIDs.Contains(bg.GlyphID))
                {
                    var start = bg.FirstLayerIndex;
                    var count = bg.NumLayers;
                    for (var j = 0; j < count; j++)
                    {
                        var l = _layers[start + j];
                        glyphIDs.Add(l.LayerGlyphID);
                    }
                }
            }
        }
    }
}

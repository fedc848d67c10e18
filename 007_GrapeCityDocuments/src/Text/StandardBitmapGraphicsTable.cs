/*
 * Reads and writes a font's 'sbix' table of bitmap glyph images grouped into strikes by size. The
 * table constructor reads the flags and one offset per strike; each Strike reads its ppem, ppi and
 * per-glyph offsets; and each GlyphData holds either one image or a reference to another glyph.
 * Serialize lays out the header, then all strike headers, then the data of every kept glyph,
 * optionally limited to a glyph-ID subset. AppendDupeGlyphIDs adds the targets of kept dupe
 * entries to such a subset, so that Serialize also writes the glyphs they point to.
 */
using TU = GrapeCity.Documents.Text.OpenTypeTableUtil;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    class StandardBitmapGraphicsTable : IFontTable
    {
        public class Strike
        {
            private readonly GlyphData[] _glyphs;
            private readonly ushort _ppem;
            private readonly ushort _ppi;

            /// <summary>
            /// Reads numGlyphs + 1 offsets after the 8-byte strike header, each relative to the
            /// strike start; glyph i spans from offset i to offset i + 1. A span is kept only when
            /// its end exceeds its start, so equal offsets leave that glyph null. Eight bytes are
            /// subtracted for the glyph's origin and type header; for example, offsets 48 and 1048
            /// give 992 bytes of image data starting at strike + 56.
            /// </summary>
            internal unsafe Strike(byte* p, int numGlyphs)
            {
                _ppem = BE.ReadUSHORT(p);
                _ppi = BE.ReadUSHORT(p + 2);
                _glyphs = new GlyphData[numGlyphs];
                int gdo = BE.ReadLONG(p + 4);
                byte* strikeBase = p;
                p += 8;
                for (int i = 0; i < numGlyphs; i++)
                {
                    int lastGdo = gdo;
                    gdo = BE.ReadLONG(p);
                    p += 4;
                    if (lastGdo < gdo)
                    {
                        _glyphs[i] = new GlyphData(strikeBase + lastGdo, gdo - lastGdo - 8);
                    }
                }
            }

            public GlyphData[] Glyphs => _glyphs;
            public ushort Ppem => _ppem;
            public ushort Ppi => _ppi;
        }

        private readonly Strike[] _strikes;
        private readonly bool _drawOutlines;

        internal unsafe StandardBitmapGraphicsTable(byte* p, int numGlyphs)
        {
            int flags = BE.ReadUSHORT_Int(p + 2);
            // Bit 1 of the flags word requests that outlines also be drawn. Bit 0 is not read
            // here, but Serialize always writes it as set.
            _drawOutlines = (flags & (1 << 1)) != 0;
            int numStrikes = BE.ReadLONG(p + 4);
            _strikes = new Strike[numStrikes];
            byte* tableBase = p;
            p += 8;
            for (int i = 0; i < numStrikes; i++)
            {
                // Strike offsets are relative to the start of the table.
                _strikes[i] = new Strike(tableBase + BE.ReadLONG(p), numGlyphs);
                p += 4;
            }
        }

        public class GlyphData
        {
            private readonly byte[] _graphicData;
            private readonly SbixTag _graphicType;  //  'png ', 'tiff ', 'jpg ', 'dupe
            private readonly ushort _dupeGlyphID;
            private readonly short _originOffsetX;
            private readonly short _originOffsetY;

            /// <summary>
            /// dataLength is the glyph's span minus its 8-byte header. A dupe entry stores only a
            /// glyph ID; for an unrecognised type neither the ID nor the data is read, which leaves
            /// GraphicData null.
            /// </summary>
            internal unsafe GlyphData(byte* p, int dataLength)
            {
                _originOffsetX = BE.ReadSHORT(p + 0);
                _originOffsetY = BE.ReadSHORT(p + 2);
                _graphicType = TU.SbixTagFromValue(BE.ReadULONG(p + 4));
                if (_graphicType == SbixTag.dupe)
                {
                    _dupeGlyphID = BE.ReadUSHORT(p + 8);
                }
                else if (_graphicType != SbixTag.Unknown)
                {
                    _graphicData = U.ReadBytes(p + 8, dataLength);
                }
            }

            internal void Serialize(FontWriter fw)
            {
                fw.WriteSHORT(_originOffsetX);
                fw.WriteSHORT(_originOffsetY);
                fw.WriteULONG(TU.SbixTagToValue(_graphicType));
                if (_graphicType == SbixTag.dupe)
                {
                    fw.WriteUSHORT(_dupeGlyphID);
                }
                else
                {
                    fw.WriteDATA(_graphicData);
                }
            }

            public int OriginOffsetX => _originOffsetX;
            public int OriginOffsetY => _originOffsetY;
            public SbixTag GraphicType => _graphicType;
            public byte[] GraphicData => _graphicData;
            public ushort DupeGlyphID => _dupeGlyphID;
        }

        /// <summary>
        /// Writes the table at fw.NextPosition with every strike header first and all glyph data
        /// after them, moving fw back and forth between the two regions. When glyphIDs is non-null,
        /// glyphs not in it are written as zero-length spans, which the reader turns into null
        /// entries. numGlyphs must not exceed any strike's glyph array length.
        /// </summary>
        internal void Serialize(FontWriter fw, List<TableRec> tables, HashSet<ushort> glyphIDs, int numGlyphs)
        {
            var tr = new TableRec()
            {
                Tag = TableTag.sbix,
                Offset = fw.NextPosition
            };
            fw.WriteUSHORT(1);    //  version
            if (_drawOutlines)
            {
                // Bit 0 is always set; bit 1 carries DrawOutlines.
                fw.WriteUSHORT(0x0003);
            }
            else
            {
                fw.WriteUSHORT(0x0001);
            }
            int numStrikes = _strikes.Length;
            fw.WriteLONG(numStrikes);

            //  bitmapSizeTable offsets.
            int stbOffset = numStrikes * sizeof(int) + 8;
            int gdtOffset = (numGlyphs + 1) * sizeof(int) + 4;
            for (int i = 0; i < numStrikes; i++)
            {
                fw.WriteLONG(gdtOffset * i + stbOffset);
            }

            //  start of bitmapSizeTables.
            stbOffset = fw.NextPosition;
            int glyphDataOffset = gdtOffset * numStrikes + stbOffset;

            //  write bitmapSizeTable
            for (int i = 0; i < numStrikes; i++)
            {
                var s = _strikes[i];
                fw.WriteUSHORT(s.Ppem);
                fw.WriteUSHORT(s.Ppi);
                // Subtracting the current strike's start gives an offset relative to that strike,
                // which is how Strike reads it.
                fw.WriteLONG(glyphDataOffset - stbOffset);  //  relative to table.

                for (int iGlyph = 0; iGlyph < numGlyphs; iGlyph++)
                {
                    var g = s.Glyphs[iGlyph];
                    if (g != null)
                    {
                        if (glyphIDs == null || glyphIDs.Contains((ushort)iGlyph))
                        {
                            //  write glyphData object.
                            var lastPos = fw.NextPosition;
                            fw.NextPosition = glyphDataOffset;
                            g.Serialize(fw);
                            glyphDataOffset = fw.NextPosition;
                            fw.NextPosition = lastPos;
                        }
                    }
                    // The offset written after glyph iGlyph marks its end; a skipped glyph repeats
                    // the previous value, giving a zero-length span.
                    fw.WriteLONG(glyphDataOffset - stbOffset);
                }
                // The next strike header follows this one directly.
                stbOffset += gdtOffset;
            }
            // Leaves the writer after the last glyph data so that the length and padding cover the
            // whole table.
            fw.NextPosition = glyphDataOffset;

            tr.Length = glyphDataOffset - tr.Offset;
            tables.Add(tr);
            fw.PadToFourBytePosition();
        }

        public Strike[] Strikes => _strikes;
        public bool DrawOutlines => _drawOutlines;

        /// <summary>
        /// For each glyph already in glyphIDs that is a dupe in any strike, adds the glyph it
        /// refers to. Non-dupe entries keep DupeGlyphID at 0, so the nonzero test selects the
        /// dupes.
        /// </summary>
        internal void AppendDupeGlyphIDs(HashSet<ushort> glyphIDs)
        {
            for (int i = 0; i < _strikes.Length; i++)
            {
                GlyphData[] glyphs = _strikes[i].Glyphs;
                for (int id = 0; id < glyphs.Length; id++)
                {
                    GlyphData gd = glyphs[id];
                    if (gd != null && gd.DupeGlyphID != 0 && glyphIDs.Contains((ushort)id))
                    {
                        glyphIDs.Add(gd.DupeGlyphID);
                    }
                }
            }
        }
    }

}

/*
 * Parses an OpenType CFF2 table from raw memory into its top dict, global subroutines, glyph
 * charstrings and per-FD groups, and writes it back out, optionally keeping only chosen glyphs.
 * The constructor reads the header, top dict, variation region counts, global subrs, charstrings,
 * FDArray and FDSelect in that order; the region counts come before the FDArray because blend
 * handling in the private dicts needs them. Serialize writes the header and top dict with
 * placeholder offsets, then global subrs, FDSelect, charstrings and FDArray, and patches each
 * placeholder once its target's position is known; private dicts are appended last. CharString
 * lazily interprets its program into move, line and curve commands, following subroutine calls and
 * dropping blend deltas, so only default outlines result. Variation data is read only so deltas
 * can be discarded, and vstore and vsindex are left out of the output.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    // https://docs.microsoft.com/en-us/typography/opentype/spec/cff2
    // https://github.com/adobe-type-tools/afdko/blob/master/FDK/Tools/C/publicLib/cff2read.c
    internal class Cff2Table : IFontTable
    {
        // Items DictB0ToOperator and DictB1ToOperator must be consistent with enum DictOperator
        private class DictOpDesc
        {
            /// <summary>
            /// The operator a byte code maps to; MinCount is the fewest pending operands
            /// ReadDictionary accepts before reporting an error, e.g. FontMatrix needs 6 and
            /// Private needs 2 (size, then offset).
            /// </summary>
            public DictOperator Operator;
            public int MinCount;

            public DictOpDesc(DictOperator oper, int minCount)
            {
                Operator = oper;
                MinCount = minCount;
            }
        }

        /// <summary>
        /// Indexed directly by single-byte operator codes; ReadDictionary indexes it only for codes
        /// up to 25 other than 12, so its length of 26 has to stay in step with that check. A null
        /// slot is a code this reader ignores, and its pending operands are discarded.
        /// </summary>
        private static readonly DictOpDesc[] DictB0ToOperator = new DictOpDesc[]
        {
            // 0
            null,
            null,
            null,
            null,
            null,
            null,

            // 6
            new DictOpDesc(DictOperator.BlueValues, 0),
            new DictOpDesc(DictOperator.OtherBlues, 0),
            new DictOpDesc(DictOperator.FamilyBlues, 0),
            new DictOpDesc(DictOperator.FamilyOtherBlues, 0),
            new DictOpDesc(DictOperator.StdHW, 1),
            new DictOpDesc(DictOperator.StdVW, 1),

            // 12
            null, null, null, null, null,

            // 17
            new DictOpDesc(DictOperator.CharStrings, 1),
            new DictOpDesc(DictOperator.Private, 2),
            new DictOpDesc(DictOperator.Subrs, 1),
            null, null,
            new DictOpDesc(DictOperator.vsindex, 1),
            new DictOpDesc(DictOperator.blend, 1),
            new DictOpDesc(DictOperator.vstore, 1),
            new DictOpDesc(DictOperator.maxstack, 1),
        };

        /// <summary>
        /// Indexed by the byte that follows escape code 12; its length of 38 matches the code &lt;
        /// 38 check in ReadDictionary. Second bytes of 38 or more, or ones landing on a null slot,
        /// are dropped together with their operands.
        /// </summary>
        private static readonly DictOpDesc[] DictB1ToOperator = new DictOpDesc[]
        {
            // 0
            null, null, null, null, null, null, null,

            // 7
            new DictOpDesc(DictOperator.FontMatrix, 6),
            null,
            new DictOpDesc(DictOperator.BlueScale, 1),
            new DictOpDesc(DictOperator.BlueShift, 1),
            new DictOpDesc(DictOperator.BlueFuzz, 1),
            new DictOpDesc(DictOperator.StemSnapH, 0),
            new DictOpDesc(DictOperator.StemSnapV, 0),
            null, null, null,
            new DictOpDesc(DictOperator.LanguageGroup, 1),
            new DictOpDesc(DictOperator.ExpansionFactor, 1),

            // 19
            null, null, null, null, null, null,
            null, null, null, null, null, null, null, null,
            null, null, null,

            // 36
            new DictOpDesc(DictOperator.FDArray, 1),
            new DictOpDesc(DictOperator.FDSelect, 1),
        };

        /// <summary>
        /// Member order matters: PrepareOperators emits dict entries in this order, so FontMatrix
        /// is written first and CharStrings, FDArray and FDSelect come before Private.
        /// DictOperatorCount sizes that array from the member count, and every member has an entry
        /// in DictOpEncoding.
        /// </summary>
        public enum DictOperator
        {
            FontMatrix,
            CharStrings,
            FDArray,
            FDSelect,
            vstore,
            maxstack,
            Private,
            BlueValues,
            OtherBlues,
            FamilyBlues,
            FamilyOtherBlues,
            BlueScale,
            BlueShift,
            BlueFuzz,
            StdHW,
            StdVW,
            StemSnapH,
            StemSnapV,
            LanguageGroup,
            ExpansionFactor,
            Subrs,
            vsindex,
            blend
        }
        /// <summary>
        /// Taken from the enum names, so a new member grows PrepareOperators' slot array on its
        /// own; it also needs a DictOpEncoding entry before WriteOperator is given it.
        /// </summary>
        private static readonly int DictOperatorCount = Enum.GetNames(typeof(DictOperator)).Length;

        /// <summary>
        /// Fallback values that consumers can apply when a dict lacks an operator; nothing in this
        /// class merges them into parsed dicts. The float entries are plain CffFloatOperand
        /// instances with no stored encoding, and WriteOperands writes only floats that carry one.
        /// </summary>
        private static readonly Dictionary<DictOperator, CffOperand[]> _defaultDict =
            new Dictionary<DictOperator, CffOperand[]>
            {
                // optimized for cff2
                // default for CharstringType, FontDictionaryIndexI, StrokeWidth are not relevant in cff2
                // default for UnderlinePosition, UnderlineThickness are not relevant for applications

                // overrided by CID dict
                { DictOperator.FontMatrix, new CffOperand[]{ new CffFloatOperand(0.001f), new CffIntOperand(0), new CffIntOperand(0), new CffFloatOperand(0.001f), new CffIntOperand(0), new CffIntOperand(0) } },
                // per font
                { DictOperator.maxstack, new CffOperand[]{ new CffIntOperand(193) } },

                // per FD font
                { DictOperator.BlueScale, new CffOperand[]{ new CffFloatOperand(0.039625f) } },
                { DictOperator.BlueShift, new CffOperand[]{ new CffIntOperand(7) } },
                { DictOperator.BlueFuzz, new CffOperand[]{ new CffIntOperand(1) } },
                { DictOperator.LanguageGroup, new CffOperand[]{ new CffIntOperand(0) } },
                { DictOperator.ExpansionFactor, new CffOperand[]{ new CffFloatOperand(0.06f) } },
                // per glyph
                { DictOperator.vsindex, new CffOperand[]{ new CffIntOperand(0) } },
            };

        // second byte of 2-byte dict operator is B1 in table above
        private static readonly Dictionary<DictOperator, byte[]> DictOpEncoding = new Dictionary<DictOperator, byte[]>()
        {
            { DictOperator.FontMatrix, new byte[]{ 12, 7 } },
            { DictOperator.CharStrings, new byte[]{ 17 } },
            { DictOperator.FDArray, new byte[]{ 12, 36 } },
            { DictOperator.FDSelect, new byte[]{ 12, 37 } },
            { DictOperator.vstore, new byte[]{ 24 } },
            { DictOperator.maxstack, new byte[]{ 25 } },

            { DictOperator.Private, new byte[]{ 18 } },
            { DictOperator.BlueValues, new byte[]{ 6 } },
            { DictOperator.OtherBlues, new byte[]{ 7 } },
            { DictOperator.FamilyBlues, new byte[]{ 8 } },
            { DictOperator.FamilyOtherBlues, new byte[]{ 9 } },
            { DictOperator.BlueScale, new byte[]{ 12, 9 } },
            { DictOperator.BlueShift, new byte[]{ 12, 10 } },
            { DictOperator.BlueFuzz, new byte[]{ 12, 11 } },
            { DictOperator.StdHW, new byte[]{ 10 } },
            { DictOperator.StdVW, new byte[]{ 11 } },
            { DictOperator.StemSnapH, new byte[]{ 12, 12 } },
            { DictOperator.StemSnapV, new byte[]{ 12, 13 } },
            { DictOperator.LanguageGroup, new byte[]{ 12, 17 } },
            { DictOperator.ExpansionFactor, new byte[]{ 12, 18 } },
            { DictOperator.Subrs, new byte[]{ 19 } },
            { DictOperator.vsindex, new byte[]{ 22 } },
            { DictOperator.blend, new byte[]{ 23 } },
        };

        /// <summary>
        /// Top dict as parsed. ReadDictionary has already stripped blend deltas, so each entry
        /// holds default operands only; WriteTopDict writes it back.
        /// </summary>
        private readonly Dictionary<DictOperator, CffOperand[]> _topDict;
        /// <summary>
        /// Null when the global subr INDEX has a zero count; callgsubr then reports a missing subr
        /// list.
        /// </summary>
        private readonly CharString[] _globalSubrs;
        /// <summary>
        /// Indexed by glyph ID; zero-length entries are null.
        /// </summary>
        private readonly CharString[] _charStrings;
        /// <summary>
        /// One group per FDArray entry. Every Serialize call rewrites the InUse flags on these
        /// shared objects before WriteFDArray reads them.
        /// </summary>
        private CIDGroup[] _cidGroups;
        /// <summary>
        /// FD index per glyph, filled only by ReadFDSelect when there are several groups; it stays
        /// null for single-group fonts, which State treats as group 0.
        /// </summary>
        private ushort[] _cidGroupIndices;
        /// <summary>
        /// Absolute writer positions of the 4-byte placeholders that WriteTopDict reserves. They
        /// are reset to -1 first and replaced only for operators that are present, so Serialize's
        /// &gt; 0 checks skip absent ones; they hold meaning only within one Serialize call.
        /// </summary>
        private int _charStringsOffset;
        private int _fdArrayOffset;
        private int _fdSelectOffset;
        /// <summary>
        /// Region count per ItemVariationData, indexed by vsindex. It is null when the top dict has
        /// no vstore, and blend then drops zero deltas.
        /// </summary>
        private int[] _regionCounts;

        internal unsafe Cff2Table(byte* p)
        {
            byte* pBase = p;
            // Header byte 2 is used as the header size, so the top dict starts that many bytes
            // into the table; the 16-bit value at byte 3 is its length.
            byte* pTopDictData = p + p[2];

            int topDictLen = BE.ReadUSHORT_Int(p + 3);
            _topDict = ReadDictionary(pTopDictData, pTopDictData + topDictLen);

            // The +2 skips the 16-bit length that comes before the ItemVariationStore in CFF2. The
            // counts have to be loaded before ReadFDArray runs, because ReadDictionary's blend
            // handling on the private dicts reads _regionCounts.
            if (_topDict.TryGetValue(DictOperator.vstore, out var vs))
                _regionCounts = ReadRegionCounts(pBase + vs[0].IntValue + 2);

            // The global subr INDEX follows the top dict directly; the top dict has no offset
            // operator for it.
            pTopDictData += topDictLen;
            _globalSubrs = ReadCharStrings(pTopDictData);

            // The CharStrings operand is an offset from the start of the CFF2 table, which is why
            // pBase is kept.
            if (_topDict.TryGetValue(DictOperator.CharStrings, out var operands))
                _charStrings = ReadCharStrings(pBase + operands[0].IntValue);

            if (_charStrings == null)
                Err.NoGlyphsInCff2Font();

            // Fills _cidGroups, with each group's private dict and local subrs; the field stays
            // null when FDArray is absent or its count is not positive.
            ReadFDArray(pBase);

            if (_cidGroups == null)
                Err.NoFDArrayInCff2Font();

            // FDSelect is read only for multi-group fonts; with one group every glyph uses group 0
            // and _cidGroupIndices stays null.
            if (_cidGroups.Length > 1)
                ReadFDSelect(pBase);
        }

        internal void Serialize(FontWriter fw, List<TableRec> tables, HashSet<ushort> glyphIDs)
        {
            // Every offset written into this table is relative to this start position.
            int offsetBase = fw.NextPosition;

            var table = new TableRec
            {
                Tag = TableTag.CFF2,
                Offset = offsetBase
            };

            var glyphs = _charStrings;
            int groupCount = _cidGroups.Length;

            // Without a glyph set every group is kept and glyphs is the full array. With a set,
            // glyphs outside it become null slots, so WriteCharStrings writes them with zero
            // length and glyph IDs keep their numbers; e.g. set {0,3} over 5 glyphs gives [g0,
            // null, null, g3, null]. Groups are cleared and then re-marked from each kept glyph's
            // FD index, except a lone group, which is always kept.
            if (glyphIDs == null)
            {
                for (int i = 0; i < groupCount; i++)
                    _cidGroups[i].InUse = true;
            }
            else
            {
                if (groupCount == 1)
                {
                    _cidGroups[0].InUse = true;
                }
                else
                {
                    for (int i = 0; i < groupCount; i++)
                        _cidGroups[i].InUse = false;
                }

                int glyphCount = _charStrings.Length;
                glyphs = new CharString[glyphCount];

                for (int i = 0; i < glyphCount; i++)
                {
                    // Only IDs below the glyph count are ever tested, so larger IDs in the set
                    // have no effect.
                    if (glyphIDs.Contains((ushort)i))
                    {
                        glyphs[i] = _charStrings[i];
                        if (groupCount > 1)
                            _cidGroups[_cidGroupIndices[i]].InUse = true;
                    }
                }
            }

            // Three header bytes. The last one, 5, is the value the constructor later reads from
            // p[2] as the top dict's start: these three bytes plus the two-byte top dict length
            // reserved next.
            fw.WriteUINT24(0x020005);

            // The top dict length is unknown until the dict is written, so two bytes are skipped
            // and patched afterwards. WriteTopDict also records the placeholder positions that are
            // patched further down.
            int offsetPos = fw.NextPosition;
            fw.NextPosition += 2;

            WriteTopDict(fw);
            // Despite its name this holds the end position; the length written is end minus the
            // length field's position minus its 2 bytes.
            int topDictSize = fw.NextPosition;

            fw.NextPosition = offsetPos;
            fw.WriteInt_USHORT(topDictSize - offsetPos - 2);
            fw.NextPosition = topDictSize;

            // Global subrs are written in full even when glyphs are dropped, since any kept glyph
            // may call them.
            WriteCharStrings(fw, _globalSubrs);

            // _fdSelectOffset is positive only when WriteTopDict reserved a slot, which requires
            // more than one group. The table maps the full glyph range, matching the unchanged
            // glyph count.
            if (_fdSelectOffset > 0)
                WriteFDSelect(fw, offsetBase);

            // The charstring INDEX position is known only now, so its offset is written back into
            // the top dict slot before the INDEX follows.
            if (_charStringsOffset > 0)
            {
                int pos = fw.NextPosition;
                fw.NextPosition = _charStringsOffset;
                fw.WriteLONG(pos - offsetBase);
                fw.NextPosition = pos;

                WriteCharStrings(fw, glyphs);
            }

            // FDArray comes last because WriteFDArray appends the private dicts and their subrs at
            // the end of the stream.
            if (_fdArrayOffset > 0)
                WriteFDArray(fw, offsetBase);

            // Length is taken before padding, so pad bytes are not counted in the table record.
            table.Length = fw.NextPosition - offsetBase;
            tables.Add(table);
            fw.PadToFourBytePosition();
        }

        /// <summary>
        /// Counts every slot, including null (empty) charstrings.
        /// </summary>
        public int GlyphCount => _charStrings.Length;

        public CharString[] CharStrings => _charStrings;

        public Dictionary<DictOperator, CffOperand[]> TopDict => _topDict;

        public static Dictionary<DictOperator, CffOperand[]> DefaultDict => _defaultDict;

        public CharString[] GlobalSubrs => _globalSubrs;

        // not CID-keyed fonts only
        public CharString[] LocalSubrs => _cidGroups[0].LocalSubrs;

        /// <summary>
        /// True only with more than one FD; a single-FD font still has one group, but no FD index
        /// table.
        /// </summary>
        public bool IsCIDFont => _cidGroups.Length > 1;

        public CIDGroup[] CIDGroups => _cidGroups;

        public ushort[] CIDGroupIndices => _cidGroupIndices;

        // used for checking charstrings' stacks
        public int MaxStack
        {
            get
            {
                // Falls back to the same value as the default dict when the top dict has no
                // maxstack.
                if (_topDict.TryGetValue(DictOperator.maxstack, out var operands))
                    return operands[0].IntValue;

                return 193;
            }
        }


        private unsafe void ReadFDArray(byte* pCff)
        {
            if (!_topDict.TryGetValue(DictOperator.FDArray, out var operands))
                return;

            // The FDArray operand is an offset from the CFF2 table start, the same base
            // ReadPrivateDict uses for private dict offsets.
            byte* pFDArray = pCff + operands[0].IntValue;

            // A count of zero or less leaves _cidGroups null, which the constructor reports.
            int count = BE.ReadLONG(pFDArray);
            if (count <= 0)
                return;

            _cidGroups = new CIDGroup[count];

            // After this call pFDArray sits one byte before the dict data, so the 1-based INDEX
            // offsets add to it directly; offsets[i] and offsets[i+1] bound font dict i.
            int[] offsets = ReadIndexOffsets(ref pFDArray, count);

            for (int i = 0; i < count; i++)
            {
                int start = offsets[i];
                int end = offsets[i + 1];

                var fontDict = ReadDictionary(pFDArray + start, pFDArray + end);

                // A missing Private operator or a size of 0 gives a group with neither a private
                // dict nor local subrs.
                var temp = ReadPrivateDict(pCff, fontDict);
                if (temp == null)
                    _cidGroups[i] = new CIDGroup(fontDict, null, null);
                else
                    _cidGroups[i] = new CIDGroup(fontDict, temp.Item1, temp.Item2);
            }
        }

        // number of regions per ItemVariationData of the variation store
        private static unsafe int[] ReadRegionCounts(byte* pStore)
        {
            // Reads the store's 16-bit data count at byte 6, then the 32-bit offsets from byte 8
            // on, each relative to the store; the 16-bit value 4 bytes into each ItemVariationData
            // is its region index count.
            int count = BE.ReadUSHORT_Int(pStore + 6);
            var result = new int[count];
            for (int i = 0; i < count; i++)
                result[i] = BE.ReadUSHORT_Int(pStore + BE.ReadLONG(pStore + 8 + i * 4) + 4);
            return result;
        }

        private void WriteFDArray(FontWriter fw, int cff2Base)
        {
            // First patches the top dict's FDArray slot with this INDEX's offset from the table
            // start.
            int arrayPos = fw.NextPosition;
            fw.NextPosition = _fdArrayOffset;
            fw.WriteLONG(arrayPos - cff2Base);

            int count = _cidGroups.Length;

            // With no groups only a zero count is written.
            if (count == 0)
            {
                fw.NextPosition = arrayPos;
                fw.WriteLONG(0);
                return;
            }

            int[] offsets = new int[count]; // offsets after the end of each font dict

            // write fd dicts and populate offsets
            int fontDictBase = count * 4 + arrayPos + 9;
            // Dicts are written first, past room for the largest possible INDEX header: a 4-byte
            // count, a 1-byte offset size and count+1 four-byte offsets, 4*count+9 bytes in all.
            // For 2 dicts the data starts at arrayPos+17.
            fw.NextPosition = fontDictBase;

            for (int i = 0; i < count; i++)
            {
                WriteFontDict(fw, _cidGroups[i]);
                // Each entry is the absolute end of dict i; its end offset in the INDEX is this
                // minus fontDictBase plus 1.
                offsets[i] = fw.NextPosition;
            }

            fw.NextPosition = arrayPos;

            // write fd array header
            fw.WriteLONG(count);

            int offsetBase = fontDictBase;
            // Total dict bytes, taken from the last end position. The offset width is chosen so
            // that the last 1-based offset, length+1, still fits.
            int dictDataLength = offsets[count - 1] - fontDictBase;

            // fd dicts were written from the final 4 bytes position of offsets
            // we'll compact bytes if needed
            if (dictDataLength < 255)
            {
                // With 1-byte offsets the header is 4+1+(count+1) bytes, so data would start at
                // count+6. Example: 2 dicts, 20 bytes: fontDictBase is arrayPos+17, offsetBase is
                // arrayPos+8, the offsets end at 21, and the data moves down 9 bytes.
                offsetBase = count + arrayPos + 6;
                fw.WriteBYTE(1); // offsetSize
                fw.WriteBYTE(1); // offset[0]

                for (int i = 0; i < count; i++)
                    fw.WriteInt_BYTE(offsets[i] - fontDictBase + 1);
            }
            else if (dictDataLength < 65535)
            {
                // With 2-byte offsets the header is 4+1+2*(count+1) bytes, hence 2*count+7; with
                // 3-byte offsets it is 3*count+8.
                offsetBase = count * 2 + arrayPos + 7;
                fw.WriteBYTE(2);
                fw.WriteUSHORT(1);

                for (int i = 0; i < count; i++)
                    fw.WriteInt_USHORT(offsets[i] - fontDictBase + 1);
            }
            else if (dictDataLength < 16777215)
            {
                offsetBase = count * 3 + arrayPos + 8;
                fw.WriteBYTE(3);
                fw.WriteUINT24(1);

                for (int i = 0; i < count; i++)
                    fw.WriteUINT24(offsets[i] - fontDictBase + 1);
            }
            else
            {
                // 4-byte offsets match the reserved room exactly, so offsetBase stays equal to
                // fontDictBase and nothing moves.
                fw.WriteBYTE(4);
                fw.WriteLONG(1);

                for (int i = 0; i < count; i++)
                    fw.WriteLONG(offsets[i] - fontDictBase + 1);
            }

            // The dict bytes move down by shift to sit right after the shorter offset array. Every
            // position recorded inside them by WriteFontDict is now shift bytes too high, which
            // the loop below corrects.
            int shift = fontDictBase - offsetBase;
            if (shift > 0)
                fw.Compact(offsetBase, fontDictBase);

            // written private dict data
            fw.NextPosition = fw.StreamLength;
            // Private dicts are appended at the stream end, one per group that has a Private slot.
            // A group that is not in use, or that has no parsed private dict, gets size 0 and an
            // offset to the current end, which ReadPrivateDict treats as no private dict.
            for (int i = 0; i < count; i++)
            {
                var group = _cidGroups[i];

                if (group.PrivateDictOffset > 0)
                {
                    int pos = fw.NextPosition;
                    int size = 0;
                    if (group.InUse && group.PrivateDict != null)
                        size = WritePrivateDict(fw, group.PrivateDict, group.LocalSubrs);

                    // The placeholder positions were recorded before compaction, so shift is
                    // subtracted to reach them. The size goes into the 2-byte slot and the offset
                    // from the table start into the 4-byte slot.
                    fw.NextPosition = group.PrivateDictSize - shift;
                    fw.WriteInt_SHORT(size);

                    fw.NextPosition = group.PrivateDictOffset - shift;
                    fw.WriteLONG(pos - cff2Base);
                    // Returns to the end so the next private dict is appended after the one just
                    // written and its subrs.
                    fw.NextPosition = fw.StreamLength;
                }
            }
        }

        private unsafe void ReadFDSelect(byte* pCff)
        {
            if (!_topDict.TryGetValue(DictOperator.FDSelect, out var operands))
                return;

            byte* pFDSel = pCff + operands[0].IntValue;
            // Format byte; any format other than 0, 3 or 4 leaves every glyph on group 0.
            int fmt = *pFDSel;

            int count = _charStrings.Length;
            var glyphIndex = new ushort[count];

            // Format 0: one FD byte per glyph, in glyph order.
            if (fmt == 0)
            {
                pFDSel++;
                for (int i = 0; i < count; i++)
                    glyphIndex[i] = pFDSel[i];
            }
            else if (fmt == 3)
            {
                // Format 3: the range count at byte 1 is not read; the first range's first glyph
                // is at byte 3. Each pass reads a range's FD byte and the 16-bit value after it,
                // which is the next range's first glyph or the sentinel, and fills up to it.
                // Example: (0, fd 1), (3, fd 0), sentinel 5 gives [1,1,1,0,0]; glyphs before the
                // first range stay 0.
                int last = BE.ReadUSHORT_Int(pFDSel + 3);
                int start = last;

                pFDSel += 5;
                // Stops once a boundary reaches the glyph count, normally at the sentinel.
                while (last < count)
                {
                    byte val = *pFDSel;

                    last = BE.ReadUSHORT_Int(pFDSel + 1);

                    for (; start < last; start++)
                        glyphIndex[start] = val;

                    pFDSel += 3;
                }
            }
            else if (fmt == 4)
            {
                // Format 4 has the same shape with a 32-bit count, 32-bit glyph numbers and 16-bit
                // FDs, so each range takes 6 bytes and the first FD is at byte 9.
                int last = BE.ReadLONG(pFDSel + 5);
                int start = last;

                pFDSel += 9;
                while (last < count)
                {
                    ushort val = BE.ReadUSHORT(pFDSel);

                    last = BE.ReadLONG(pFDSel + 2);

                    for (; start < last; start++)
                        glyphIndex[start] = val;

                    pFDSel += 6;
                }
            }

            _cidGroupIndices = glyphIndex;
        }

        private void WriteFDSelect(FontWriter fw, int cff2Base)
        {
            // Records where this table starts and patches the top dict's FDSelect slot with its
            // offset from the CFF2 start.
            int tablePos = fw.NextPosition;
            fw.NextPosition = _fdSelectOffset;

            fw.WriteLONG(tablePos - cff2Base);
            fw.NextPosition = tablePos;

            int count = _cidGroupIndices.Length;
            // With no glyphs only a format-0 byte is written.
            if (count == 0)
            {
                fw.WriteBYTE(0);
                return;
            }

            // More than 256 groups cannot be held in a byte-sized FD, so format 4 with 16-bit FDs
            // is used.
            if (_cidGroups.Length > 256)
            {
                fw.WriteBYTE(4); // format

                // Skips the 32-bit range count, which is patched once the ranges are counted.
                fw.NextPosition += 4;

                int ranges = 1;
                ushort fd = _cidGroupIndices[0];
                // Ranges are written as first glyph, then FD: glyph 0 opens the first range here,
                // and each FD change closes the current range with its FD and opens the next at
                // glyph i. After the loop, the last FD and the sentinel (the glyph count) complete
                // the list.
                fw.WriteLONG(0);

                for (int i = 1; i < count; i++)
                {
                    ushort f = _cidGroupIndices[i];
                    if (f != fd)
                    {
                        fw.WriteUSHORT(fd);
                        fw.WriteLONG(i);

                        fd = f;
                        ranges++;
                    }
                }

                fw.WriteUSHORT(fd);
                fw.WriteLONG(count);

                int savePos = fw.NextPosition;
                fw.NextPosition = tablePos + 1;
                fw.WriteLONG(ranges);

                fw.NextPosition = savePos;
            }
            else
            {
                // Format 3 follows the same pattern with byte FDs and 16-bit glyph numbers.
                // Example: FDs [0,0,1,1,1] give 3, count, 0, fd 0, 2, fd 1, sentinel 5: 11 bytes.
                fw.WriteBYTE(3); // format

                fw.NextPosition += 2;

                ushort ranges = 1;
                byte fd = (byte)_cidGroupIndices[0];
                fw.WriteUSHORT(0);

                for (int i = 1; i < count; i++)
                {
                    byte f = (byte)_cidGroupIndices[i];
                    if (f != fd)
                    {
                        fw.WriteBYTE(fd);
                        fw.WriteInt_USHORT(i);

                        fd = f;
                        ranges++;
                    }
                }

                fw.WriteBYTE(fd);
                fw.WriteInt_USHORT(count);

                int next = fw.NextPosition;

                // Format 3 is kept only when it is no larger than format 0, which takes 1 + count
                // bytes. The 11 bytes above lose to 6, so format 0 replaces them; 1000 glyphs on a
                // single FD need 8 bytes and keep format 3.
                if (next - tablePos <= count + 1)
                {
                    fw.NextPosition = tablePos + 1;
                    fw.WriteUSHORT(ranges);
                    fw.NextPosition = next;
                }
                else
                {
                    // format 0 is smaller
                    fw.NextPosition = tablePos;
                    // Truncating the stream discards the longer format-3 bytes before the format-0
                    // table is written over them.
                    fw.StreamLength = tablePos;

                    fw.WriteBYTE(0);

                    for (int i = 0; i < count; i++)
                        fw.WriteInt_BYTE(_cidGroupIndices[i]);
                }
            }
        }

        private unsafe
            Tuple<Dictionary<DictOperator, CffOperand[]>, CharString[]>
            ReadPrivateDict(byte* p, Dictionary<DictOperator, CffOperand[]> fontDict)
        {
            // Private carries two operands, size then offset; the offset counts from the CFF2
            // start, which is what p points to on entry.
            if (!fontDict.TryGetValue(DictOperator.Private, out var operands))
                return null;

            int size = operands[0].IntValue;
            // A size of 0, as WriteFDArray writes for unused groups, means no private dict.
            if (size == 0)
                return null;

            p += operands[1].IntValue;
            var privateDict = ReadDictionary(p, p + size);

            CharString[] subrs = null;
            // The Subrs offset is relative to the private dict start, not to the table start.
            if (privateDict.TryGetValue(DictOperator.Subrs, out operands))
                subrs = ReadCharStrings(p + operands[0].IntValue);

            return new Tuple<Dictionary<DictOperator, CffOperand[]>, CharString[]>(privateDict, subrs);
        }

        private unsafe CharString[] ReadCharStrings(byte* p)
        {
            // A zero count returns null instead of an empty array; WriteCharStrings writes null
            // back as a zero count.
            int count = BE.ReadLONG(p);
            if (count == 0)
                return null;

            var result = new CharString[count];
            // p now sits one byte before the data, so 1-based offsets index it directly.
            int[] offsets = ReadIndexOffsets(ref p, count);

            int start = offsets[0];
            for (int i = 0; i < count; i++)
            {
                int prev = start;
                start = offsets[i + 1];

                int length = start - prev;
                // Zero-length entries stay null, and WriteCharStrings writes null slots as zero
                // length, so dropped glyphs round-trip as null. Example: offsets 1, 11, 11, 16
                // give entries of 10 bytes, none, and 5 bytes.
                if (length > 0)
                {
                    byte[] code = U.ReadBytes(p + prev, length);
                    // The index serves as the glyph ID for top-level charstrings; State uses it to
                    // pick the FD group.
                    result[i] = new CharString(code, i);
                }
            }

            return result;
        }

        private static void WriteCharStrings(FontWriter fw, CharString[] charStrings)
        {
            // Writes a CFF2 INDEX: a 4-byte count, the offset size, count+1 one-based offsets,
            // then the data.
            int count = charStrings != null ? charStrings.Length : 0;
            fw.WriteLONG(count);

            if (count == 0)
                return;

            // first offset calc is the length of the tables, then compare it with the max offset
            int pos = 0;
            // A first pass sums the data bytes to choose the narrowest offset width. Offsets start
            // at 1, so the last one is total+1, and a total under 255 keeps it within one byte.
            for (int i = 0; i < count; i++)
            {
                var cs = charStrings[i];
                if (cs != null)
                    pos += cs.Bytes.Length;
            }

            if (pos < 255) // offsets are 1 byte properly, no additional compaction needed
            {
                fw.WriteBYTE(1); // offsetSize is 1 byte

                // Each offset is written before its entry's length is added, and the end offset
                // follows the loop. Entries of 10 bytes, null and 5 bytes give 1, 11, 11, 16.
                pos = 1;
                for (int i = 0; i < count; i++)
                {
                    fw.WriteInt_BYTE(pos);
                    var cs = charStrings[i];
                    if (cs != null)
                        pos += cs.Bytes.Length;
                }
                fw.WriteInt_BYTE(pos);
            }
            else if (pos < 65535) // offsets are 2 bytes
            {
                fw.WriteBYTE(2);

                pos = 1;
                for (int i = 0; i < count; i++)
                {
                    fw.WriteInt_USHORT(pos);
                    var cs = charStrings[i];
                    if (cs != null)
                        pos += cs.Bytes.Length;
                }
                fw.WriteInt_USHORT(pos);
            }
            else if (pos < 16777215)
            {
                fw.WriteBYTE(3);

                pos = 1;
                for (int i = 0; i < count; i++)
                {
                    fw.WriteUINT24(pos);
                    var cs = charStrings[i];
                    if (cs != null)
                        pos += cs.Bytes.Length;
                }
                fw.WriteUINT24(pos);
            }
            else
            {
                fw.WriteBYTE(4);

                pos = 1;
                for (int i = 0; i < count; i++)
                {
                    fw.WriteLONG(pos);
                    var cs = charStrings[i];
                    if (cs != null)
                        pos += cs.Bytes.Length;
                }
                fw.WriteLONG(pos);
            }

            // Data bytes in order; null entries add nothing, which matches their equal
            // neighbouring offsets.
            for (int i = 0; i < count; i++)
            {
                var cs = charStrings[i];
                if (cs != null)
                    fw.WriteDATA(cs.Bytes);
            }
        }

        // ReadIndexOffsets and WriteCharStrings must be agreed items
        private static unsafe int[] ReadIndexOffsets(ref byte* pIndex, int count)
        {
            // Reads the count+1 offsets of an INDEX whose 32-bit count is at pIndex, with the
            // offset size at byte 4 and the offsets from byte 5.
            byte* pData = pIndex;

            int sizeof_offset = pData[4];
            int[] offsets = new int[count + 1];

            pData += 5;

            // An offset size outside 1 to 4 leaves every offset at 0.
            switch (sizeof_offset)
            {
                case 1:
                    for (int i = 0; i <= count; i++)
                        offsets[i] = pData[i];
                    pData += count + 1;
                    break;

                case 2:
                    for (int i = 0; i <= count; i++)
                    {
                        offsets[i] = BE.ReadUSHORT_Int(pData);
                        pData += 2;
                    }
                    break;

                case 3:
                    for (int i = 0; i <= count; i++)
                    {
                        offsets[i] = BE.ReadUINT24_Int(pData);
                        pData += 3;
                    }
                    break;

                case 4:
                    for (int i = 0; i <= count; i++)
                    {
                        offsets[i] = BE.ReadLONG(pData);
                        pData += 4;
                    }
                    break;
            }

            // pIndex is left one byte before the data because INDEX offsets count from 1, offset 1
            // being the first data byte; callers add offsets[i] to the updated pointer.
            pIndex = pData - 1;
            return offsets;
        }

        private unsafe Dictionary<DictOperator, CffOperand[]> ReadDictionary(
            byte* p, byte* pEnd)
        {
            // Operands pile up in a list until an operator byte arrives; the operator takes a copy
            // and the list is cleared.
            var dict = new Dictionary<DictOperator, CffOperand[]>();
            var operands = new List<CffOperand>();

            while (p < pEnd)
            {
                int code = *p;

                // One-byte integer: the byte minus 139, covering -107 to 107.
                if (code >= 32 && code <= 246)
                {
                    operands.Add(new CffIntOperand(code - 139));
                    p += 1;
                    continue;
                }

                // Operator byte. Escape 12 uses the next byte as the index into the second table;
                // other codes up to 25 index the first table directly.
                if (code <= 25)
                {
                    DictOpDesc op = null;

                    if (code != 12)
                    {
                        op = DictB0ToOperator[code];
                        p += 1;
                    }
                    else
                    {
                        code = p[1];
                        if (code < 38)
                            op = DictB1ToOperator[code];
                        p += 2;
                    }

                    // Unknown operators go straight to clearing the pending operands.
                    if (op != null)
                    {
                        // Too few operands is reported through Err; if that returns, the operands
                        // are dropped without adding the operator. A second occurrence of an
                        // operator makes Dictionary.Add throw ArgumentException.
                        if (operands.Count < op.MinCount)
                            Err.NotEnoughDictOperands(op.Operator, op.MinCount, operands.Count);
                        else if (op.Operator == DictOperator.blend)
                        {
                            // keep default values for the next operator, drop region deltas
                            int n = operands[operands.Count - 1].IntValue;
                            // blend's last operand is n, and before it sit n defaults and n*k
                            // deltas, where k is the region count for the vsindex already in this
                            // dict, or 0. Removing n*k+1 items leaves the defaults for the next
                            // operator. Example: n=1, k=2, [a, d1, d2, 1] becomes [a].
                            int vsIndex = dict.TryGetValue(DictOperator.vsindex, out var vs) ? vs[0].IntValue : 0;
                            int k = _regionCounts != null ? _regionCounts[vsIndex] : 0;
                            operands.RemoveRange(operands.Count - 1 - n * k, n * k + 1);
                            continue;
                        }
                        else
                            dict.Add(op.Operator, operands.ToArray());
                    }

                    operands.Clear();
                    continue;
                }

                if (code >= 247 && code <= 250)
                {
                    // Two-byte positive integer: (b0-247)*256+b1+108, giving 108 to 1131. Example:
                    // 248, 136 gives 500.
                    operands.Add(new CffIntOperand((code - 247) * 256 + p[1] + 108));
                    p += 2;
                    continue;
                }

                if (code >= 251 && code <= 254)
                {
                    // Two-byte negative mirror: 252, 136 gives -(1*256)-136-108 = -500.
                    operands.Add(new CffIntOperand(-(code - 251) * 256 - p[1] - 108));
                    p += 2;
                    continue;
                }

                if (code == 30) // real number
                {
                    // ParseFloatOperand advances p past all the nibble bytes itself.
                    operands.Add(ParseFloatOperand(ref p));
                    continue;
                }

                if (code == 28)
                {
                    // Code 28 carries a signed 16-bit value and code 29 a 32-bit value;
                    // Reserve2Bytes and Reserve4Bytes rely on these forms.
                    operands.Add(new CffIntOperand(BE.ReadSHORT_Int(p + 1)));
                    p += 3;
                    continue;
                }

                if (code == 29)
                {
                    operands.Add(new CffIntOperand(BE.ReadLONG(p + 1)));
                    p += 5;
                    continue;
                }

                // Codes 26, 27, 31 and 255 reach here and are skipped one byte at a time.
                p += 1; // reserved
            }

            return dict;
        }

        private static unsafe CffFloatOperand ParseFloatOperand(ref byte* pp)
        {
            // implementation based on CFF specification
            // "Table 5 Nibble Definitions"

            double value = 0;
            double fraction = 0.1;
            int expSign = 0;
            int exponent = 0;

            // p starts after the 30 prefix byte, and nibbles are taken high then low. @decimal is
            // 0 before any digit, 1 in the integer part and 2 after a decimal point or exponent
            // marker; digits then go into the fraction, or into the exponent once expSign is set.
            // Nibble D, and a minus after digits, are ignored.
            byte* p = pp + 1;
            int @decimal = 0;
            int code = 0;
            int state = 0;
            bool first = true;
            bool negative = false;

            do
            {
                // read nibble
                if (first)
                {
                    code = *p; // first time read byte from pointer
                    state = code >> 4;
                    first = false;
                    ++p; // move to next byte
                }
                else
                {
                    state = code & 0xF; // read code now
                    first = true;
                }

                if (state <= 9)
                {
                    if (@decimal < 2)
                    {
                        value = value * 10 + state;
                        @decimal = 1; // LAST_IS_DIGIT
                    }
                    else if (expSign == 0)
                    {
                        value += fraction * state;
                        fraction *= 0.1;
                    }
                    else
                    {
                        exponent = exponent * 10 + state;
                    }
                }
                else if (@decimal == 0 && state == 0xE) // FP_NEGATIVE
                {
                    negative = true;
                    @decimal = 1; // LAST_IS_DIGIT
                }
                else if (@decimal < 2 && state == 0xA) // DECIMAL
                {
                    @decimal = 2; // LAST_HAS_DECIMAL
                }
                else if (expSign == 0)
                {
                    if (state == 0xB) // POSITIVE_EXPONENT
                    {
                        expSign = 1;
                        @decimal = 2;
                    }
                    else if (state == 0xC) // NEGATIVE_EXPONENT
                    {
                        expSign = -1;
                        @decimal = 2;
                    }
                }
            } while (state != 0xf);

            // Example: 30, E2, A2, 5F: E sets negative, 2 gives 2, A starts the fraction, 2 and 5
            // make 2.25, F stops, and the result is -2.25.
            if (negative)
                value = -value;

            // The exponent is applied once at the end: nibbles 1, 2, B, 3 give 12 * 10^3 = 12000.
            if (expSign != 0)
                value *= Math.Pow(10, exponent * expSign);

            // The raw bytes from the 30 prefix through the byte holding the terminating nibble are
            // kept so WriteOperands can write the operand back unchanged; pp then moves past them.
            byte[] bits = U.ReadBytes(pp, (int)(p - pp));
            pp = p;

            return new CffFloatWithBits((float)value, bits);
        }

        private void WriteTopDict(FontWriter fw)
        {
            // Entries go out in DictOperator order, each as its operands followed by its operator
            // bytes.
            var operands = PrepareOperators(_topDict);

            // Reset first so that a position left from an earlier Serialize call is not patched
            // when the operator is absent this time.
            _charStringsOffset = -1;
            _fdArrayOffset = -1;
            _fdSelectOffset = -1;

            for (int i = 0; i < operands.Length; i++)
            {
                var v = operands[i];
                if (v == null)
                    continue;

                var oper = (DictOperator)i;

                switch (oper)
                {
                    case DictOperator.vstore:
                        // vstore is not supported in cff - private dicts
                        continue;

                    case DictOperator.CharStrings:
                        // Offset operands are written as a 5-byte integer placeholder, prefix 29
                        // plus four bytes, and the original operand is not used; Serialize and the
                        // Write* methods fill in the value later.
                        _charStringsOffset = Reserve4Bytes(fw);
                        WriteOperator(fw, oper);
                        continue;

                    case DictOperator.FDArray:
                        _fdArrayOffset = Reserve4Bytes(fw);
                        WriteOperator(fw, oper);
                        continue;

                    case DictOperator.FDSelect:
                        // Single-group fonts get no FDSelect even if the source had one, in line
                        // with the constructor, which reads FDSelect only for several groups.
                        if (_cidGroups.Length <= 1)
                            continue;
                        _fdSelectOffset = Reserve4Bytes(fw);
                        WriteOperator(fw, oper);
                        continue;
                }

                WriteOperands(fw, v);
                WriteOperator(fw, oper);
            }
        }

        private void WriteFontDict(FontWriter fw, CIDGroup group)
        {
            // Only Private and FontMatrix are kept from each font dict; -1 tells WriteFDArray that
            // no private slot exists.
            group.PrivateDictOffset = -1;

            if (group.FontDict.TryGetValue(DictOperator.Private, out var operands))
            {
                // Private is written as a 2-byte size placeholder followed by a 4-byte offset
                // placeholder, the order in which ReadPrivateDict reads its operands; WriteFDArray
                // fills both once the private dict is appended.
                group.PrivateDictSize = Reserve2Bytes(fw);
                group.PrivateDictOffset = Reserve4Bytes(fw);

                WriteOperator(fw, DictOperator.Private);
            }

            if (group.FontDict.TryGetValue(DictOperator.FontMatrix, out operands))
            {
                // The FontMatrix floats are written from the bytes kept when they were parsed.
                WriteOperands(fw, operands);
                WriteOperator(fw, DictOperator.FontMatrix);
            }
        }

        private int WritePrivateDict(
            FontWriter fw,
            Dictionary<DictOperator, CffOperand[]> privateDict,
            CharString[] subrs)
        {
            // Returns the private dict's own byte length, excluding the local subrs written after
            // it; WriteFDArray stores that as the Private size.
            int dictOffset = fw.NextPosition;

            var operands = PrepareOperators(privateDict);

            int subrsOffset = -1;

            for (int i = 0; i < operands.Length; i++)               
            {
                var v = operands[i];
                if (v == null)
                    continue;

                var oper = (DictOperator)i;

                switch (oper)
                {
                    case DictOperator.vsindex:
                        // vsindex is not supported in cff
                        continue;

                    case DictOperator.Subrs:
                        // Subrs gets a 2-byte placeholder whose value becomes the offset from the
                        // dict start. That equals the dict length, because the subrs INDEX follows
                        // directly.
                        subrsOffset = Reserve2Bytes(fw);
                        WriteOperator(fw, oper);
                        continue;
                }

                WriteOperands(fw, v);
                WriteOperator(fw, oper);
            }

            int pos = fw.NextPosition;

            // A dict without Subrs writes nothing more; Subrs with a null list writes an INDEX
            // with a zero count.
            if (subrsOffset > 0)
            {
                fw.NextPosition = subrsOffset;
                fw.WriteInt_SHORT(pos - dictOffset);
                fw.NextPosition = pos;

                WriteCharStrings(fw, subrs);
            }
            return pos - dictOffset;
        }

        private static CffOperand[][] PrepareOperators(Dictionary<DictOperator, CffOperand[]> dict)
        {
            // One slot per enum member, null where the dict lacks the operator, so callers iterate
            // in enum order whatever the dictionary's own enumeration order.
            var operators = new CffOperand[DictOperatorCount][];

            for (int i = 0; i < DictOperatorCount; i++)
            {
                if (dict.TryGetValue((DictOperator)i, out var operands))
                    operators[i] = operands;
            }

            return operators;
        }

        // offset of the size is returned
        private static int Reserve2Bytes(FontWriter fw)
        {
            // Prefix 28 makes ReadDictionary decode the next two bytes as a signed 16-bit operand,
            // so a patched value reads back as an integer; -1 only marks the slot until then. The
            // returned position skips the prefix byte.
            fw.WriteBYTE(28);
            fw.WriteSHORT(-1);
            return fw.NextPosition - 2;
        }

        // offset of the size is returned
        private static int Reserve4Bytes(FontWriter fw)
        {
            // Same as Reserve2Bytes with prefix 29 and a 32-bit value.
            fw.WriteBYTE(29);
            fw.WriteLONG(-1);
            return fw.NextPosition - 4;
        }

        private static void WriteOperands(FontWriter fw, CffOperand[] operands)
        {
            for (int i = 0; i < operands.Length; i++)
            {
                var op = operands[i];
                // Floats are written only from the bytes kept at parse time; a float without them
                // is reported through Err.
                if (op is CffFloatOperand floatOp)
                {
                    if (floatOp is CffFloatWithBits floatBits)
                        fw.WriteDATA(floatBits.Bits);
                    else
                        Err.NoBinaryDataForFloatOperand();
                    continue;
                }

                int opVal = op.IntValue;

                // The smallest encoding is tried first. Example: 100 is written as the single byte
                // 239.
                if (opVal < 108 && opVal >= -107)
                {
                    fw.WriteInt_BYTE(opVal + 139);
                    continue;
                }

                if (opVal < 1132 && opVal >= 108)
                {
                    // Example: 500 - 108 = 392, so the first byte is 1 + 247 = 248 and the second
                    // 136; the reader rebuilds 1*256 + 136 + 108 = 500.
                    opVal -= 108;
                    fw.WriteInt_BYTE((opVal >> 8) + 247);
                    fw.WriteInt_BYTE(opVal);
                    continue;
                }

                if (opVal < -107 && opVal >= -1131)
                {
                    // Example: -500 gives -(-500 + 108) = 392, bytes 252 and 136, read back as
                    // -(1*256) - 136 - 108 = -500.
                    opVal = -(opVal + 108);
                    fw.WriteInt_BYTE((opVal >> 8) + 251);
                    fw.WriteInt_BYTE(opVal);
                    continue;
                }

                if (opVal < 32768 && opVal >= -32768)
                {
                    // Values beyond ±1131 that fit in 16 bits take prefix 28 and two bytes;
                    // anything larger takes prefix 29 and four.
                    fw.WriteBYTE(28);
                    fw.WriteInt_SHORT(opVal);
                    continue;
                }

                fw.WriteBYTE(29);
                fw.WriteLONG(opVal);
            }
        }

        private static void WriteOperator(FontWriter fw, DictOperator op)
        {
            // The second byte is written only for two-byte escape-12 operators.
            var bytes = DictOpEncoding[op]; // guaranteed no exception

            fw.WriteBYTE(bytes[0]);
            if (bytes.Length > 1)
                fw.WriteBYTE(bytes[1]);
        }

        /// <summary>
        /// Holds one charstring's bytes and converts them on demand into outline commands, caching
        /// the result. Subroutines are CharString instances too, and they are interpreted into the
        /// caller's State.
        /// </summary>
        public class CharString
        {
            private readonly byte[] _bytes;
            /// <summary>
            /// Built once by GetCommands, then shared by all callers.
            /// </summary>
            private CffCommand[] _commands;

            /// <summary>
            /// Used only to pick the FD group when this charstring is converted as a glyph.
            /// </summary>
            private readonly int _gid;
            /// <summary>
            /// Ten nested subroutine calls are allowed; reaching the eleventh is reported.
            /// </summary>
            private const int MAX_SUBR_NESTING = 10;
            /// <summary>
            /// Capacity given to the CffStack of each conversion.
            /// </summary>
            private const int MAX_ARGUMENT_STACK_DEPTH = 513;

            /// <summary>
            /// IDs the interpreter switches on; they are separate from byte codes, which the two
            /// tables below map onto them.
            /// </summary>
            internal enum CSOperator
            {
                hstem, vstem, vmoveto, rlineto, hlineto, vlineto, rrcurveto,
                callsubr,
                hstemhm, hintmask, cntrmask, rmoveto, hmoveto, vstemhm,
                rcurveline, rlinecurve, vvcurveto, hhcurveto, callgsubr, vhcurveto, hvcurveto,
                hflex, flex, hflex1, flex1,
                vsindex, blend
            }

            /// <summary>
            /// Pairs an operator with the minimum stack depth checked before it runs.
            /// </summary>
            internal class CSOpDesc
            {
                public CSOperator ID;
                public int MinArg;
            }

            /// <summary>
            /// Indexed by byte codes below 32 other than 12 and 28, which ConvertToCommands handles
            /// first; a null slot leaves the stack as it is.
            /// </summary>
            private static readonly CSOpDesc[] CSB0ToOperator = new CSOpDesc[]
            {
            // B0 : operator name : min number of arguments
            null,                                                                                     //  0
            new CSOpDesc() { ID = CSOperator.hstem,     MinArg = 2 },                                 //  1
            null,                                                                                     //  2
            new CSOpDesc() { ID = CSOperator.vstem,     MinArg = 2 },                                 //  3
            new CSOpDesc() { ID = CSOperator.vmoveto,   MinArg = 1 },                                 //  4
            new CSOpDesc() { ID = CSOperator.rlineto,   MinArg = 2 },                                 //  5
            new CSOpDesc() { ID = CSOperator.hlineto,   MinArg = 1 },                                 //  6
            new CSOpDesc() { ID = CSOperator.vlineto,   MinArg = 1 },                                 //  7
            new CSOpDesc() { ID = CSOperator.rrcurveto, MinArg = 6 },                                 //  8
            null,                                                                                     //  9
            new CSOpDesc() { ID = CSOperator.callsubr,  MinArg = 1 },                                 //  10
            null, null, null, null,                                                                   //  11-14
            new CSOpDesc() { ID = CSOperator.vsindex,   MinArg = 1 },                                 //  15
            new CSOpDesc() { ID = CSOperator.blend,     MinArg = 1 },                                 //  16
            null,                                                                                     //  17
            new CSOpDesc() { ID = CSOperator.hstemhm,   MinArg = 2 },                                 //  18
            new CSOpDesc() { ID = CSOperator.hintmask,  MinArg = 0 },                                 //  19
            new CSOpDesc() { ID = CSOperator.cntrmask,  MinArg = 0 },                                 //  20
            new CSOpDesc() { ID = CSOperator.rmoveto,   MinArg = 2 },                                 //  21
            new CSOpDesc() { ID = CSOperator.hmoveto,   MinArg = 1 },                                 //  22
            new CSOpDesc() { ID = CSOperator.vstemhm,   MinArg = 2 },                                 //  23
            new CSOpDesc() { ID = CSOperator.rcurveline,MinArg = 8 },                                 //  24
            new CSOpDesc() { ID = CSOperator.rlinecurve,MinArg = 8 },                                 //  25
            new CSOpDesc() { ID = CSOperator.vvcurveto, MinArg = 4 },                                 //  26
            new CSOpDesc() { ID = CSOperator.hhcurveto, MinArg = 4 },                                 //  27
            null,                                                                                     //  28
            new CSOpDesc() { ID = CSOperator.callgsubr, MinArg = 1 },                                 //29
            new CSOpDesc() { ID = CSOperator.vhcurveto, MinArg = 4 },                                 //30
            new CSOpDesc() { ID = CSOperator.hvcurveto, MinArg = 4 },                                 //31
            };

            // note: B1 is the second byte of 2-byte operator, decimal value is actual - 34
            private static readonly CSOpDesc[] CSB1ToOperator = new CSOpDesc[]
            {
            // B1 : operator name : min number of arguments
            new CSOpDesc() { ID = CSOperator.hflex,   MinArg = 7 },                                     // 34
            new CSOpDesc() { ID = CSOperator.flex,    MinArg = 13 },                                    // 35
            new CSOpDesc() { ID = CSOperator.hflex1,  MinArg = 9 },                                     // 36
            new CSOpDesc() { ID = CSOperator.flex1,   MinArg = 11 },                                    // 37
            };

            internal CharString(byte[] bytes, int gid)
            {
                _bytes = bytes;
                _gid = gid;
            }

            public byte[] Bytes => _bytes;

            /// <summary>
            /// Zero until GetCommands has converted a charstring with at least one command; then
            /// the highest Y among its commands.
            /// </summary>
            public float YMax { get; private set; }

            internal CffCommand[] GetCommands(Cff2Table cff2)
            {
                // Double-checked: a lock-free read first, then a second check under a lock on the
                // owning table, so a charstring is converted once. The lock also makes conversions
                // of all glyphs of one table take turns.
                var commands = _commands;
                if (commands == null)
                {
                    lock (cff2)
                    {
                        commands = _commands;
                        if (commands == null)
                        {
                            // A fresh State per conversion supplies the stack, the pen position
                            // and this glyph's FD subrs.
                            var state = new State(cff2, _gid);

                            ConvertToCommands(state);

                            commands = state.Commands.ToArray();
                            if (commands.Length > 0)
                                UpdateYMax(commands);

                            _commands = commands;
                        }
                    }
                }

                return commands;
            }

            private void UpdateYMax(CffCommand[] cmds)
            {
                // Called only with non-empty arrays, so cmds[0] exists.
                float y = cmds[0].Y;
                for (int j = 1; j < cmds.Length; ++j)
                {
                    if (y < cmds[j].Y)
                        y = cmds[j].Y;
                }
                YMax = y;
            }

            private unsafe
                void ConvertToCommands(State state)
            {
                // Checked on entry, so it also guards each subroutine call; the caller raises
                // CallDepth before recursing.
                if (state.CallDepth > MAX_SUBR_NESTING)
                    Err.CffSubrNestingOverflow(MAX_SUBR_NESTING);

                int length = _bytes.Length;
                // Pins the managed array so the interpreter can walk it by pointer.
                fixed (byte* ptr = _bytes)
                    ConvertToCommands(state, ptr, ptr + length);
            }

            /// <summary>
            /// Interpreter state shared by a glyph and every subroutine it calls: one stack, one
            /// pen position and one hint count, so a subroutine can consume operands its caller
            /// pushed and move the pen for it.
            /// </summary>
            private class State
            {
                public CffStack Stack;
                public List<CffCommand> Commands;
                /// <summary>
                /// Current point in font units, starting at 0,0; each operator adds relative deltas
                /// to it.
                /// </summary>
                public float X, Y;

                public CharString[] LocalSubrs;
                public CharString[] GlobalSubrs;

                public int CallDepth;
                /// <summary>
                /// Total stem hints seen so far; hintmask and cntrmask use it to know how many mask
                /// bytes follow.
                /// </summary>
                public int Hints;
                /// <summary>
                /// Starts from the private dict's vsindex if there is one, else 0; a vsindex
                /// operator overrides it.
                /// </summary>
                public int VsIndex;
                public int[] RegionCounts;
                
                public State(Cff2Table cff2, int gid)
                {
                    Stack = new CffStack(MAX_ARGUMENT_STACK_DEPTH);
                    Commands = new List<CffCommand>();

                    // The glyph ID picks the FD group; single-group fonts have no index table and
                    // use group 0.
                    int i = cff2._cidGroupIndices != null ? cff2._cidGroupIndices[gid] : 0;
                    var group = cff2._cidGroups[i];
                    LocalSubrs = group.LocalSubrs;
                    GlobalSubrs = cff2._globalSubrs;
                    RegionCounts = cff2._regionCounts;
                    if (group.PrivateDict != null && group.PrivateDict.TryGetValue(DictOperator.vsindex, out var vs))
                        VsIndex = vs[0].IntValue;
                }

                public void MoveTo()
                {
                    Commands.Add(new CffMoveTo(X, Y));
                }

                public void LineTo()
                {
                    Commands.Add(new CffLineTo(X, Y));
                }

                public void CurveTo(float x1, float y1, float x2, float y2)
                {
                    Commands.Add(new CffCurveTo(x1, y1, x2, y2, X, Y));
                }
            }

            /// <summary>
            /// Walks the bytes from p to pEnd: number codes push onto the shared stack, and
            /// operator codes look up a descriptor, check its minimum argument count and run it.
            /// rmoveto pops dy before dx, while the multi-segment operators dequeue from the oldest
            /// argument forward.
            /// </summary>
            private unsafe 
                void ConvertToCommands(State state, byte* p, byte* pEnd)
            {
                var s = state.Stack;

                while (p < pEnd)
                {
                    int code = *p;
                    CSOpDesc op = null;
                    if (code == 12)
                    {
                        // Escape 12: only 34 to 37, the flex family, are known; other second bytes
                        // are skipped without touching the stack.
                        code = p[1];
                        if (code >= 34 && code < 38)
                            op = CSB1ToOperator[code - 34];
                        p += 2;
                    }
                    else if (code == 28)
                    {
                        // Code 28: a signed 16-bit integer in the next two bytes.
                        s.Push(new CffIntOperand(BE.ReadSHORT_Int(p + 1)));
                        p += 3;
                        continue;
                    }
                    else if (code < 32)
                    {
                        op = CSB0ToOperator[code];
                        p++;
                    }
                    else if (code < 247)
                    {
                        s.Push(new CffIntOperand(code - 139));
                        p++;
                        continue;
                    }
                    else if (code < 251)
                    {
                        s.Push(new CffIntOperand((code - 247) * 256 + p[1] + 108));
                        p += 2;
                        continue;
                    }
                    else if (code < 255)
                    {
                        s.Push(new CffIntOperand(-(code - 251) * 256 - p[1] - 108));
                        p += 2;
                        continue;
                    }
                    else
                    {
                        // Code 255: a 32-bit fixed-point number, pushed as a float.
                        s.Push(new CffFloatOperand(BE.ReadFIXED(p + 1)));
                        p += 5;
                        continue;
                    }

                    if (op != null)
                    {
                        // Too few arguments are reported through Err.
                        if (s.Count < op.MinArg)
                            Err.NotEnoughCSOperands(op.ID, op.MinArg, s.Count);

                        switch (op.ID)
                        {
                            // arguments are popped in reverse order

                            case CSOperator.hstem:
                            case CSOperator.vstem:
                            case CSOperator.hstemhm:
                            case CSOperator.vstemhm:
                                // Each pair of stack values is one stem; the stack is then
                                // emptied.
                                state.Hints += s.Count >> 1;
                                s.Clear();
                                break;

                            case CSOperator.hintmask:
                            case CSOperator.cntrmask:
                                // Pairs left on the stack before a mask count as implicit stems.
                                // The mask takes one bit per hint, rounded up to whole bytes,
                                // which are skipped: 5 hints need (5+7)>>3 = 1 byte, 9 hints need
                                // 2.
                                state.Hints += s.Count >> 1;
                                p += (state.Hints + 7) >> 3;
                                s.Clear();
                                break;

                            case CSOperator.vsindex:
                                state.VsIndex = s.PopInt();
                                s.Clear();
                                break;

                            case CSOperator.blend:
                                {
                                    // keep default values, drop region deltas
                                    int n = s.PopInt();
                                    // The stack holds n defaults, then n*k deltas, then n. After n
                                    // is popped, n*k more pops remove the deltas and leave the
                                    // defaults for the next operator; n=2, k=3 removes 6 values.
                                    int k = state.RegionCounts != null ? state.RegionCounts[state.VsIndex] : 0;
                                    for (int i = 0; i < n * k; i++)
                                        s.PopFloat();
                                }
                                break;

                            case CSOperator.rmoveto:
                                state.Y += s.PopFloat();
                                state.X += s.PopFloat();
                                state.MoveTo();
                                break;

                            case CSOperator.vmoveto:
                                state.Y += s.PopFloat();
                                state.MoveTo();
                                break;

                            case CSOperator.hmoveto:
                                state.X += s.PopFloat();
                                state.MoveTo();
                                break;

                            case CSOperator.rlineto:
                                // Pairs of dx, dy, each drawing one line from the current point.
                                while (s.Count > 0)
                                {
                                    state.X += s.DequeueFloat();
                                    state.Y += s.DequeueFloat();
                                    state.LineTo();
                                }
                                break;

                            case CSOperator.hlineto:
                                // An odd count starts with a horizontal line, then vertical and
                                // horizontal alternate; an even count works in pairs starting
                                // horizontal. Example: 10, 20, 30 draws x+10, then y+20, then
                                // x+30.
                                if ((s.Count & 1) != 0)
                                {
                                    state.X += s.DequeueFloat();
                                    state.LineTo();

                                    while (s.Count > 0)
                                    {
                                        state.Y += s.DequeueFloat();
                                        state.LineTo();

                                        state.X += s.DequeueFloat();
                                        state.LineTo();
                                    }
                                    break;
                                }

                                while (s.Count > 0)
                                {
                                    state.X += s.DequeueFloat();
                                    state.LineTo();

                                    state.Y += s.DequeueFloat();
                                    state.LineTo();
                                }
                                break;

                            case CSOperator.vlineto:
                                // Mirror of hlineto, with vertical lines first.
                                if ((s.Count & 1) != 0)
                                {
                                    state.Y += s.DequeueFloat();
                                    state.LineTo();

                                    while (s.Count > 0)
                                    {
                                        state.X += s.DequeueFloat();
                                        state.LineTo();

                                        state.Y += s.DequeueFloat();
                                        state.LineTo();
                                    }
                                    break;
                                }

                                while (s.Count > 0)
                                {
                                    state.Y += s.DequeueFloat();
                                    state.LineTo();

                                    state.X += s.DequeueFloat();
                                    state.LineTo();
                                }
                                break;

                            case CSOperator.callsubr:
                            case CSOperator.callgsubr:
                                {
                                    // callsubr uses the glyph's FD local subrs and callgsubr the
                                    // global ones; a null list is reported.
                                    CharString[] subrs =
                                        op.ID == CSOperator.callsubr ?
                                        state.LocalSubrs : state.GlobalSubrs;
                                    if (subrs == null)
                                        Err.CallToMissingSubr();
                                    int count = subrs.Length;

                                    const int BIAS_MIN = 107;
                                    const int BIAS_MAX = 1131;

                                    int bias;

                                    // The operand is biased by the list size so that small indices
                                    // fit in one byte: under 1240 subrs the bias is 107, under
                                    // 33900 it is 1131, else 32768. Example: 500 subrs and operand
                                    // -107 call subr 0.
                                    if (count < 1240)
                                        bias = BIAS_MIN;
                                    else if (count < 33900)
                                        bias = BIAS_MAX;
                                    else
                                        bias = 32768;

                                    int subrNumber = s.PopInt() + bias;
                                    if (subrNumber < 0 || subrNumber >= count)
                                        Err.OutOfBoundsSubr();

                                    // The callee shares this State, so it sees and consumes this
                                    // charstring's stack.
                                    state.CallDepth++;
                                    subrs[subrNumber].ConvertToCommands(state);
                                    state.CallDepth--;
                                }
                                break;

                            case CSOperator.rrcurveto:
                                {
                                    // Each six values are dx1 dy1 dx2 dy2 dx3 dy3, each relative
                                    // to the previous point; x and y accumulate, so the control
                                    // points become absolute.
                                    float x = state.X, y = state.Y;
                                    while (s.Count > 0)
                                    {
                                        float x1 = x += s.DequeueFloat(), y1 = y += s.DequeueFloat();
                                        float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                        state.X = x += s.DequeueFloat();
                                        state.Y = y += s.DequeueFloat();

                                        state.CurveTo(x1, y1, x2, y2);
                                    }
                                }
                                break;

                            case CSOperator.rcurveline:
                                {
                                    float x = state.X, y = state.Y;
                                    // Curves take six values each while more than two remain; the
                                    // last two draw a closing line.
                                    while (s.Count > 2)
                                    {
                                        float x1 = x += s.DequeueFloat(), y1 = y += s.DequeueFloat();
                                        float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                        state.X = x += s.DequeueFloat();
                                        state.Y = y += s.DequeueFloat();

                                        state.CurveTo(x1, y1, x2, y2);
                                    }
                                    state.X += s.DequeueFloat();
                                    state.Y += s.DequeueFloat();
                                    state.LineTo();
                                }
                                break;

                            case CSOperator.rlinecurve:
                                // Lines take pairs while more than six values remain; the final
                                // six form a curve.
                                while (s.Count > 6)
                                {
                                    state.X += s.DequeueFloat();
                                    state.Y += s.DequeueFloat();
                                    state.LineTo();
                                }
                                {
                                    float x = state.X, y = state.Y;

                                    float x1 = x += s.DequeueFloat(), y1 = y += s.DequeueFloat();
                                    float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                    state.X = x += s.DequeueFloat();
                                    state.Y = y += s.DequeueFloat();

                                    state.CurveTo(x1, y1, x2, y2);
                                }
                                break;

                            case CSOperator.hhcurveto:
                                {
                                    // With an odd count the first value is dy1, added before the
                                    // first curve so it offsets that curve's first control point.
                                    // Each curve then takes dxa dxb dyb dxc and ends at the y of
                                    // its second control point.
                                    if ((s.Count & 1) != 0)
                                        state.Y += s.DequeueFloat();

                                    float x = state.X, y = state.Y;
                                    while (s.Count > 0)
                                    {
                                        float x1 = x += s.DequeueFloat(), y1 = y;
                                        float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                        state.X = x += s.DequeueFloat();
                                        state.Y = y;

                                        state.CurveTo(x1, y1, x2, y2);
                                    }
                                }
                                break;

                            case CSOperator.vvcurveto:
                                {
                                    // Mirror of hhcurveto: an odd count's first value is dx1, and
                                    // each curve takes dya dxb dyb dyc.
                                    if ((s.Count & 1) != 0)
                                        state.X += s.DequeueFloat();

                                    float x = state.X, y = state.Y;
                                    while (s.Count > 0)
                                    {
                                        float x1 = x, y1 = y += s.DequeueFloat();
                                        float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                        state.X = x;
                                        state.Y = y += s.DequeueFloat();

                                        state.CurveTo(x1, y1, x2, y2);
                                    }
                                }
                                break;

                            case CSOperator.hvcurveto:
                                {
                                    float x = state.X, y = state.Y;

                                    // count>>2 & 1 separates the two argument shapes: counts of
                                    // 4+8n (optionally +1), such as 4, 5, 12, 13, start with one
                                    // horizontal-start curve; counts of 8n (optionally +1), such
                                    // as 8, 9, 16, start a run of 8-value pairs. Example: 10 20 30
                                    // 40 5 from (0,0) gives control points (10,0) and (30,30) and
                                    // ends at (35,70).
                                    if ((s.Count >> 2 & 1) != 0)
                                    {
                                        float x1 = x += s.DequeueFloat(), y1 = y;
                                        float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                        y += s.DequeueFloat();

                                        // Each curve is held back until the loop knows whether
                                        // another follows, because only the last one can take the
                                        // optional final value.
                                        while (s.Count >= 8)
                                        {
                                            state.X = x;
                                            state.Y = y;
                                            state.CurveTo(x1, y1, x2, y2);

                                            x1 = x;
                                            y1 = y += s.DequeueFloat();
                                            x2 = x += s.DequeueFloat();
                                            y2 = y += s.DequeueFloat();

                                            state.X = x += s.DequeueFloat();
                                            state.Y = y;
                                            state.CurveTo(x1, y1, x2, y2);

                                            x1 = x += s.DequeueFloat();
                                            y1 = y;
                                            x2 = x += s.DequeueFloat();
                                            y2 = y += s.DequeueFloat();
                                            y += s.DequeueFloat();
                                        }

                                        // The optional last value is dxf, which moves the last
                                        // curve's end off the vertical.
                                        if (s.Count > 0)
                                            x += s.DequeueFloat();

                                        state.X = x;
                                        state.Y = y;
                                        state.CurveTo(x1, y1, x2, y2);
                                    }
                                    else
                                    {
                                        // In the even form needCurve holds back the second curve
                                        // of each 8-value group until the next group, or the
                                        // optional final dyf, decides where it ends.
                                        float x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                                        bool needCurve = false;

                                        while (s.Count >= 8)
                                        {
                                            if (needCurve)
                                            {
                                                state.X = x;
                                                state.Y = y;
                                                state.CurveTo(x1, y1, x2, y2);
                                            }

                                            x1 = x += s.DequeueFloat();
                                            y1 = y;
                                            x2 = x += s.DequeueFloat();
                                            y2 = y += s.DequeueFloat();

                                            state.X = x;
                                            state.Y = y += s.DequeueFloat();
                                            state.CurveTo(x1, y1, x2, y2);

                                            x1 = x;
                                            y1 = y += s.DequeueFloat();
                                            x2 = x += s.DequeueFloat();
                                            y2 = y += s.DequeueFloat();

                                            x += s.DequeueFloat();
                                            needCurve = true;
                                        }

                                        if (s.Count > 0)
                                            y += s.DequeueFloat();

                                        state.X = x;
                                        state.Y = y;
                                        state.CurveTo(x1, y1, x2, y2);
                                    }
                                    // Clears any values left once the curves are emitted.
                                    s.Clear();
                                }
                                break;

                            case CSOperator.vhcurveto:
                                {
                                    float x = state.X, y = state.Y;

                                    // Same shapes as hvcurveto with the axes swapped: the single
                                    // leading curve and the first curve of each pair start
                                    // vertically, and the optional last value is dyf in the first
                                    // form and dxf in the second.
                                    if ((s.Count >> 2 & 1) != 0)
                                    {
                                        float x1 = x, y1 = y += s.DequeueFloat();
                                        float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                        x += s.DequeueFloat();

                                        while (s.Count >= 8)
                                        {
                                            state.X = x;
                                            state.Y = y;
                                            state.CurveTo(x1, y1, x2, y2);

                                            x1 = x += s.DequeueFloat();
                                            y1 = y;
                                            x2 = x += s.DequeueFloat();
                                            y2 = y += s.DequeueFloat();

                                            state.X = x;
                                            state.Y = y += s.DequeueFloat();
                                            state.CurveTo(x1, y1, x2, y2);

                                            x1 = x;
                                            y1 = y += s.DequeueFloat();
                                            x2 = x += s.DequeueFloat();
                                            y2 = y += s.DequeueFloat();
                                            x += s.DequeueFloat();
                                        }

                                        if (s.Count > 0)
                                            y += s.DequeueFloat();

                                        state.X = x;
                                        state.Y = y;
                                        state.CurveTo(x1, y1, x2, y2);
                                    }
                                    else
                                    {
                                        float x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                                        bool needCurve = false;
                                        while (s.Count >= 8)
                                        {
                                            if (needCurve)
                                            {
                                                state.X = x;
                                                state.Y = y;
                                                state.CurveTo(x1, y1, x2, y2);
                                            }

                                            x1 = x;
                                            y1 = y += s.DequeueFloat();
                                            x2 = x += s.DequeueFloat();
                                            y2 = y += s.DequeueFloat();

                                            state.X = x += s.DequeueFloat();
                                            state.Y = y;
                                            state.CurveTo(x1, y1, x2, y2);

                                            x1 = x += s.DequeueFloat();
                                            y1 = y;
                                            x2 = x += s.DequeueFloat();
                                            y2 = y += s.DequeueFloat();

                                            y += s.DequeueFloat();
                                            needCurve = true;
                                        }

                                        if (s.Count > 0)
                                            x += s.DequeueFloat();

                                        state.X = x;
                                        state.Y = y;
                                        state.CurveTo(x1, y1, x2, y2);
                                    }
                                    s.Clear();
                                }
                                break;

                            case CSOperator.flex:
                                {
                                    // Two curves from twelve values; the thirteenth, the flex
                                    // depth, plays no part in the outline and is cleared with the
                                    // stack.
                                    float x = state.X, y = state.Y;

                                    float x1 = x += s.DequeueFloat(), y1 = y += s.DequeueFloat();
                                    float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                    state.X = x += s.DequeueFloat();
                                    state.Y = y += s.DequeueFloat();

                                    state.CurveTo(x1, y1, x2, y2);

                                    // second half of curves
                                    x1 = x += s.DequeueFloat();
                                    y1 = y += s.DequeueFloat();
                                    x2 = x += s.DequeueFloat();
                                    y2 = y += s.DequeueFloat();

                                    state.X = x += s.DequeueFloat();
                                    state.Y = y += s.DequeueFloat();

                                    state.CurveTo(x1, y1, x2, y2);

                                    s.Clear();
                                }
                                break;

                            case CSOperator.hflex:
                                {
                                    // apply: first rrcurveto mainly, then all except last one, return to baseline for last coordinate
                                    // https://docs.microsoft.com/en-us/typography/opentype/spec/cff_chappendix#7.4
                                    float x = state.X;
                                    // The seven values give two curves: the first ends at y moved
                                    // by its single dy, and the second keeps that y for its first
                                    // control point and returns to the starting y at its second
                                    // control point and end.
                                    float y = state.Y;
                                    float startY = y;

                                    var x1 = x += s.DequeueFloat();
                                    var y1 = y;
                                    var x2 = x += s.DequeueFloat();
                                    var y2 = y += s.DequeueFloat();

                                    state.X = x += s.DequeueFloat();
                                    state.Y = y;

                                    state.CurveTo(x1, y1, x2, y2);

                                    x1 = x += s.DequeueFloat();
                                    x2 = x += s.DequeueFloat();

                                    state.X = x += s.DequeueFloat();
                                    state.Y = startY;

                                    state.CurveTo(x1, y, x2, startY);
                                }
                                break;

                            case CSOperator.hflex1:
                                {
                                    // apply: last coordinate returns to the starting y
                                    float x = state.X;
                                    // The nine values are dx1 dy1 dx2 dy2 dx3 dx4 dx5 dy5 dx6; the
                                    // second curve's end returns to the starting y whatever the
                                    // earlier dy values.
                                    float y = state.Y;
                                    float startY = y;

                                    float x1 = x += s.DequeueFloat();
                                    float y1 = y += s.DequeueFloat();
                                    float x2 = x += s.DequeueFloat();
                                    float y2 = y += s.DequeueFloat();

                                    state.X = x += s.DequeueFloat();
                                    state.Y = y;

                                    state.CurveTo(x1, y1, x2, y2);

                                    x1 = x += s.DequeueFloat();
                                    y1 = y;
                                    x2 = x += s.DequeueFloat();
                                    y2 = y += s.DequeueFloat();
                                    state.X = x += s.DequeueFloat();
                                    state.Y = startY;

                                    state.CurveTo(x1, y1, x2, y2);
                                }
                                break;

                            case CSOperator.flex1:
                                {
                                    float x = state.X;
                                    float y = state.Y;
                                    float startX = x, startY = y;

                                    float x1 = x += s.DequeueFloat(), y1 = y += s.DequeueFloat();
                                    float x2 = x += s.DequeueFloat(), y2 = y += s.DequeueFloat();

                                    state.X = x += s.DequeueFloat();
                                    state.Y = y += s.DequeueFloat();

                                    state.CurveTo(x1, y1, x2, y2);

                                    x1 = x += s.DequeueFloat();
                                    y1 = y += s.DequeueFloat();
                                    x2 = x += s.DequeueFloat();
                                    y2 = y += s.DequeueFloat();

                                    // The final value goes to whichever axis moved more over the
                                    // first five points, and the other axis returns to its start.
                                    // Example: after totals of dx 100 and dy 10 the last value is
                                    // an x delta and y ends at startY.
                                    if (Math.Abs(x - startX) > Math.Abs(y - startY))
                                    {
                                        state.X = x += s.DequeueFloat();
                                        state.Y = startY;
                                    }
                                    else
                                    {
                                        state.X = startX;
                                        state.Y = y += s.DequeueFloat();
                                    }

                                    state.CurveTo(x1, y1, x2, y2);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One FDArray entry: its font dict, private dict and local subrs as read, plus writer
        /// bookkeeping that Serialize and WriteFDArray set on each call.
        /// </summary>
        public class CIDGroup
        {
            private readonly Dictionary<DictOperator, CffOperand[]> _fontDict;
            private readonly Dictionary<DictOperator, CffOperand[]> _privateDict;
            private readonly CharString[] _localSubrs;

            /// <summary>
            /// Absolute stream positions of the 2-byte size and 4-byte offset placeholders written
            /// by WriteFontDict, taken before compaction; an offset of -1 means the font dict had
            /// no Private.
            /// </summary>
            private int _privateDictSize;
            private int _privateDictOffset;
            /// <summary>
            /// Set by Serialize from the kept glyphs; private dict data is written only for groups
            /// in use.
            /// </summary>
            private bool _inUse;

            internal CIDGroup(
                Dictionary<DictOperator, CffOperand[]> fontDict,
                Dictionary<DictOperator, CffOperand[]> privateDict,
                CharString[] subrs)
            {
                _fontDict = fontDict;
                _privateDict = privateDict;
                _localSubrs = subrs;
            }

            public Dictionary<DictOperator, CffOperand[]> FontDict => _fontDict;

            public Dictionary<DictOperator, CffOperand[]> PrivateDict => _privateDict;

            public CharString[] LocalSubrs => _localSubrs;

            internal int PrivateDictSize { get => _privateDictSize; set => _privateDictSize = value; }

            internal int PrivateDictOffset { get => _privateDictOffset; set => _privateDictOffset = value; }

            internal bool InUse { get => _inUse; set => _inUse = value; }
        }
    }
}

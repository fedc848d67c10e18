/*
 * Parses a version-0 'kern' table into subtables of glyph-pair keys and kerning values. Each key
 * packs the first glyph into the high 16 bits and the second into the low 16. Format 0 pairs are
 * copied as stored. Format 2 class data is expanded into an explicit, ascending pair list. After
 * loading, each subtable builds an index that maps a first glyph below 0x2000 to its run of pairs,
 * so IndexOfPair binary-searches only that run. Pairs whose first glyph is 0x2000 or above are
 * searched as one tail range.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class KerningTable :IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly KernSubtable[] _subtables;

        //@C1IgnoreExcess
        public class KernSubtable
        {
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private uint[] _kerningPairs;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private short[] _kerningValues;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private readonly int[] _indexCache;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private readonly int[] _cachedBounds;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private int _pairCount;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private readonly int _firstLargeIndex;
            //@C1NamingConvention.FieldWithTrailingUnderscore
            private readonly ushort _coverage;

            //@C1IgnoreNamespace
            internal unsafe KernSubtable(byte* p)
            {
                // The coverage word sits at offset 4, after the 2-byte version and 2-byte length.
                _coverage = BE.ReadUSHORT(p + 4);

                // The high byte of coverage selects the format. Only 0 and 2 fill the pair arrays;
                // for any other value they stay null.
                int format = _coverage >> 8;
                switch(format)
                {
                    case 0:
                        ReadFormat0(p);
                        break;
                    case 2:
                        ReadFormat2(p);
                        break;
                }
                List<int> boundList = new List<int>();
                // There is one slot per first-glyph id below 0x2000. Each slot holds the number of
                // that glyph's run in _cachedBounds.
                _indexCache = new int[0x2000];
                fixed(int* pCache = _indexCache)
                {
                    int* pcache = pCache;
                    // Slots never assigned below keep whatever U.ClearCache leaves. IndexOfPair
                    // returns -1 for a negative slot.
                    U.ClearCache((long*)pcache);
                    int prevInd = -1;
                    uint[] kp = _kerningPairs;
                    _firstLargeIndex = -1;
                    // This relies on the keys being sorted, so equal first glyphs are contiguous.
                    // Example: first glyphs 3,3,5,5,5 give boundList [0,2] with cache[3]=0 and
                    // cache[5]=1. The closing bound then makes it [0,2,5], and glyph 5's run is
                    // indexes 2 to 4.
                    for (int pairIndex = 0; pairIndex < kp.Length; pairIndex++)
                    {
                        uint kPair = kp[pairIndex];
                        int first = (int)(kPair >> 16);
                        if (prevInd < first)
                        {
                            // The first pair whose first glyph is 0x2000 or more adds one last
                            // bound. That bound closes the previous run and marks where the tail
                            // range starts, and the scan stops there.
                            if (first >= 0x2000)
                            {
                                boundList.Add(pairIndex);
                                _firstLargeIndex = pairIndex;
                                break;
                            }
                            prevInd = first;
                            pcache[first] = boundList.Count;
                            boundList.Add(pairIndex);
                        }
                    }

                    // Without large glyphs, pairCount becomes the closing bound, so the last run
                    // has an end and the tail range from _firstLargeIndex is empty.
                    if (_firstLargeIndex < 0)
                    {
                        _firstLargeIndex = _pairCount;
                        boundList.Add(_pairCount);
                    }
                }
                _cachedBounds = boundList.ToArray();
            }

            //@C1IgnoreExcess
            public int PairCount 
            { 
                get 
                {
                    return _pairCount;
                }
            }

            //@C1IgnoreExcess
            public uint[] KerningPairs 
            { 
                get 
                {
                    return _kerningPairs;
                }
            }

            //@C1IgnoreExcess
            public short[] KerningValues 
            { 
                get 
                {
                    return _kerningValues;
                }
            }

            //@C1IgnoreExcess
            public bool HorizontalData
            { 
                get
                {
                    // The low four coverage bits are independent flags tested one per property;
                    // the high byte is the format used by the constructor.
                    return (_coverage & 0x0001) != 0;
                }
            }

            //@C1IgnoreExcess
            public bool MinimumValues
            { 
                get
                {
                    return (_coverage & 0x0002) != 0;
                }
            }

            //@C1IgnoreExcess
            public bool CrossStream
            { 
                get
                {
                    return (_coverage & 0x0004) != 0;
                }
            }

            //@C1IgnoreExcess
            public bool ReplaceAccumulatedValue
            { 
                get
                {
                    return (_coverage & 0x0008) != 0;
                }
            }

            //@C1IgnoreExcess
            public int IndexOfPair(ushort firstGlyph, ushort secondGlyph)
            {
                int start, end;
                // The result is an index into KerningPairs and KerningValues, or -1 if the pair is
                // absent. Run k of the cache spans _cachedBounds[k] up to _cachedBounds[k+1] - 1.
                if (firstGlyph < 0x2000)
                {
                    int index = _indexCache[firstGlyph];
                    if (index < 0)
                        return -1;
                    start = _cachedBounds[index];
                    end = _cachedBounds[index + 1] - 1;
                }
                else
                {
                    // First glyphs at 0x2000 and above are searched from the first large-glyph
                    // pair to the last pair.
                    start = _firstLargeIndex;
                    end = _pairCount - 1;
                }
                uint[] kg = _kerningPairs;
                // The search key is built the same way the keys are stored: first glyph in the
                // high half, second in the low half.
                uint cp = (uint)firstGlyph << 16 | secondGlyph;
                while (start <= end)
                {
                    // The midpoint parses as (start + end) >> 1, because addition binds tighter
                    // than shift.
                    int mid = start + end >> 1;
                    uint v = kg[mid];

                    if (cp < v)
                        end = mid - 1;
                    else if (v < cp)
                        start = mid + 1;
                    else
                        return mid;
                }
                return -1;
            }

            private unsafe void ReadFormat0(byte* p)
            {
                // The 6-byte subtable header (version, length, coverage) is skipped. The pair
                // count follows, and then 8 bytes of count and search fields are skipped to reach
                // the pair list.
                const int subtableFormatSize = 6;
                p += subtableFormatSize;
                int pairCount = BE.ReadUSHORT_Int(p);
                _pairCount = pairCount;
                _kerningPairs = new uint[pairCount];
                _kerningValues = new short[pairCount];
                const int subtableFormat0 = 8;
                p += subtableFormat0;
                for (int i = 0; i < pairCount; ++i)
                {
                    // Each 6-byte pair is a left glyph, a right glyph and a value. Reading the two
                    // glyphs as one big-endian 32-bit value gives the packed key directly.
                    _kerningPairs[i] = BE.ReadULONG(p);
                    _kerningValues[i] = BE.ReadSHORT(p + 4);
                    p += 6;
                }
            }

            private unsafe void ReadFormat2(byte* p)
            {
                byte* pStart = p;
                // All three offsets are relative to the subtable start. The left and right class
                // tables each begin with a first glyph id and an entry count, followed by one
                // 2-byte value per glyph.
                byte* leftOffsetTable = pStart + BE.ReadUSHORT_Int(p + 8);
                byte* rightOffsetTable = pStart + BE.ReadUSHORT_Int(p + 10);
                byte* kerningArray = pStart + BE.ReadUSHORT_Int(p + 12);

                int firstGlyph = BE.ReadUSHORT_Int(leftOffsetTable);
                int nLeftClasses = BE.ReadUSHORT_Int(leftOffsetTable + 2);
                leftOffsetTable += 4;

                int secondGlyph = BE.ReadUSHORT_Int(rightOffsetTable);
                int nRightClasses = BE.ReadUSHORT_Int(rightOffsetTable + 2);
                rightOffsetTable += 4;

                ushort[] lopt = new ushort[nLeftClasses];
                ushort[] ropt = new ushort[nRightClasses];
                int nLeftGlyphs = 0;
                int nRightGlyphs = 0;
                // A zero entry means the glyph takes part in no pair, so it is left out of both
                // the count and the expansion.
                for (int i = 0; i < nLeftClasses; ++i)
                {
                    ushort w = BE.ReadUSHORT(leftOffsetTable);
                    if (w != 0)
                    {
                        lopt[i] = w;
                        nLeftGlyphs++;
                    }
                    leftOffsetTable += 2;
                }
                for (int i = 0; i < nRightClasses; ++i)
                {
                    ushort w = BE.ReadUSHORT(rightOffsetTable);
                    if (w != 0)
                    {
                        ropt[i] = w;
                        nRightGlyphs++;
                    }
                    rightOffsetTable += 2;
                }

                // Every non-zero left glyph pairs with every non-zero right glyph. Example: 3 left
                // and 4 right entries give 12 pairs.
                int pairCount = nLeftGlyphs * nRightGlyphs;

                _pairCount = pairCount;
                _kerningPairs = new uint[pairCount];
                _kerningValues = new short[pairCount];

                int pairIndex = 0;
                for (int i = 0; i < nLeftClasses; ++i)
                {
                    int l = lopt[i];
                    if (l == 0)
                        continue;
                    // The outer loop takes left glyphs in ascending order and the inner loop takes
                    // right glyphs in ascending order. The keys are therefore generated sorted,
                    // which the cache building and the binary search require.
                    uint lg = (uint)(firstGlyph + i) << 16;
                    for (int j = 0; j < nRightClasses; ++j)
                    {
                        int r = ropt[j];
                        if (r == 0)
                            continue;

                        _kerningPairs[pairIndex] = ((uint)(secondGlyph + j)) | lg;
                        // The value is read l + r bytes past the kerning array. Example: a left
                        // entry of 0x40 and a right entry of 0x06 read at kerningArray + 0x46.
                        _kerningValues[pairIndex] = BE.ReadSHORT(kerningArray, l + r);

                        pairIndex++;
                    }
                }
            }
        }

        internal unsafe KerningTable(byte* p)
        {
            int version = BE.ReadUSHORT_Int(p);
            int numSubtables = BE.ReadUSHORT_Int(p + 2);
            // Any version other than 0 yields an empty subtable list rather than failing.
            if (version != 0)
            {
                _subtables = new KernSubtable[0];
                return;
            }
            const int sizeOfKernHead = 4;
            p += sizeOfKernHead;

            _subtables = new KernSubtable[numSubtables];
            for (int i = 0; i < numSubtables; i++)
            {
                _subtables[i] = new KernSubtable(p);
                // Each subtable's 2-byte length at offset 2 gives the distance to the next
                // subtable.
                p += BE.ReadUSHORT_Int(p + 2);
            }
        }

        //@C1IgnoreExcess
        public KernSubtable[] Subtables
        {
            get 
            {
                return _subtables;
            }
        }
    }
}

/*
 * Maps code points to decomposition entries and back. Each entry pairs a code point with a first
 * and a last code, and these are held in parallel arrays indexed by entry number. Both
 * constructors fill the arrays and record, in a direct table, the entry index for every code point
 * below 8192. They also note where the entries above that limit start, then sort a permutation of
 * entry numbers by (FirstCode, LastCode). IndexOf maps a code point to its entry through the table
 * or a binary search over CodePoints. Compose binary-searches the sorted permutation to turn a
 * first/last pair back into a code point.
 */
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Text
{
    internal class DecompositionLookup
    {
        /// <summary>
        /// Code points below this limit are answered by a direct array read in IndexOf; all others
        /// need a binary search.
        /// </summary>
        private const int CachedCodePointCount = 8192;

        /// <summary>
        /// CodePoints, FirstCodes and LastCodes run in parallel: slot i of each describes entry i
        /// in input order.
        /// </summary>
        internal int[] CodePoints;

        /// <summary>
        /// Permutation of entry numbers ordered by (FirstCode, LastCode), which lets Compose
        /// binary-search on pairs without reordering the parallel arrays.
        /// </summary>
        internal int[] FirstLastIndex;
        internal int[] FirstCodes;
        internal int[] LastCodes;

        /// <summary>
        /// Direct table from a code point below CachedCodePointCount to its entry index.
        /// </summary>
        private readonly int[] _indices;
        /// <summary>
        /// Lower bound for IndexOf's binary search: the first entry whose code point is at or above
        /// CachedCodePointCount.
        /// </summary>
        private readonly int _firstIndexAboveCache;
        private readonly int _lastIndex;

        /// <summary>
        /// IndexOf's binary search only works if entries arrive in ascending CodePoint order from
        /// the first uncached entry onward.
        /// </summary>
        internal unsafe DecompositionLookup(List<UCDDecomposition> list)
        {
            int num = list.Count;

            FirstCodes = new int[num];
            LastCodes = new int[num];
            CodePoints = new int[num];
            FirstLastIndex = new int[num];

            _lastIndex = num - 1;
            _indices = new int[CachedCodePointCount];
            fixed(int* p = _indices)
            {
                int* pidx = p;
                U.ClearCache((long*)pidx);

                int firstIndexAboveCache = -1;
                for(int i = 0; i < num; i++)
                {
                    var dc = list[i];
                    FirstCodes[i] = dc.FirstCode;
                    LastCodes[i] = dc.LastCode;
                    FirstLastIndex[i] = i;
                    int cp = dc.CodePoint;
                    CodePoints[i] = cp;
                    // A code point listed twice keeps the index of its later entry, because the
                    // later write overwrites the earlier one.
                    if(cp < CachedCodePointCount)
                    {
                        pidx[cp] = i;
                    }
                    else if(firstIndexAboveCache < 0)
                    {
                        firstIndexAboveCache = i;
                    }
                }

                // With no code point at or above the cache limit, the search range shrinks to the
                // last entry; its code point is below 8192, so IndexOf's range test rejects every
                // uncached query.
                if(firstIndexAboveCache < 0)
                {
                    firstIndexAboveCache = num - 1;
                }
                _firstIndexAboveCache = firstIndexAboveCache;
            }
            // Array.Sort is not stable, so entries sharing the same pair end up in arbitrary
            // relative order.
            System.Array.Sort(FirstLastIndex, new FirstLastComparer(FirstCodes, LastCodes));
        }

        private class FirstLastComparer : IComparer<int>
        {
            private readonly int[] _firstCodes;
            private readonly int[] _lastCodes;

            public FirstLastComparer(int[] firstCodes, int[] lastCodes)
            {
                _firstCodes = firstCodes;
                _lastCodes = lastCodes;
            }
            /// <summary>
            /// Orders two entry numbers by first code, and breaks ties on last code.
            /// </summary>
            public int Compare(int x, int y)
            {
                int d = _firstCodes[x] - _firstCodes[y];
                if(d == 0)
                {
                    d = _lastCodes[x] - _lastCodes[y];
                }
                return d;
            }
        }

        /// <summary>
        /// Returns the entry index for codePoint, or -1 when an uncached code point lies outside
        /// the searched span or has no entry.
        /// </summary>
        internal int IndexOf(int codePoint)
        {
            if(codePoint < CachedCodePointCount)
            {
                return _indices[codePoint];
            }
            var a = CodePoints;
            int l = _firstIndexAboveCache;
            int u = _lastIndex;
            if(codePoint >= a[l] && codePoint <= a[u])
            {
                // Upper-bound search: when the loop ends, u is the last index whose code point is
                // <= codePoint. For example, with 9000, 9005 and 9010 and a query of 9005, u lands
                // on 9005 and the index is returned.
                while(l <= u)
                {
                    int i = (l + u) >> 1;
                    if(codePoint < a[i])
                    {
                        u = i - 1;
                    }
                    else
                    {
                        l = i + 1;
                    }
                }

                if(u >= 0 && a[u] == codePoint)
                {
                    return u;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds the same tables from a stream: a two-byte count, then count records of 9 bytes
        /// each.
        /// </summary>
        internal unsafe DecompositionLookup(Stream stream)
        {
            int count = stream.ReadByte();
            // The count is read high byte first, so bytes 0x01 0x2C give 300.
            count = (count << 8) | stream.ReadByte();

            int byteCount = count * 9; // UCDDecomposition.SerializedInCC3Length;

            var buf = new byte[byteCount];

            if(stream.Read(buf, 0, byteCount) != byteCount)
            {
                Err.CorruptedUCDFile();
            }

            FirstCodes = new int[count];
            FirstLastIndex = new int[count];
            LastCodes = new int[count];
            CodePoints = new int[count];

            _lastIndex = count - 1;

            _indices = new int[CachedCodePointCount];
            fixed(byte* pbuf = buf)
            fixed(int* p = _indices)
            {
                int* pidx = p;
                U.ClearCache((long*)pidx);
                byte* pp = pbuf;

                int firstIndexAboveCache = -1;
                for(int i = 0; i < count; i++)
                {
                    var dc = new UCDDecomposition(pp);
                    FirstCodes[i] = dc.FirstCode;
                    LastCodes[i] = dc.LastCode;
                    FirstLastIndex[i] = i;
                    int cp = dc.CodePoint;
                    CodePoints[i] = cp;
                    if(cp < CachedCodePointCount)
                    {
                        pidx[cp] = i;
                    }
                    else if(firstIndexAboveCache < 0)
                    {
                        firstIndexAboveCache = i;
                    }
                    // Each record is 9 bytes long, which is how far the pointer advances per
                    // entry.
                    pp += 9;  //  UCDDecomposition.SerializedInCC3Length;
                }

                if(firstIndexAboveCache < 0)
                {
                    firstIndexAboveCache = count - 1;
                }
                _firstIndexAboveCache = firstIndexAboveCache;
            }
            System.Array.Sort(FirstLastIndex, new FirstLastComparer(FirstCodes, LastCodes));
        }

        /// <summary>
        /// Finds the code point whose entry matches both firstCode and lastCode and passes
        /// UCDTables.IsPrimaryComposite; returns -1 if there is none.
        /// </summary>
        internal int Compose(int firstCode, int lastCode)
        {
            int[] firstCodes = FirstCodes;
            int[] lastCodes = LastCodes;
            int[] flIndex = FirstLastIndex;
            int l = 0;
            int u = _lastIndex;
            // Upper-bound search on the pair through FirstLastIndex: u ends at the last sorted
            // position whose pair is <= (firstCode, lastCode).
            for(; l <= u;)
            {
                int i = (l + u) >> 1;
                int ii = flIndex[i];
                int fc = firstCodes[ii];
                if(firstCode < fc || (firstCode == fc && lastCode < lastCodes[ii]))
                {
                    u = i - 1;
                }
                else
                {
                    l = i + 1;
                }
            }
            if(u >= 0 && lastCodes[flIndex[u]] == lastCode && firstCodes[flIndex[u]] == firstCode)
            {
                int[] codePoints = CodePoints;
                int codePoint = codePoints[flIndex[u]];
                if(UCDTables.IsPrimaryComposite(codePoint))
                {
                    return codePoint;
                }
                // Several entries can share the pair, and the sort left them in no set order. When
                // the entry at u fails the test, the neighbouring entries with the same pair are
                // tried.
                int idx = u - 1;
                for(; idx >= 0 && lastCodes[flIndex[idx]] == lastCode && firstCodes[flIndex[idx]] == firstCode; idx--)
                {
                    codePoint = codePoints[flIndex[idx]];
                    if(UCDTables.IsPrimaryComposite(codePoint))
                    {
                        return codePoint;
                    }
                }
                idx = u + 1;
                for(; idx <= _lastIndex && lastCodes[flIndex[idx]] == lastCode
                        && firstCodes[flIndex[idx]] == firstCode; idx++)
                {
                    codePoint = codePoints[flIndex[idx]];
                    if(UCDTables.IsPrimaryComposite(codePoint))
                    {
                        return codePoint;
                    }
                }
            }
            return -1;
        }
    }
}

/*
 * Finds which interval holds a code point and the byte value that interval gives it. Both
 * constructors store the intervals in order and map every code point below 8192 to its interval
 * index in a direct table. They also record where the intervals that reach that limit or above
 * begin, which IndexOf uses as the lower bound for its binary search. GetValue then reads the
 * value for an index IndexOf returned.
 */
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Text
{
    internal class UCDLookup
    {
        /// <summary>
        /// Code points below this limit are answered by a direct array read.
        /// </summary>
        private const int CachedCodePointCount = 8192;

        internal UCDInterval[] Intervals;
        private readonly int[] _indices;
        /// <summary>
        /// The first interval IndexOf must search for code points at or above the cache limit. It
        /// may be an interval that straddles the limit.
        /// </summary>
        private readonly int _firstIndexAboveCache;

        /// <summary>
        /// Intervals must be sorted and non-overlapping for both the fill loop and IndexOf's
        /// search.
        /// </summary>
        internal unsafe UCDLookup(List<UCDInterval> list)
        {
            var a = list.ToArray();
            Intervals = a;

            _indices = new int[CachedCodePointCount];
            fixed(int* p = _indices)
            {
                int* pidx = p;
                U.ClearCache((long*)pidx);

                int firstIndexAboveCache = -1;
                for(int i = 0; i < a.Length; i++)
                {
                    int fc = a[i].FirstCode;
                    if(fc < CachedCodePointCount)
                    {
                        // lc is the exclusive end, so an interval starting at 10 with ExtraCount 2
                        // fills slots 10, 11 and 12.
                        int lc = a[i].ExtraCount + fc + 1;
                        if(lc < CachedCodePointCount + 1)
                        {
                            for(; fc < lc; fc++)
                            {
                                pidx[fc] = i;
                            }
                        }
                        else
                        {
                            // An interval crossing the limit fills the table up to 8191 and also
                            // becomes the search start, so its code points from 8192 up are still
                            // found.
                            do
                            {
                                pidx[fc] = i;
                                fc++;
                            } while(fc < CachedCodePointCount);

                            firstIndexAboveCache = i;
                            break;
                        }
                    }
                    else if(firstIndexAboveCache < 0)
                    {
                        firstIndexAboveCache = i;
                        break;
                    }
                }

                // If no interval reaches the limit, searching only the last interval makes the
                // range test reject every uncached query.
                if(firstIndexAboveCache < 0)
                {
                    firstIndexAboveCache = a.Length - 1;
                }
                _firstIndexAboveCache = firstIndexAboveCache;
            }
        }

        /// <summary>
        /// A Value2 of 255 means every code point gets Value. Otherwise values alternate, so with
        /// FirstCode 0x100, 0x100 gets Value and 0x101 gets Value2.
        /// </summary>
        internal byte GetValue(int index, int codePoint)
        {
            ref UCDInterval p = ref Intervals[index];
            return p.Value2 == 255 || ((codePoint - p.FirstCode) & 1) == 0 ? p.Value : p.Value2;
        }
        /// <summary>
        /// Returns the index of the interval containing codePoint. Uncached code points outside the
        /// searched span, or falling in a gap between intervals, give -1.
        /// </summary>
        internal int IndexOf(int codePoint)
        {
            if(codePoint < CachedCodePointCount)
            {
                return _indices[codePoint];
            }

            var a = Intervals;
            int l = _firstIndexAboveCache;
            int u = a.Length - 1;
            if(codePoint >= a[l].FirstCode && codePoint <= a[u].LastCode)
            {
                for(; l <= u;)
                {
                    int i = (l + u) >> 1;
                    if(codePoint < a[i].FirstCode)
                    {
                        u = i - 1;
                    }
                    else if(codePoint > a[i].LastCode)
                    {
                        l = i + 1;
                    }
                    else
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        internal unsafe UCDLookup(Stream stream)
        {
            // The count is two bytes, high byte first, followed by count intervals of 6 bytes
            // each.
            int count = stream.ReadByte();
            count = (count << 8) | stream.ReadByte();

            int byteCount = count * 6;

            var buf = new byte[byteCount];
            if(stream.Read(buf, 0, byteCount) != byteCount)
            {
                Err.CorruptedUCDFile();
            }

            var intervals = new UCDInterval[count];
            Intervals = intervals;

            _indices = new int[CachedCodePointCount];

            fixed(byte* q = buf)
            fixed(int* p = _indices)
            {
                int* pidx = p;
                U.ClearCache((long*)pidx);
                byte* qu = q;

                int firstIndexAboveCache = -1;
                for(int i = 0; i < count; i++)
                {
                    var ucdInterval = new UCDInterval(qu);
                    intervals[i] = ucdInterval;
                    qu += 6; // Interval.SerializedLength;

                    int fc = ucdInterval.FirstCode;
                    if(fc < CachedCodePointCount)
                    {
                        int lc = ucdInterval.ExtraCount + fc + 1;
                        // An interval that crosses the cache limit is clipped at 8192 and marks
                        // where the search starts.
                        if(lc > CachedCodePointCount)
                        {
                            firstIndexAboveCache = i;
                            lc = CachedCodePointCount;
                        }

                        for(; fc < lc;)
                        {
                            pidx[fc] = i;
                            fc++;
                        }
                    }
                    else if(firstIndexAboveCache < 0)
                    {
                        firstIndexAboveCache = i;
                    }
                }

                if(firstIndexAboveCache < 0)
                {
                    firstIndexAboveCache = intervals.Length - 1;
                }
                _firstIndexAboveCache = firstIndexAboveCache;
            }
        }
    }
}

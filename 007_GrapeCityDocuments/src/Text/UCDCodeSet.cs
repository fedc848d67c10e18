/*
 * Stores a set of code points as an array of inclusive ranges and answers membership queries for
 * it. Codes below 8192 are answered from a 256-word bit table filled from the ranges, and higher
 * codes by a binary search over the ranges that reach 8192 or above. The ranges come from a caller
 * or from a byte stream in the layout that WriteTo produces, and both constructors call InitBits
 * afterwards to build the table and the search start index. CalcByteCount gives the buffer size
 * WriteTo needs. UCDSetRange holds one inclusive range and can merge sorted ranges that touch or
 * overlap.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Membership lookups rely on _ranges being sorted by FirstCode with no overlaps, because the
    /// high-code path is a binary search over them.
    /// </summary>
    internal class UCDCodeSet
    {
        //bits for the range 0..8191
        uint[] _bits;

        /// <summary>
        /// Inclusive ranges, ascending and disjoint; kept after InitBits because codes of 8192 and
        /// above are still searched here.
        /// </summary>
        readonly UCDSetRange[] _ranges;
        /// <summary>
        /// Index of the first range whose LastCode reaches 8192 or more; the binary search in
        /// Contains starts here, so ranges fully inside the bit table are skipped.
        /// </summary>
        int _firstIndexAboveCache;

        internal UCDCodeSet(UCDSetRange[] ranges)
        {
            _ranges = ranges;
            InitBits();
        }

        /// <summary>
        /// Sets one bit per code below 8192, walking the ranges in order and stopping at the first
        /// range that reaches the cache limit, whose index becomes the search start.
        /// </summary>
        private void InitBits()
        {
            const int cacheIntervalSize = 1 << 13; // 8k codes per interval
            // 8192 codes at 32 bits per uint gives 256 words.
            const int dictionarySize = cacheIntervalSize / 32;
            uint[] bits = new uint[dictionarySize];
            _bits = bits;
            var ranges = _ranges;
            int firstIndexAboveCache = -1;

            for (int i = 0; i < ranges.Length; i++)
            {
                int firstCode = ranges[i].FirstCode;
                if (firstCode < cacheIntervalSize)
                {
                    int lastCode = ranges[i].LastCode;

                    if (lastCode < cacheIntervalSize)
                    {
                        // Example: code 65 goes to word 65 >> 5 = 2 with mask 1u << (65 & 31) = 2,
                        // so bit 1 of _bits[2] is set.
                        for (int j = firstCode; j <= lastCode; j++)
                        {
                            uint mask = 1u << (j & 31);
                            bits[j >> 5] |= mask;
                        }
                    }
                    else
                    {
                        // A range that straddles the limit, such as 8000..9000, fills bits only up
                        // to 8191 and is kept as the search start so its codes from 8192 up are
                        // still found.
                        for (int j = firstCode; j < cacheIntervalSize; j++)
                        {
                            uint mask = 1u << (j & 31);
                            bits[j >> 5] |= mask;
                        }
                        firstIndexAboveCache = i;
                        break;
                    }
                }
                else
                {
                    firstIndexAboveCache = i;
                    break;
                }
            }

            // No range reaches 8192: the last index is used, and since its LastCode is below 8192
            // the upper-bound check in Contains rejects every high code.
            if (firstIndexAboveCache < 0)
            {
                firstIndexAboveCache = ranges.Length - 1;
            }

            _firstIndexAboveCache = firstIndexAboveCache;
        }

        internal bool Contains(int codePoint)
        {
            if (codePoint < 8192)
            {
                uint mask = 1u << (codePoint & 31);
                return (_bits[codePoint >> 5] & mask) != 0;
            }
            else
            {
                var ranges = _ranges;
                int a = _firstIndexAboveCache;
                int b = ranges.Length - 1;
                // Quick rejection of codes below the first searched range or above the last range
                // before the binary search.
                if (codePoint >= ranges[a].FirstCode && codePoint <= ranges[b].LastCode)
                {
                    while (a <= b)
                    {
                        // Midpoint of the current window; the window shrinks past the range that
                        // lies wholly below or above the code, and a hit inside any range returns
                        // true.
                        int i = (a + b) >> 1;
                        if (codePoint < ranges[i].FirstCode)
                        {
                            b = i - 1;
                        }
                        else if (codePoint > ranges[i].LastCode)
                        {
                            a = i + 1;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Size of the WriteTo output: a 3-byte range count, then 3 bytes per single-code range other
        /// than code 0, and 5 bytes per other range. For example, ranges 65..90 and 97..97 give
        /// 3 + 5 + 3 = 11 bytes.
        /// </summary>
        internal int CalcByteCount()
        {
            int count = 3;
            var ranges = _ranges;
            int rc = ranges.Length;
            for (int i = 0; i < rc; i++)
            {
                var r = ranges[i];
                count += r.FirstCode == r.LastCode && r.FirstCode != 0 ? 3 : 5;
            }
            return count;
        }

        /// <summary>
        /// Writes the layout described on CalcByteCount; the buffer must hold at least that many
        /// bytes. A range is written in the 5-byte form with its span as a 16-bit count, so a span
        /// above 65535 does not read back unchanged.
        /// </summary>
        internal unsafe void WriteTo(byte* p)
        {
            var ranges = _ranges;
            int rc = ranges.Length;
            LE.WriteUInt24(p, rc);
            p += 3;

            for (int i = 0; i < rc; i++)
            {
                var r = ranges[i];
                if (r.FirstCode == r.LastCode && r.FirstCode != 0)
                {
                    // A single code is stored negated, so the reader can tell this 3-byte form
                    // from the 5-byte form by its sign. Code 0 has no negative form and uses the
                    // 5-byte form.
                    LE.WriteInt24(p, -r.FirstCode);
                    p += 3;
                }
                else
                {
                    LE.WriteInt24(p, r.FirstCode);
                    // Stores the span rather than the last code; the reader adds it back to the
                    // first code.
                    LE.WriteUInt16(p + 3, r.LastCode - r.FirstCode);
                    p += 5;
                }
            }
        }

        /// <summary>
        /// Reads the whole stream into memory and decodes the layout written by WriteTo; the stream
        /// must report its Length.
        /// </summary>
        internal unsafe UCDCodeSet(System.IO.Stream stream)
        {
            int len = (int)stream.Length;
            byte[] bytes = new byte[len];
            int total = 0, n;
            // Read may return fewer bytes than asked, so reading repeats until the buffer is full
            // or Read returns 0.
            while (total < len && (n = stream.Read(bytes, total, len - total)) > 0)
            {
                total += n;
            }
            fixed (byte* pBytes = bytes)
            {
                var p = pBytes;
                // First three bytes give the number of ranges that follow.
                int rc = LE.ReadUInt24_Int(p);
                p += 3;
                var ranges = new UCDSetRange[rc];
                _ranges = ranges;
                for (int i = 0; i < rc; i++)
                {
                    int v = LE.ReadInt24_Int(p);
                    // A non-negative value starts the 5-byte form and is followed by the span; a
                    // negative value is a single code stored negated. Example: -65 gives the range
                    // 65..65 and advances 3 bytes.
                    if (v >= 0)
                    {
                        ranges[i] = new UCDSetRange(v, LE.ReadUInt16_Int(p + 3) + v);
                        p += 5;
                    }
                    else
                    {
                        ranges[i] = new UCDSetRange(-v, -v);
                        p += 3;
                    }
                }
            }
            // Rebuilds the bit table and search start from the decoded ranges, as the other
            // constructor does.
            InitBits();
        }
    }

    internal struct UCDSetRange
    {
#pragma warning disable 649
        public int FirstCode;
        public int LastCode;
#pragma warning restore 649

        internal UCDSetRange(int firstCode, int lastCode)
        {
            FirstCode = firstCode;
            LastCode = lastCode;
        }

        /// <summary>
        /// Merges, in place, each range with the ranges after it that overlap or touch it; the list
        /// must be sorted by FirstCode. Example: (1,5),(6,9),(12,14) becomes (1,9),(12,14), since 5
        /// + 1 is not below 6 but 9 + 1 is below 12.
        /// </summary>
        internal static void MergeAdjacentRanges(List<UCDSetRange> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var r = list[i];
                bool changed = false;

                for (int j = i + 1; j < list.Count;)
                {
                    var r2 = list[j];
                    // A gap of at least one code ends the merging for range i; because the list is
                    // sorted, no later range can touch it.
                    if (r.LastCode + 1 < r2.FirstCode)
                    {
                        break;
                    }

                    // Math.Max keeps the larger end when r2 lies wholly inside r.
                    r.LastCode = Math.Max(r2.LastCode, r.LastCode);
                    list.RemoveAt(j);
                    changed = true;
                }

                // r is a copy of the struct, so the widened range must be stored back.
                if (changed)
                    list[i] = r;
            }
        }
    }
}

/*
 * Stores a set of code points as a sorted list of packed keys, each describing either a standalone
 * run or a small bitmap, and answers membership with one binary search. The list constructor walks
 * the input ranges in order, weighs in bits the cost of a standalone key against folding ranges
 * into a shared bitmap, and calls SerializeToBits to flush each bitmap group. The pointer
 * constructor and WriteTo read and write one compact layout, whose size CalcByteCount predicts.
 * FirstCharCode and LastCharCode bound Contains and start at zero, so they must be set before
 * Contains can report anything above code point zero.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    internal class UCDCodeMap
    {
        /// <summary>
        /// Costs are counted in bits. 48 is the six bytes WriteTo spends on a standalone key: a
        /// 4-byte key plus a 2-byte index.
        /// </summary>
        private const int StandaloneCost = 48;

        /// <summary>
        /// The low 10 bits hold a bitmap's byte length, and 0 marks a standalone run. The code
        /// point must stay below 2^21 for the shift to fit in an int.
        /// </summary>
        private readonly int[] _keys; // codePoint << 10 | byteLen
        /// <summary>
        /// For a standalone run this holds the negated run length; for a bitmap it holds the
        /// bitmap's byte offset into _bits.
        /// </summary>
        private readonly short[] _indices;
        private readonly byte[] _bits;
        private int _firstCharCode;
        private int _lastCharCode;

        internal unsafe UCDCodeMap(List<UCDSetRange> ranges)
        {
            var keyList = new List<int>();
            var byteArrList = new List<byte[]>();
            var indexList = new List<short>();

            var bitRanges = new List<UCDSetRange>();

            // fullCost is the number of bits the open bitmap group spans, plus StandaloneCost.
            // prev is that group's last code, or -1 when no group is open.
            int fullCost = 0;
            int r = ranges.Count - 1;
            int prev = -1;
            int totalByteCount = 0;
            if(r >= 0)
            {
                for(int i = 0; ;)
                {
                    var range = ranges[i];
                    int first = range.FirstCode;
                    int last = range.LastCode;
                    int incrementalCost = 0;
                    if(prev >= 0)
                    {
                        incrementalCost = fullCost + last - prev;
                        // 8232 - 48 = 8184 bits, which is 1023 bytes: the largest length the
                        // 10-bit key field can hold. A group that would grow past it is flushed
                        // first.
                        if(incrementalCost > 8232)
                        {
                            SerializeToBits(bitRanges, ref totalByteCount, ref fullCost, keyList, indexList, byteArrList);
                            incrementalCost = 0;
                        }
                    }

                    // For the last range, extending the open group wins only if the rounded cost
                    // grows by no more than one standalone key; the group is then flushed either
                    // way.
                    if(i == r)
                    {
                        bool added = false;
                        if(incrementalCost != 0)
                        {
                            // Subtraction binds tighter than &, so this masks with int.MaxValue -
                            // 7 and rounds up to a multiple of 8. For example, 50 becomes 56.
                            if(((incrementalCost + 7) & int.MaxValue - 7) <= ((fullCost + 7) & int.MaxValue - 7) + StandaloneCost)
                            {
                                bitRanges.Add(range);
                                fullCost = incrementalCost;
                                added = true;
                            }
                            SerializeToBits(bitRanges, ref totalByteCount, ref fullCost, keyList, indexList, byteArrList);
                        }
                        if(!added)
                        {
                            AddStandalone(first, last, keyList, indexList);
                        }
                        break;
                    }

                    // The following lines estimate rounded costs with a lookahead of one or two
                    // ranges. incrementalComposite is the cost of extending the open group,
                    // fullComposite the cost of closing it with this range, and
                    // nextIncrementalCost the cost of starting a new group here; currentComposite
                    // is the baseline they are weighed against.
                    int standaloneCost = last - first + 1 + StandaloneCost;
                    var nr = ranges[i + 1];
                    int currentComposite = (fullCost + 7) & int.MaxValue - 7;
                    int nextIncrementalCost = nr.LastCode - last;
                    int incrementalComposite = 0;
                    int fullComposite = 0;
                    if(incrementalCost != 0)
                    {
                        fullComposite = ((incrementalCost + 7) & int.MaxValue - 7) + StandaloneCost;
                        incrementalComposite = incrementalCost + nextIncrementalCost;
                        // An extension that would overflow the 1023-byte limit is dropped as an
                        // option.
                        if(incrementalComposite > 8232)
                        {
                            incrementalComposite = 0;
                        }
                    }
                    nextIncrementalCost += currentComposite + standaloneCost;
                    currentComposite += 96;
                    if(i + 1 < r)
                    {
                        var nnr = ranges[i + 2];
                        currentComposite += StandaloneCost;
                        if(fullComposite != 0)
                        {
                            fullComposite += StandaloneCost;
                        }
                        int min = Math.Min(StandaloneCost, nnr.LastCode - nr.LastCode);
                        nextIncrementalCost += min;
                        if(incrementalComposite != 0)
                        {
                            incrementalComposite += min;
                        }
                    }
                    incrementalComposite = (incrementalComposite + 7) & int.MaxValue - 7;
                    nextIncrementalCost = (nextIncrementalCost + 7) & int.MaxValue - 7;

                    // The range joins the open group if either extension estimate is no worse than
                    // both alternatives. Otherwise the group is flushed, and the range either
                    // starts a fresh group or becomes a standalone key.
                    if(((incrementalComposite != 0 && incrementalComposite <= currentComposite && incrementalComposite <= nextIncrementalCost)
                            || (fullComposite != 0 && fullComposite <= currentComposite && fullComposite <= nextIncrementalCost)))
                    {
                        bitRanges.Add(range);
                        fullCost = incrementalCost;
                        prev = last;
                    }
                    else
                    {
                        if(incrementalCost != 0)
                        {
                            SerializeToBits(bitRanges, ref totalByteCount, ref fullCost, keyList, indexList, byteArrList);
                        }

                        if(nextIncrementalCost <= currentComposite)
                        {
                            bitRanges.Add(range);
                            fullCost = standaloneCost;
                            prev = last;

                            i++;
                            continue;
                        }

                        AddStandalone(first, last, keyList, indexList);
                        // After a standalone key no group is open, so the next range gets no
                        // incremental cost.
                        prev = -1;
                    }
                    i++;
                }
            }

            // Contains needs keys in ascending order. Keys are emitted in input order, so ranges
            // must arrive ascending and non-overlapping.
            _keys = keyList.ToArray();
            _indices = indexList.ToArray();

            // The bitmaps are concatenated in creation order. Each bitmap key's index was the
            // running total of earlier byte lengths, so it points at its own bytes here.
            _bits = new byte[totalByteCount];
            fixed(byte* fp = _bits)
            {
                byte* fpp = fp;
                for(int i = 0, n = byteArrList.Count; i < n; i++)
                {
                    byte[] ba = byteArrList[i];
                    int byteLen = ba.Length;
                    U.WriteBytes(fpp, ba, byteLen);
                    fpp += byteLen;
                }
            }
        }

        /// <summary>
        /// Stores the negated length, firstCode - lastCode - 1, so the range 100..104 gives -5. A
        /// run longer than 32768 is split: 40000 codes become a key with -32768 and a key 32768
        /// later with -7232.
        /// </summary>
        private static void AddStandalone(int firstCode, int lastCode, List<int> keyList, List<short> indexList)
        {
            int len = firstCode - lastCode - 1;
            for(; len < -32768; len += 32768)
            {
                keyList.Add(firstCode << 10);
                indexList.Add(-32768);
                firstCode += 32768;
            }
            keyList.Add(firstCode << 10);
            indexList.Add((short)len);
        }

        /// <summary>
        /// Writes the queued ranges into one bitmap, where bit n stands for the group's first code
        /// + n. It adds its key and byte offset, advances currentIndex, and resets fullCost and the
        /// queue. The queue must not be empty.
        /// </summary>
        private static unsafe void SerializeToBits(List<UCDSetRange> ranges, ref int currentIndex, ref int fullCost, List<int> keyList, List<short> indexList, List<byte[]> byteArrList)
        {
            // Removes the key overhead from fullCost and rounds the remaining bits up to whole
            // bytes.
            int byteLen = (fullCost - StandaloneCost + 7) >> 3; // fullCost(1cost = 1bit) ceiling to multiple of 8, then divided by 8
            var ba = new byte[byteLen];
            int bitRangesFirstCode = ranges[0].FirstCode;
            keyList.Add(bitRangesFirstCode << 10 | byteLen);
            // The checked cast throws OverflowException once the byte offset passes
            // short.MaxValue.
            indexList.Add(checked((short)currentIndex));
            byteArrList.Add(ba);
            currentIndex += byteLen;
            fullCost = 0;
            fixed(byte* bp = ba)
            {
                byte* pba = bp;
                for(int i = 0, n = ranges.Count; i < n; i++)
                {
                    var range = ranges[i];
                    int startBitIndex = range.FirstCode - bitRangesFirstCode;
                    int endBitIndex = range.LastCode - bitRangesFirstCode;

                    // Single bits are set up to the next byte boundary from each end, then whole
                    // bytes are filled with 255. For bits 3..20 this sets 3..7 and 16..20 one at a
                    // time and fills byte 1 (bits 8..15).
                    for(; startBitIndex <= endBitIndex && (startBitIndex & 7) != 0; startBitIndex++)
                    {
                        int byteIndex1 = startBitIndex >> 3;
                        pba[byteIndex1] |= (byte)(1 << (startBitIndex & 7));
                    }
                    for(; startBitIndex <= endBitIndex && (endBitIndex & 7) != 7; endBitIndex--)
                    {
                        int byteIndex2 = endBitIndex >> 3;
                        pba[byteIndex2] |= (byte)(1 << (endBitIndex & 7));
                    }
                    if(startBitIndex < endBitIndex)
                    {
                        endBitIndex = (endBitIndex + 1) >> 3;
                        startBitIndex >>= 3;
                        do
                        {
                            pba[startBitIndex] = 255;
                            startBitIndex++;
                        } while(startBitIndex < endBitIndex);
                    }
                }
            }
            // Empties the queue so the next group starts fresh.
            ranges.Clear();
        }

        internal int FirstCharCode
        {
            get { return _firstCharCode; }
            set { _firstCharCode = value; }
        }
        internal int LastCharCode
        {
            get { return _lastCharCode; }
            set { _lastCharCode = value; }
        }

        /// <summary>
        /// Tests membership: a binary search finds the last key starting at or below codePoint,
        /// then the matching standalone run or bitmap is checked.
        /// </summary>
        internal bool Contains(int codePoint)
        {
            if(codePoint < _firstCharCode || codePoint > _lastCharCode)
            {
                return false;
            }

            const int byteLenMask = 1023;

            var keys = _keys;
            // Setting every length bit makes the probe compare >= any key with the same code
            // point, so a key that starts exactly at codePoint counts as found.
            int key = (codePoint << 10) | byteLenMask;
            int l = 0;
            int u = keys.Length - 1;
            int foundIndex = -1;
            int okey = 0;
            for(; l <= u;)
            {
                int i = (l + u) >> 1;
                okey = keys[i];
                if(key < okey)
                {
                    u = i - 1;
                }
                else
                {
                    l = i + 1;
                    if(l > u || codePoint < keys[l] >> 10) // codePoint < next key's codePoint
                    {
                        foundIndex = i;
                        break;
                    }
                }
            }
            if(foundIndex >= 0)
            {
                foundIndex = _indices[foundIndex];
                l = codePoint - (okey >> 10);
                u = (okey & byteLenMask) << 3;
                // For a standalone run, foundIndex is minus the run length. Offset 4 in a run of 5
                // gives -1, a member; offset 5 gives 0, not a member.
                if(u == 0)
                {
                    return l + foundIndex < 0;
                }
                // Offsets past the bitmap's last bit are outside the set.
                if(l < u)
                {
                    return (_bits[foundIndex + (l >> 3)] & (1 << (l & 7))) != 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches WriteTo: a 6-byte header, 4 bytes per key, 2 more for each standalone key, then
        /// the bitmap bytes.
        /// </summary>
        internal int CalcByteCount()
        {
            var keys = _keys;
            int n = keys.Length;
            int count = 6 + (n * 4) + _bits.Length;
            for(int i = 0; i < n; i++)
            {
                if(((keys[i] & 1023) == 0))
                {
                    count += 2;
                }
            }
            return count;
        }

        /// <summary>
        /// Reads the layout WriteTo produces and moves p past it, so several maps can be read one
        /// after another.
        /// </summary>
        internal unsafe UCDCodeMap(ref byte* p)
        {
            byte* pp = p;
            int keysLen = LE.ReadUInt16_Int(pp);
            // The standalone count at offset 2 is not needed here, because each key's length field
            // tells which keys carry an index.
            int bitsLen = LE.ReadUInt16_Int(pp + 4);
            pp += 6;
            var keys = new int[keysLen];
            _keys = keys;

            var indices = new short[keysLen];
            _indices = indices;

            int ci = 0;
            for(int i = 0; i < keysLen; i++)
            {
                int key = LE.ReadInt32(pp);
                keys[i] = key;
                int byteLen = key & 1023;
                if(byteLen == 0)
                {
                    indices[i] = LE.ReadInt16(pp + 4);
                    pp += 6;
                }
                else
                {
                    // Bitmap offsets are not stored; they are rebuilt as the running sum of byte
                    // lengths, in key order.
                    indices[i] = (short)ci;
                    ci += byteLen;
                    pp += 4;
                }
            }
            _bits = U.ReadBytes(pp, bitsLen);
            p = pp + bitsLen;
        }

        /// <summary>
        /// Writes a header with keyLen, standaloneCount and bitLen at offsets 0, 2 and 4, then each
        /// key followed by a 2-byte index only for standalone keys, then the bitmaps. p is moved
        /// past the written bytes.
        /// </summary>
        internal unsafe void WriteTo(ref byte* p)
        {
            int[] keys = _keys;
            short[] indices = _indices;
            int keyLen = keys.Length;
            int standaloneCount = 0;
            for(int i = 0; i < keyLen; i++)
            {
                if((keys[i] & 1023) == 0)
                {
                    standaloneCount++;
                }
            }

            int bitLen = _bits.Length;

            byte* pp = p;
            LE.WriteUInt16(pp, keyLen);
            LE.WriteUInt16(pp + 2, standaloneCount);
            LE.WriteUInt16(pp + 4, bitLen);
            pp += 6;

            for(int i = 0; i < keyLen; i++)
            {
                int key = keys[i];
                LE.WriteInt32(pp, key);
                pp += 4;
                if((key & 1023) == 0)
                {
                    LE.WriteInt16(pp, indices[i]);
                    pp += 2;
                }
            }

            U.WriteBytes(pp, _bits, bitLen);
            p = pp + bitLen;
        }
    }
}

/*
 * Shared low-level helpers for imaging: lookup tables built once by the static constructor, unsafe
 * routines that fill, invert, bit-reverse and copy raw memory, premultiplied-alpha conversion of
 * 32-bit ARGB values, and geometry for flattening Bézier curves and intersecting lines. The memory
 * routines share one pattern. Runs under 8 units go through an unrolled switch. Longer runs write
 * small pieces until the pointer is 8-byte aligned, work in unrolled 64-bit blocks, then finish
 * the remainder. None of them checks pointers or lengths. The flatteners halve curves recursively
 * and append interior points to a caller-owned list in path order, until each piece is flat or too
 * deep.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    internal static class U
    {
        #region ** constants

        /// <summary>
        /// Absolute threshold below which cross products, determinants and projection parameters
        /// count as zero in the curve flatteners and the line intersections. It is not scaled to
        /// the coordinates, so the test is stricter or looser depending on the size of the geometry
        /// involved.
        /// </summary>
        internal const float Epsilon = 0.0001f;
        /// <summary>
        /// Upper counterpart of Epsilon for a projection parameter along a chord: a value above it
        /// means the point projects at or past the chord's end.
        /// </summary>
        internal const float OneMinusEpsilon = 1-Epsilon;
        internal const float MinusEpsilon = -Epsilon;
        internal const float Pi = (float)Math.PI;
        /// <summary>
        /// Byte-to-unit lookup: entry i is i / 255, so 0 maps to 0, 255 maps to 1 and 128 maps to
        /// about 0.50196. ToPMA reads it as the alpha factor.
        /// </summary>
        internal static readonly float[] IntToFloat;
        /// <summary>
        /// Each entry is its index with the two 4-bit halves swapped, e.g. 0x1A maps to 0xA1.
        /// </summary>
        internal static readonly byte[] ReversedTetrads;
        /// <summary>
        /// Each entry is its index with the bit order reversed inside the byte, e.g. 0x01 maps to
        /// 0x80. ReverseByteBits uses it for the bytes outside its 64-bit loops.
        /// </summary>
        internal static readonly byte[] ReversedBits;
        /// <summary>
        /// Number of set bits in each 4-bit value, e.g. index 11 (binary 1011) holds 3. Adding the
        /// lookups of both nibbles of a byte gives that byte's bit count.
        /// </summary>
        internal static readonly uint[] NibbleBits = new[]
            {
            0u, 1u, 1u, 2u,
            1u, 2u, 2u, 3u,
            1u, 2u, 2u, 3u,
            2u, 3u, 3u, 4u,
            };

        internal const float TwoPi = Pi * 2f;
        internal const float AlmostPi = 3.1415427f;
        internal const float MinusPi = -Pi;
        internal const float MinusTwoPi = -2 * Pi;
        internal const float PiDiv3 = Pi / 3f;
        internal const float PiDiv2 = Pi / 2f;
        internal const float MinusPiDiv2 = -Pi / 2f;
        internal const float DegreesToRadians = Pi / 180f;
        internal const float BoldWidthFactor = .02f;
        /// <summary>
        /// Flatness tolerance of the Bézier flatteners, compared with squared distances. A piece is
        /// replaced by one point when its control offsets from the chord total at most about 0.173,
        /// the square root of 0.03.
        /// </summary>
        internal const float DistanceToleranceSquare = .03f;
        /// <summary>
        /// Threshold of TooClose: points nearer than about 0.0999 units (the square root of
        /// 0.00999) count as coincident.
        /// </summary>
        internal const float TooCloseSquared = .00999f;
        internal const float PixelEpsilon = .0999f;
        internal const float OutlineWidthFactor = .016f;
        /// <summary>
        /// Maximum subdivision depth of the Bézier flatteners. A piece that is still not flat at
        /// this depth is dropped without adding any point, which bounds the recursion.
        /// </summary>
        const int CurveRecursionLimit = 32;
        internal const float Almost_0 = 0.00192f;
        internal const float Almost_1 = 0.99808f;
        /// <summary>
        /// Clamp range that both Transform overloads apply to every resulting coordinate, so even
        /// an infinite result comes out as ±50000.
        /// </summary>
        internal const float MinXY = -50000;
        internal const float MaxXY = 50000;

        /// <summary>
        /// Fills the three 256-entry tables once, before any member of U is first used, because
        /// ToPMA and ReverseByteBits index them without checks.
        /// </summary>
        static U()
        {
            IntToFloat = new float[256];
            ReversedTetrads = new byte[256];
            ReversedBits = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                IntToFloat[i] = i / 255f;
                ReversedTetrads[i] = (byte)(((i >> 4) & 0xf) | ((i << 4) & 0xf0));
                // Reverses the bits in three swap steps: adjacent bits, then bit pairs, then
                // nibbles. For i = 6 (00000110) the steps give 00001001, then 00000110, and
                // finally 01100000, which is 0x60.
                uint v = (uint)(i >> 1) & 0x55U | ((uint)i << 1) & 0xaaU;
                v = (v >> 2) & 0x33U | (v << 2) & 0xccU;
                ReversedBits[i] = (byte)((v >> 4) & 0xf | (v << 4) & 0xf0);
            }
        }
        #endregion

        #region ** FillMem
        /// <summary>
        /// Sets byteCount bytes from p onward to v. A zero or negative count falls into the
        /// short-run switch, matches no case and writes nothing.
        /// </summary>
        internal static unsafe void FillMem(byte* p, int byteCount, byte v)
        {
            // The alignment steps below can consume up to 7 bytes, so shorter runs are written
            // byte by byte instead. This keeps byteCount from going negative.
            if (byteCount < 8)
            {
                switch (byteCount)
                {
                    case 0
                    :
                        break;
                    case 1
                    :
                        p[0] = v;
                        break;
                    case 2
                    :
                        p[0] = v;
                        p[1] = v;
                        break;
                    case 3
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        break;
                    case 4
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        p[3] = v;
                        break;
                    case 5
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        p[3] = v;
                        p[4] = v;
                        break;
                    case 6
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        p[3] = v;
                        p[4] = v;
                        p[5] = v;
                        break;
                    case 7
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        p[3] = v;
                        p[4] = v;
                        p[5] = v;
                        p[6] = v;
                        break;
                }
                return;
            }

            // Replicates v into 16-, 32- and 64-bit patterns so the wider stores write the same
            // byte everywhere. E.g. v = 0xAB gives m64 0xABAB, m32 0xABABABAB and m
            // 0xABABABABABABABAB.
            var m64 = (ushort)((v << 8) | v);
            var m32 = ((uint)m64 << 16) | m64;
            var m = ((ulong)m32 << 32) | m32;

            // Writes 1, then 2, then 4 bytes, each only where needed, until p reaches an 8-byte
            // boundary. E.g. an address 3 past a boundary takes one byte (now 4 past), skips the
            // 2-byte step and writes 4 bytes, 5 bytes in all.
            if ((ulong)p % 2 != 0)
            {
                *(p++) = v;
                byteCount--;
            }
            if ((ulong)p % 4 != 0)
            {
                *(ushort*)p = m64;
                p += 2;
                byteCount -= 2;
            }
            if ((ulong)p % 8 != 0)
            {
                *(uint*)p = m32;
                p += 4;
                byteCount -= 4;
            }

            // p is now 8-byte aligned. The first loop stores 16 words (128 bytes) per pass and the
            // second 2 words (16 bytes), leaving 0 to 15 bytes.
            var pv = (ulong*)p;
            while (byteCount >= 128)
            {
                *(pv + 0) = m;
                *(pv + 1) = m;
                *(pv + 2) = m;
                *(pv + 3) = m;
                *(pv + 4) = m;
                *(pv + 5) = m;
                *(pv + 6) = m;
                *(pv + 7) = m;
                *(pv + 8) = m;
                *(pv + 9) = m;
                *(pv + 10) = m;
                *(pv + 11) = m;
                *(pv + 12) = m;
                *(pv + 13) = m;
                *(pv + 14) = m;
                *(pv + 15) = m;

                byteCount -= 128;
                pv += 16;
            }
            while (byteCount >= 16)
            {
                *(pv + 0) = m;
                *(pv + 1) = m;
                byteCount -= 16;
                pv += 2;
            }
            // The tail combines 8-, 4-, 2- and 1-byte stores, each at an offset matching its size.
            // In cases 8 to 15, pv and p hold the same address.
            p = (byte*)pv;
            switch (byteCount)
            {
                case 0
                :
                    break;
                case 1
                :
                    *(p + 0) = v;
                    break;
                case 2
                :
                    *(ushort*)p = m64;
                    break;
                case 3
                :
                    *(ushort*)p = m64;
                    *(p + 2) = v;
                    break;
                case 4
                :
                    *(uint*)p = m32;
                    break;
                case 5
                :
                    *(uint*)p = m32;
                    *(p + 4) = v;
                    break;
                case 6
                :
                    *(uint*)p = m32;
                    *(ushort*)(p + 4) = m64;
                    break;
                case 7
                :
                    *(uint*)p = m32;
                    *(ushort*)(p + 4) = m64;
                    *(p + 6) = v;
                    break;
                case 8
                :
                    *pv = m;
                    break;
                case 9
                :
                    *pv = m;
                    *(p + 8) = v;
                    break;
                case 10
                :
                    *pv = m;
                    *(ushort*)(p + 8) = m64;
                    break;
                case 11
                :
                    *pv = m;
                    *(ushort*)(p + 8) = m64;
                    *(p + 10) = v;
                    break;
                case 12
                :
                    *pv = m;
                    *(uint*)(p + 8) = m32;
                    break;
                case 13
                :
                    *pv = m;
                    *(uint*)(p + 8) = m32;
                    *(p + 12) = v;
                    break;
                case 14
                :
                    *pv = m;
                    *(uint*)(p + 8) = m32;
                    *(ushort*)(p + 12) = m64;
                    break;
                case 15
                :
                    *pv = m;
                    *(uint*)(p + 8) = m32;
                    *(ushort*)(p + 12) = m64;
                    *(p + 14) = v;
                    break;
            }
        }

        /// <summary>
        /// Same algorithm as the byte overload, but every byte written is 1 when value is true and
        /// 0 otherwise. The short-run threshold, the alignment steps and the 0 to 15 byte tail
        /// match the byte overload case for case.
        /// </summary>
        internal static unsafe void FillMem(byte* p, int byteCount, bool value)
        {
            ulong m;
            uint m32;
            ushort m64;
            byte v;
            if (value)
            {
                m = 0x0101010101010101UL;
                m32 = 0x01010101U;
                m64 = 0x0101;
                v = 1;
            }
            else
            {
                m = 0UL;
                m32 = 0U;
                m64 = 0;
                v = 0;
            }

            if (byteCount < 8)
            {
                switch (byteCount)
                {
                    case 0
                    :
                        break;
                    case 1
                    :
                        p[0] = v;
                        break;
                    case 2
                    :
                        p[0] = v;
                        p[1] = v;
                        break;
                    case 3
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        break;
                    case 4
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        p[3] = v;
                        break;
                    case 5
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        p[3] = v;
                        p[4] = v;
                        break;
                    case 6
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        p[3] = v;
                        p[4] = v;
                        p[5] = v;
                        break;
                    case 7
                    :
                        p[0] = v;
                        p[1] = v;
                        p[2] = v;
                        p[3] = v;
                        p[4] = v;
                        p[5] = v;
                        p[6] = v;
                        break;
                }
                return;
            }

            if ((ulong)p % 2 != 0)
            {
                *(p++) = v;
                byteCount--;
            }
            if ((ulong)p % 4 != 0)
            {
                *(ushort*)p = m64;
                p += 2;
                byteCount -= 2;
            }
            if ((ulong)p % 8 != 0)
            {
                *(uint*)p = m32;
                p += 4;
                byteCount -= 4;
            }

            var pv = (ulong*)p;
            while (byteCount >= 128)
            {
                *(pv + 0) = m;
                *(pv + 1) = m;
                *(pv + 2) = m;
                *(pv + 3) = m;
                *(pv + 4) = m;
                *(pv + 5) = m;
                *(pv + 6) = m;
                *(pv + 7) = m;
                *(pv + 8) = m;
                *(pv + 9) = m;
                *(pv + 10) = m;
                *(pv + 11) = m;
                *(pv + 12) = m;
                *(pv + 13) = m;
                *(pv + 14) = m;
                *(pv + 15) = m;

                byteCount -= 128;
                pv += 16;
            }
            while (byteCount >= 16)
            {
                *(pv + 0) = m;
                *(pv + 1) = m;
                byteCount -= 16;
                pv += 2;
            }
            p = (byte*)pv;
            switch (byteCount)
            {
                case 0
                :
                    break;
                case 1
                :
                    *(p + 0) = v;
                    break;
                case 2
                :
                    *(ushort*)p = m64;
                    break;
                case 3
                :
                    *(ushort*)p = m64;
                    *(p + 2) = v;
                    break;
                case 4
                :
                    *(uint*)p = m32;
                    break;
                case 5
                :
                    *(uint*)p = m32;
                    *(p + 4) = v;
                    break;
                case 6
                :
                    *(uint*)p = m32;
                    *(ushort*)(p + 4) = m64;
                    break;
                case 7
                :
                    *(uint*)p = m32;
                    *(ushort*)(p + 4) = m64;
                    *(p + 6) = v;
                    break;
                case 8
                :
                    *pv = m;
                    break;
                case 9
                :
                    *pv = m;
                    *(p + 8) = v;
                    break;
                case 10
                :
                    *pv = m;
                    *(ushort*)(p + 8) = m64;
                    break;
                case 11
                :
                    *pv = m;
                    *(ushort*)(p + 8) = m64;
                    *(p + 10) = v;
                    break;
                case 12
                :
                    *pv = m;
                    *(uint*)(p + 8) = m32;
                    break;
                case 13
                :
                    *pv = m;
                    *(uint*)(p + 8) = m32;
                    *(p + 12) = v;
                    break;
                case 14
                :
                    *pv = m;
                    *(uint*)(p + 8) = m32;
                    *(ushort*)(p + 12) = m64;
                    break;
                case 15
                :
                    *pv = m;
                    *(uint*)(p + 8) = m32;
                    *(ushort*)(p + 12) = m64;
                    *(p + 14) = v;
                    break;
            }
        }

        /// <summary>
        /// Writes count copies of the 32-bit color starting at p. count is an element count, so the
        /// region spans count * 4 bytes. A zero or negative count writes nothing.
        /// </summary>
        internal static unsafe void FillMem(uint* p, int count, uint color)
        {
            if (count < 8)
            {
                switch (count)
                {
                    case 0
                    :
                        break;
                    case 1
                    :
                        p[0] = color;
                        break;
                    case 2
                    :
                        p[0] = color;
                        p[1] = color;
                        break;
                    case 3
                    :
                        p[0] = color;
                        p[1] = color;
                        p[2] = color;
                        break;
                    case 4
                    :
                        p[0] = color;
                        p[1] = color;
                        p[2] = color;
                        p[3] = color;
                        break;
                    case 5
                    :
                        p[0] = color;
                        p[1] = color;
                        p[2] = color;
                        p[3] = color;
                        p[4] = color;
                        break;
                    case 6
                    :
                        p[0] = color;
                        p[1] = color;
                        p[2] = color;
                        p[3] = color;
                        p[4] = color;
                        p[5] = color;
                        break;
                    case 7
                    :
                        p[0] = color;
                        p[1] = color;
                        p[2] = color;
                        p[3] = color;
                        p[4] = color;
                        p[5] = color;
                        p[6] = color;
                        break;
                }
                return;
            }

            // One element is written to step p forward. This lands on an 8-byte boundary only if p
            // started 4-byte aligned.
            if ((ulong)p % 8 != 0)
            {
                *p = color;
                p++;
                count--;
            }

            // writing 64bits at a time
            ulong _color = ((ulong)color << 32) | color;
            // _color holds color in both halves, so each 64-bit store fills two elements. Because
            // count was at least 8 before the alignment step, c64 starts at 3 or more.
            var pv = (ulong*)p;
            int c64 = count >> 1; // number of 64bit words

            while (c64 >= 16) // write 128 bytes, processor cache line size
            {
                pv[0] = _color;
                pv[1] = _color;
                pv[2] = _color;
                pv[3] = _color;
                pv[4] = _color;
                pv[5] = _color;
                pv[6] = _color;
                pv[7] = _color;
                pv[8] = _color;
                pv[9] = _color;
                pv[10] = _color;
                pv[11] = _color;
                pv[12] = _color;
                pv[13] = _color;
                pv[14] = _color;
                pv[15] = _color;
                pv += 16;
                c64 -= 16;
            }
            while (c64 >= 3) // write 24 bytes
            {
                pv[0] = _color;
                pv[1] = _color;
                pv[2] = _color;
                pv += 3;
                c64 -= 3;
            }

            // Leftover elements are the c64 < 3 unused pairs plus an odd one. E.g. aligned count
            // 41: c64 = 20, one 16-block leaves 4, one 3-block leaves 1, so count = 2 + 1 = 3, and
            // 32 + 6 + 3 = 41.
            count = (c64 << 1) + (count & 1); // number of 4 byte words left
            p = (uint*)pv;
            while (count > 0)
            {
                *p = color;
                p++;
                count--;
            }
        }
        #endregion

        #region ** InvertBytes
        /// <summary>
        /// Flips every bit of count bytes in place, e.g. 0x0F becomes 0xF0, so applying it twice
        /// restores the data. Long runs use FillMem's alignment and 64-bit scheme. Short, zero or
        /// negative counts go to the switch.
        /// </summary>
        internal static unsafe void InvertBytes(byte* p, int count)
        {
            if (count >= 8)
            {
                if ((ulong)p % 2 != 0)
                {
                    *p = (byte)~*p;
                    p++;
                    count--;
                }
                if ((ulong)p % 4 != 0)
                {
                    *(ushort*)p = (ushort)~*(ushort*)p;
                    p += 2;
                    count -= 2;
                }
                if ((ulong)p % 8 != 0)
                {
                    *(uint*)p = ~*(uint*)p;
                    p += 4;
                    count -= 4;
                }
                var pv = (ulong*)p;
                // Inverts 64 bytes per pass, then single 64-bit words. After both loops fewer than
                // 8 bytes remain.
                while (count >= 64)
                {
                    *(pv + 0) = ~*(pv + 0);
                    *(pv + 1) = ~*(pv + 1);
                    *(pv + 2) = ~*(pv + 2);
                    *(pv + 3) = ~*(pv + 3);
                    *(pv + 4) = ~*(pv + 4);
                    *(pv + 5) = ~*(pv + 5);
                    *(pv + 6) = ~*(pv + 6);
                    *(pv + 7) = ~*(pv + 7); // 64
                    pv += 8;
                    count -= 64;
                }
                while (count >= 8)
                {
                    *pv = ~*pv;
                    pv++;
                    count -= 8;
                }
                p = (byte*)pv;
                // The 0 to 7 remaining bytes are covered by at most one 4-byte, one 2-byte and one
                // 1-byte step, each at an offset matching its size.
                if (count >= 4)
                {
                    *(uint*)p = ~*(uint*)p;
                    p += 4;
                    count -= 4;
                }
                if (count >= 2)
                {
                    *(ushort*)p = (ushort)~*(ushort*)p;
                    p += 2;
                    count -= 2;
                }
                if (count != 0)
                {
                    *p = (byte)~*p;
                }
            }
            else
            {
                switch (count)
                {
                    case 0
                    :
                        break;
                    case 1
                    :
                        *p = (byte)~*p;
                        break;
                    case 2
                    :
                        *p = (byte)~*p;
                        *(p + 1) = (byte)~*(p + 1);
                        break;
                    case 3
                    :
                        *p = (byte)~*p;
                        *(p + 1) = (byte)~*(p + 1);
                        *(p + 2) = (byte)~*(p + 2);
                        break;
                    case 4
                    :
                        *p = (byte)~*p;
                        *(p + 1) = (byte)~*(p + 1);
                        *(p + 2) = (byte)~*(p + 2);
                        *(p + 3) = (byte)~*(p + 3);
                        break;
                    case 5
                    :
                        *p = (byte)~*p;
                        *(p + 1) = (byte)~*(p + 1);
                        *(p + 2) = (byte)~*(p + 2);
                        *(p + 3) = (byte)~*(p + 3);
                        *(p + 4) = (byte)~*(p + 4);
                        break;
                    case 6
                    :
                        *p = (byte)~*p;
                        *(p + 1) = (byte)~*(p + 1);
                        *(p + 2) = (byte)~*(p + 2);
                        *(p + 3) = (byte)~*(p + 3);
                        *(p + 4) = (byte)~*(p + 4);
                        *(p + 5) = (byte)~*(p + 5);
                        break;
                    case 7
                    :
                        *p = (byte)~*p;
                        *(p + 1) = (byte)~*(p + 1);
                        *(p + 2) = (byte)~*(p + 2);
                        *(p + 3) = (byte)~*(p + 3);
                        *(p + 4) = (byte)~*(p + 4);
                        *(p + 5) = (byte)~*(p + 5);
                        *(p + 6) = (byte)~*(p + 6);
                        break;
                }
            }
        }
        #endregion

        #region ** ReverseBits
        /// <summary>
        /// Reverses the bit order inside each of byteCount bytes in place. The order of the bytes
        /// themselves is unchanged, e.g. 0x01 becomes 0x80.
        /// </summary>
        internal static unsafe void ReverseByteBits(byte* p, int byteCount)
        {
            var rb = ReversedBits;
            // Only runs of 8 or more take the aligned path. Shorter ones, including zero and
            // negative counts, go straight to the switch, which does nothing outside 1 to 7.
            if (byteCount >= 8)
            {
                // Head bytes go through the table one at a time until p reaches an 8-byte
                // boundary, consuming 1 to 7 bytes.
                if ((ulong)p % 2 != 0)
                {
                    *p = rb[*p];
                    p++;
                    byteCount--;
                }
                if ((ulong)p % 4 != 0)
                {
                    *p = rb[*p];
                    *(p + 1) = rb[*(p + 1)];
                    p += 2;
                    byteCount -= 2;
                }
                if ((ulong)p % 8 != 0)
                {
                    *p = rb[*p];
                    *(p + 1) = rb[*(p + 1)];
                    *(p + 2) = rb[*(p + 2)];
                    *(p + 3) = rb[*(p + 3)];
                    p += 4;
                    byteCount -= 4;
                }
                var pv = (ulong*)p;
                while (byteCount >= 32)
                {
                    // Same three swap steps as the static constructor, applied to eight bytes at
                    // once. The masks keep every bit within its own byte, so each byte is reversed
                    // in place; a byte holding 0x06 ends up as 0x60.
                    var _ = *pv;
                    _ = ((_ >> 1) & 0x5555555555555555UL) | ((_ << 1) & 0xAAAAAAAAAAAAAAAAUL);
                    _ = ((_ >> 2) & 0x3333333333333333UL) | ((_ << 2) & 0xccccccccccccccccUL);
                    *pv = ((_ >> 4) & 0x0F0F0F0F0F0F0F0FUL) | ((_ << 4) & 0xF0F0F0F0F0F0F0F0UL);
                    _ = pv[1];
                    _ = ((_ >> 1) & 0x5555555555555555UL) | ((_ << 1) & 0xAAAAAAAAAAAAAAAAUL);
                    _ = ((_ >> 2) & 0x3333333333333333UL) | ((_ << 2) & 0xccccccccccccccccUL);
                    pv[1] = ((_ >> 4) & 0x0F0F0F0F0F0F0F0FUL) | ((_ << 4) & 0xF0F0F0F0F0F0F0F0UL);
                    _ = pv[2];
                    _ = ((_ >> 1) & 0x5555555555555555UL) | ((_ << 1) & 0xAAAAAAAAAAAAAAAAUL);
                    _ = ((_ >> 2) & 0x3333333333333333UL) | ((_ << 2) & 0xccccccccccccccccUL);
                    pv[2] = ((_ >> 4) & 0x0F0F0F0F0F0F0F0FUL) | ((_ << 4) & 0xF0F0F0F0F0F0F0F0UL);
                    _ = pv[3];
                    _ = ((_ >> 1) & 0x5555555555555555UL) | ((_ << 1) & 0xAAAAAAAAAAAAAAAAUL);
                    _ = ((_ >> 2) & 0x3333333333333333UL) | ((_ << 2) & 0xccccccccccccccccUL);
                    pv[3] = ((_ >> 4) & 0x0F0F0F0F0F0F0F0FUL) | ((_ << 4) & 0xF0F0F0F0F0F0F0F0UL);
                    pv += 4;
                    byteCount -= 32;
                }
                while (byteCount >= 8)
                {
                    var _ = *pv;
                    _ = ((_ >> 1) & 0x5555555555555555UL) | ((_ << 1) & 0xAAAAAAAAAAAAAAAAUL);
                    _ = ((_ >> 2) & 0x3333333333333333UL) | ((_ << 2) & 0xccccccccccccccccUL);
                    *pv = ((_ >> 4) & 0x0F0F0F0F0F0F0F0FUL) | ((_ << 4) & 0xF0F0F0F0F0F0F0F0UL);
                    pv++;
                    byteCount -= 8;
                }
                p = (byte*)pv;
            }
            // Handles either the whole run when byteCount was under 8, or the 0 to 7 bytes left
            // after the 64-bit loops, each through the lookup table.
            switch (byteCount)
            {
                case 0
                :
                    break;
                case 1
                :
                    *p = rb[*p];
                    break;
                case 2
                :
                    *p = rb[*p];
                    *(p + 1) = rb[*(p + 1)];
                    break;
                case 3
                :
                    *p = rb[*p];
                    *(p + 1) = rb[*(p + 1)];
                    *(p + 2) = rb[*(p + 2)];
                    break;
                case 4
                :
                    *p = rb[*p];
                    *(p + 1) = rb[*(p + 1)];
                    *(p + 2) = rb[*(p + 2)];
                    *(p + 3) = rb[*(p + 3)];
                    break;
                case 5
                :
                    *p = rb[*p];
                    *(p + 1) = rb[*(p + 1)];
                    *(p + 2) = rb[*(p + 2)];
                    *(p + 3) = rb[*(p + 3)];
                    *(p + 4) = rb[*(p + 4)];
                    break;
                case 6
                :
                    *p = rb[*p];
                    *(p + 1) = rb[*(p + 1)];
                    *(p + 2) = rb[*(p + 2)];
                    *(p + 3) = rb[*(p + 3)];
                    *(p + 4) = rb[*(p + 4)];
                    *(p + 5) = rb[*(p + 5)];
                    break;
                case 7
                :
                    *p = rb[*p];
                    *(p + 1) = rb[*(p + 1)];
                    *(p + 2) = rb[*(p + 2)];
                    *(p + 3) = rb[*(p + 3)];
                    *(p + 4) = rb[*(p + 4)];
                    *(p + 5) = rb[*(p + 5)];
                    *(p + 6) = rb[*(p + 6)];
                    break;
            }
        }
        #endregion

        #region ** CopyMem

        /// <summary>
        /// Copies byteCount bytes from the start of src into dst at dstIndex, with both arrays
        /// pinned only for the copy. byteCount is passed as both the destination size and the
        /// length, so the array lengths never limit the copy. dstIndex + byteCount must fit in dst.
        /// </summary>
        internal static unsafe void CopyMem(byte[] src, byte[] dst, int dstIndex, int byteCount)
        {
            fixed (byte* pSrc = src, pDst = dst)
                BufferEx.MemoryCopy((void*)pSrc, (void*)(pDst + dstIndex), (uint)byteCount, (uint)byteCount);
        }

        /// <summary>
        /// Same copy from an unmanaged source; only dst is pinned.
        /// </summary>
        internal static unsafe void CopyMem(byte* src, byte[] dst, int dstIndex, int byteCount)
        {
            fixed (byte* pDst = dst)
                BufferEx.MemoryCopy((void*)src, (void*)(pDst + dstIndex), (uint)byteCount, (uint)byteCount);
        }

        /// <summary>
        /// Copies from src starting at srcIndex into unmanaged dst; only src is pinned.
        /// </summary>
        internal static unsafe void CopyMem(byte[] src, int srcIndex, byte* dst, int byteCount)
        {
            fixed (byte* pSrc = src)
                BufferEx.MemoryCopy((void*)(pSrc + srcIndex), (void*)dst, (uint)byteCount, (uint)byteCount);
        }

        internal static unsafe void CopyMem(byte* src, byte* dst, int byteCount)
        {
            BufferEx.MemoryCopy((void*)src, (void*)dst, (uint)byteCount, (uint)byteCount);
        }

        /// <summary>
        /// Copies count 32-bit elements from pSrc to pDst, from low to high addresses. 64-bit moves
        /// are used only when both pointers end up 8-byte aligned. Otherwise elements are copied
        /// one at a time in unrolled groups.
        /// </summary>
        internal static unsafe void CopyMem(uint* pSrc, uint* pDst, int count)
        {
            if (count >= 8)
            {
                // Aligns the destination. The source moves by the same step, so it is 8-byte
                // aligned afterwards only if both pointers started with the same alignment modulo
                // 8.
                if ((ulong)pDst % 8 != 0)
                {
                    *(pDst++) = *(pSrc++);
                    count--;
                }

                if ((ulong)pSrc % 8 != 0)
                {
                    // Source misaligned: plain 32-bit copies in groups of 16 and then 4, with 0 to
                    // 3 elements copied singly at the end.
                    for (; count >= 16; count -= 16)
                    {
                        pDst[0] = pSrc[0];
                        pDst[1] = pSrc[1];
                        pDst[2] = pSrc[2];
                        pDst[3] = pSrc[3];
                        pDst[4] = pSrc[4];
                        pDst[5] = pSrc[5];
                        pDst[6] = pSrc[6];
                        pDst[7] = pSrc[7];
                        pDst[8] = pSrc[8];
                        pDst[9] = pSrc[9];
                        pDst[10] = pSrc[10];
                        pDst[11] = pSrc[11];
                        pDst[12] = pSrc[12];
                        pDst[13] = pSrc[13];
                        pDst[14] = pSrc[14];
                        pDst[15] = pSrc[15];
                        pSrc += 16;
                        pDst += 16;
                    }
                    for (; count >= 4; count -= 4)
                    {
                        pDst[0] = pSrc[0];
                        pDst[1] = pSrc[1];
                        pDst[2] = pSrc[2];
                        pDst[3] = pSrc[3];
                        pSrc += 4;
                        pDst += 4;
                    }
                    while (count > 0)
                    {
                        *(pDst++) = *(pSrc++);
                        count--;
                    }
                }
                else
                {
                    // Both aligned: pairs of elements move as 64-bit words in blocks of 16 and
                    // then 3, as in the uint FillMem, leaving 0 to 5 elements.
                    int c64 = count >> 1;
                    var pSrc64 = (ulong*)pSrc;
                    var pDst64 = (ulong*)pDst;
                    while (c64 >= 16)
                    {
                        pDst64[0] = pSrc64[0];
                        pDst64[1] = pSrc64[1];
                        pDst64[2] = pSrc64[2];
                        pDst64[3] = pSrc64[3];
                        pDst64[4] = pSrc64[4];
                        pDst64[5] = pSrc64[5];
                        pDst64[6] = pSrc64[6];
                        pDst64[7] = pSrc64[7];
                        pDst64[8] = pSrc64[8];
                        pDst64[9] = pSrc64[9];
                        pDst64[10] = pSrc64[10];
                        pDst64[11] = pSrc64[11];
                        pDst64[12] = pSrc64[12];
                        pDst64[13] = pSrc64[13];
                        pDst64[14] = pSrc64[14];
                        pDst64[15] = pSrc64[15];
                        pSrc64 += 16;
                        pDst64 += 16;
                        c64 -= 16;
                    }
                    for (; c64 >= 3; c64 -= 3)
                    {
                        pDst64[0] = pSrc64[0];
                        pDst64[1] = pSrc64[1];
                        pDst64[2] = pSrc64[2];
                        pSrc64 += 3;
                        pDst64 += 3;
                    }
                    // E.g. count 40 after alignment: c64 = 20, a 16-block and a 3-block leave c64
                    // = 1, so count = 2 + 0 = 2 elements remain.
                    count = (c64 << 1) + (count & 1);
                    pSrc = (uint*)pSrc64;
                    pDst = (uint*)pDst64;
                    while (count > 0)
                    {
                        *(pDst++) = *(pSrc++);
                        count--;
                    }
                }
            }
            else
            {
                // Fewer than 8 elements, or a zero or negative count, take the switch, which
                // copies nothing outside 1 to 7.
                switch (count)
                {
                    case 0
                    :
                        break;
                    case 1
                    :
                        *pDst = *pSrc;
                        break;
                    case 2
                    :
                        *pDst = *pSrc;
                        pDst[1] = pSrc[1];
                        break;
                    case 3
                    :
                        *pDst = *pSrc;
                        pDst[1] = pSrc[1];
                        pDst[2] = pSrc[2];
                        break;
                    case 4
                    :
                        *pDst = *pSrc;
                        pDst[1] = pSrc[1];
                        pDst[2] = pSrc[2];
                        pDst[3] = pSrc[3];
                        break;
                    case 5
                    :
                        *pDst = *pSrc;
                        pDst[1] = pSrc[1];
                        pDst[2] = pSrc[2];
                        pDst[3] = pSrc[3];
                        pDst[4] = pSrc[4];
                        break;
                    case 6
                    :
                        *pDst = *pSrc;
                        pDst[1] = pSrc[1];
                        pDst[2] = pSrc[2];
                        pDst[3] = pSrc[3];
                        pDst[4] = pSrc[4];
                        pDst[5] = pSrc[5];
                        break;
                    case 7
                    :
                        *pDst = *pSrc;
                        pDst[1] = pSrc[1];
                        pDst[2] = pSrc[2];
                        pDst[3] = pSrc[3];
                        pDst[4] = pSrc[4];
                        pDst[5] = pSrc[5];
                        pDst[6] = pSrc[6];
                        break;
                }
            }
        }

        /// <summary>
        /// Copies byteCount bytes as whole 32-bit elements through CopyMem, then copies the 0 to 3
        /// trailing bytes. E.g. 11 bytes: 2 elements (8 bytes), rm = 8, then a 2-byte and a 1-byte
        /// copy. The 32-bit path is only as aligned as the pointers passed in.
        /// </summary>
        internal static unsafe void CopyAlignedMem(byte* pSrc, byte* pDst, int byteCount)
        {
            if (byteCount >= 4)
            {
                CopyMem((uint*)pSrc, (uint*)pDst, byteCount >> 2);
                var rm = byteCount & ~3;
                pSrc += rm;
                pDst += rm;
                byteCount -= rm;
            }
            switch (byteCount)
            {
                case 0
                :
                    break;
                case 1
                :
                    *pDst = *pSrc;
                    break;
                case 2
                :
                    *(ushort*)pDst = *(ushort*)pSrc;
                    break;
                case 3
                :
                    *(ushort*)pDst = *(ushort*)pSrc;
                    pDst[2] = pSrc[2];
                    break;
            }
        }
        #endregion

        #region ** conversions

        /// <summary>
        /// Premultiplies count pixels in place, 8 per pass and then one at a time, each through
        /// ToPMA(uint).
        /// </summary>
        internal static unsafe void ToPMA(uint* p, int count)
        {
            while (count >= 8)
            {
                *p = ToPMA(*p);
                p[1] = ToPMA(p[1]);
                p[2] = ToPMA(p[2]);
                p[3] = ToPMA(p[3]);
                p[4] = ToPMA(p[4]);
                p[5] = ToPMA(p[5]);
                p[6] = ToPMA(p[6]);
                p[7] = ToPMA(p[7]);
                p += 8;
                count -= 8;
            }
            while (count > 0)
            {
                *p = ToPMA(*p);
                p++;
                count--;
            }
        }

        /// <summary>
        /// Converts one straight-alpha ARGB value to premultiplied form. Each color channel is
        /// multiplied by alpha/255 and rounded to nearest, and alpha stays in the top byte. E.g.
        /// 0x80FF4000 has alpha 128 and factor about 0.50196; channels 255, 64 and 0 become 128, 32
        /// and 0, giving 0x80802000.
        /// </summary>
        internal static uint ToPMA(uint color)
        {
            uint alpha = color >> 24;
            // Fully transparent values become 0 whatever their color channels held. Opaque values
            // are returned unchanged without any float work.
            if (alpha == 0U) return 0U;
            if (alpha == 0xFFU) return color;
            var f = IntToFloat[alpha];
            // alpha doubles as the accumulator. Each step shifts the packed result left 8 bits and
            // appends the next channel, so the original alpha ends up in the top byte.
            alpha = (alpha << 8) | (uint)(f * ((color >> 16) & 0xff) + .5f);
            alpha = (alpha << 8) | (uint)(f * ((color >> 8) & 0xff) + .5f);
            alpha = (alpha << 8) | (uint)(f * ((color >> 0) & 0xff) + .5f);
            return alpha;
        }

        /// <summary>
        /// Un-premultiplies count pixels in place, 8 per pass and then one at a time, each through
        /// FromPMA(uint).
        /// </summary>
        internal static unsafe void FromPMA(uint* p, int count)
        {
            while (count >= 8)
            {
                *p = FromPMA(*p);
                p[1] = FromPMA(p[1]);
                p[2] = FromPMA(p[2]);
                p[3] = FromPMA(p[3]);
                p[4] = FromPMA(p[4]);
                p[5] = FromPMA(p[5]);
                p[6] = FromPMA(p[6]);
                p[7] = FromPMA(p[7]);
                p += 8;
                count -= 8;
            }
            while (count > 0)
            {
                *p = FromPMA(*p);
                p++;
                count--;
            }
        }

        /// <summary>
        /// Reverses ToPMA by scaling each channel by 255/alpha. E.g. 0x80802000 has factor 255/128
        /// = 1.9921875; channels 128, 32 and 0 become 255, 64 and 0, giving back 0x80FF4000.
        /// </summary>
        internal static uint FromPMA(uint color)
        {
            uint alpha = color >> 24;
            // A zero alpha leaves no color to recover. The result is alpha 0 with all three
            // channels at 255 (0x00FFFFFF), not 0.
            if (alpha == 0U) return 0xFFFFFF;
            if (alpha == 0xFFU) return color;
            var f = 255f / alpha;
            alpha = (alpha << 8) | (uint)(f * ((color >> 16) & 0xff) + .5f);
            alpha = (alpha << 8) | (uint)(f * ((color >> 8) & 0xff) + .5f);
            alpha = (alpha << 8) | (uint)(f * ((color >> 0) & 0xff) + .5f);
            return alpha;
        }
        #endregion

        #region ** drawing path processing

        /// <summary>
        /// Applies matrix with the System.Numerics row-vector convention: x' = x*M11 + y*M21 + M31
        /// and y' = x*M12 + y*M22 + M32. Each coordinate is then clamped to MinXY..MaxXY. E.g. (10,
        /// 20) under a translation by (5, 0) gives (15, 20), and a result of 60000 becomes 50000.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static PointF Transform(this PointF point, Matrix3x2 matrix)
        {
            return new PointF(
                Math.Max(MinXY, Math.Min(point.X * matrix.M11 + point.Y * matrix.M21 + matrix.M31, MaxXY)),
                Math.Max(MinXY, Math.Min(point.X * matrix.M12 + point.Y * matrix.M22 + matrix.M32, MaxXY)));
        }

        /// <summary>
        /// Same mapping and clamp as the PointF overload, for a point given as separate
        /// coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static PointF Transform(float x, float y, Matrix3x2 matrix)
        {
            return new PointF(
                Math.Max(MinXY, Math.Min(matrix.M11 * x + matrix.M21 * y + matrix.M31, MaxXY)),
                Math.Max(MinXY, Math.Min(matrix.M12 * x + matrix.M22 * y + matrix.M32, MaxXY)));
        }

        /// <summary>
        /// True when the points are closer than about 0.0999 units. The squared distance is
        /// compared with TooCloseSquared, so no square root is needed. E.g. points 0.05 apart give
        /// 0.0025 and count as too close; points 0.1 apart give 0.01 and do not.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool TooClose(this PointF p1, PointF p2)
        {
            var dx = p1.X-p2.X;
            var dy = p1.Y-p2.Y;
            return dx*dx + dy*dy < TooCloseSquared;
        }

        /// <summary>
        /// Same test for a difference vector the caller has already computed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool TooClose(float dx, float dy)
        {
            return dx * dx + dy * dy < TooCloseSquared;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float Length(float dx, float dy)
        {
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }


        /// <summary>
        /// Distance from p1 to p2, through Length(dx, dy).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float Length(PointF p1, PointF p2)
        {
            return Length(p2.X - p1.X, p2.Y - p1.Y);
        }

        /// <summary>
        /// Squared length without the square root. The flatteners compare it directly against
        /// squared tolerances.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float LengthSquared(float dx, float dy)
        {
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Dot product of the vectors p0→p1 and p0→p2, formed in double and cast to float only at
        /// the end. Its sign gives the angle at p0: positive below 90 degrees, zero at a right
        /// angle, negative beyond. E.g. p0 (0,0), p1 (1,0), p2 (1,1) gives 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float DotProduct102(double p0x, double p0y, double p1x, double p1y, double p2x, double p2y)
        {
            return (float)((p1x - p0x) * (p2x - p0x) + (p1y - p0y) * (p2y - p0y));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float DotProduct102(PointF p0, PointF p1, PointF p2)
        {
            return DotProduct102(p0.X, p0.Y, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Dot product of the consecutive directions p1→p2 and p2→p3. It is positive while the path
        /// keeps heading roughly the same way and negative when it turns back by more than 90
        /// degrees. E.g. (0,0), (1,0), (0,0) gives -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float DotProduct123(double p1x, double p1y, double p2x, double p2y, double p3x, double p3y)
        {
            return (float)((p2x - p1x) * (p3x - p2x) + (p2y - p1y) * (p3y - p2y));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float DotProduct123(PointF p1, PointF p2, PointF p3)
        {
            return DotProduct123(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
        }

        /// <summary>
        /// Z component of the cross product of p1→p2 and p2→p3, so zero means the points are
        /// collinear and the magnitude is twice the triangle's area. E.g. (0,0), (1,0), (1,1) gives
        /// 1, a turn that is counterclockwise with y up and clockwise on a y-down raster.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float ClockwiseValue(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            return (y3 - y2) * (x2 - x1) - (y2 - y1) * (x3 - x2);
        }

        /// <summary>
        /// Same value computed directly from the PointF coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float ClockwiseValue(PointF p1, PointF p2, PointF p3)
        {
            return (p3.Y - p2.Y) * (p2.X - p1.X) - (p2.Y - p1.Y) * (p3.X - p2.X);
        }

        /// <summary>
        /// Appends points approximating the cubic Bézier from (x1,y1) to (x4,y4), with controls
        /// (x2,y2) and (x3,y3), to drawingPoints. No call adds its own end points, so the caller
        /// must add the curve's start and end. Each call either judges the piece flat and adds one
        /// point, or splits it at t = 0.5 and recurses into both halves; level counts the depth.
        /// </summary>
        internal static void RecursiveCubicBezier(
            List<PointF> drawingPoints, int level,
            float x1, float y1, float x2, float y2,
            float x3, float y3, float x4, float y4)
        {
            // d2 and d3 are each control's distance from the chord line multiplied by the chord
            // length, taken as absolute cross products with the chord vector. l2 is the squared
            // chord length.
            var dx = x4 - x1;
            var dy = y4 - y1;
            var d2 = Math.Abs((x2 - x4) * dy - (y2 - y4) * dx);
            var d3 = Math.Abs((x3 - x4) * dy - (y3 - y4) * dx);
            var l2 = dx * dx + dy * dy;
            // The first three branches cover both controls off the chord, only the second, or only
            // the third, each testing the offending offsets against the tolerance. The final else
            // handles both controls lying on the chord line.
            if (d2 >= Epsilon)
            {
                if (d3 >= Epsilon)
                {
                    // Dividing both sides by l2 reduces this to "summed control distances at most
                    // about 0.173", whatever the chord length. E.g. chord (0,0)-(3,0) with both
                    // controls at height 0.05: d2 = d3 = 0.15 and 0.09 <= 0.27, so (1.5, 0.05) is
                    // added. At height 0.1, 0.36 > 0.27 and the piece splits.
                    if ((d2 + d3) * (d2 + d3) <= DistanceToleranceSquare * l2)
                    {
                        drawingPoints.Add(new PointF(0.5f * (x2 + x3), 0.5f * (y2 + y3)));
                        return;
                    }
                }
                else if (d2 * d2 <= DistanceToleranceSquare * l2)
                {
                    drawingPoints.Add(new PointF(0.5f * (x2 + x3), 0.5f * (y2 + y3)));
                    return;
                }
            }
            else if (d3 >= Epsilon)
            {
                if (d3 * d3 <= DistanceToleranceSquare * l2)
                {
                    drawingPoints.Add(new PointF(0.5f * (x2 + x3), 0.5f * (y2 + y3)));
                    return;
                }
            }
            else
            {
                // Both controls lie on the chord line. If start and end coincide, each control is
                // measured by its squared distance from the endpoint on its own side.
                if (l2 < Epsilon)
                {
                    d2 = LengthSquared(x1 - x2, y1 - y2);
                    d3 = LengthSquared(x4 - x3, y4 - y3);
                }
                else
                {
                    // Otherwise each control is projected onto the chord, giving a parameter that
                    // is 0 at the start and 1 at the end. E.g. chord (0,0)-(4,0) with the second
                    // control at (2,0) gives d2 = 8 / 16 = 0.5.
                    var thisDx = x2 - x1;
                    var thisDy = y2 - y1;
                    var nextDx = x3 - x1;
                    var nextDy = y3 - y1;
                    d2 = (thisDx * dx + thisDy * dy) / l2;
                    d3 = (nextDx * dx + nextDy * dy) / l2;
                    // A control projecting before the start or past the end is measured by its
                    // squared distance to that endpoint. If both controls project strictly inside,
                    // the curve runs straight along the chord and the method returns without
                    // adding a point.
                    if (d2 < Epsilon)
                    {
                        d2 = LengthSquared(thisDx, thisDy);
                    }
                    else if (d2 > OneMinusEpsilon)
                    {
                        d2 = LengthSquared(x2 - x4, y2 - y4);
                    }
                    else if (d3 < Epsilon || d3 > OneMinusEpsilon)
                    {
                        d2 = LengthSquared(thisDx - d2 * dx, thisDy - d2 * dy);
                    }
                    else return;
                    if (d3 < Epsilon)
                    {
                        d3 = LengthSquared(nextDx, nextDy);
                    }
                    else if (d3 > OneMinusEpsilon)
                    {
                        d3 = LengthSquared(x3 - x4, y3 - y4);
                    }
                    else
                    {
                        d3 = LengthSquared(nextDx - d3 * dx, nextDy - d3 * dy);
                    }
                }

                // The larger squared offset decides. If it is under the tolerance, the control
                // farther out is added as this piece's single point.
                if (d2 > d3)
                {
                    if (d2 < DistanceToleranceSquare)
                    {
                        drawingPoints.Add(new PointF(x2, y2));
                        return;
                    }
                }
                else
                {
                    if (d3 < DistanceToleranceSquare)
                    {
                        drawingPoints.Add(new PointF(x3, y3));
                        return;
                    }
                }
            }

            // Not flat, so the piece is split at t = 0.5. Past CurveRecursionLimit the piece is
            // dropped without adding anything.
            ++level;
            if (level <= CurveRecursionLimit)
            {
                // De Casteljau midpoints: (j,k), (l,m) and (n,o) halve the control-polygon edges,
                // (p,q) and (r,s) halve those, and (t,u) is the curve point at t = 0.5. E.g.
                // controls (0,0), (0,4), (4,4), (4,0) give (t,u) = (2,3).
                var j = 0.5f * (x1 + x2);
                var k = 0.5f * (y1 + y2);
                var l = 0.5f * (x2 + x3);
                var m = 0.5f * (y2 + y3);
                var n = 0.5f * (x3 + x4);
                var o = 0.5f * (y3 + y4);

                var p = 0.5f * (j + l);
                var q = 0.5f * (k + m);
                var r = 0.5f * (l + n);
                var s = 0.5f * (m + o);
                var t = 0.5f * (p + r);
                var u = 0.5f * (q + s);
                // The left half goes first so points are appended in path order. (t,u) is the end
                // of one half and the start of the other, so neither call adds it.
                RecursiveCubicBezier(drawingPoints, level, x1, y1, j, k, p, q, t, u);
                RecursiveCubicBezier(drawingPoints, level, t, u, r, s, n, o, x4, y4);
            }
        }

        /// <summary>
        /// Quadratic counterpart of RecursiveCubicBezier: appends interior points for the curve
        /// from (x1,y1) to (x3,y3) with control (x2,y2), never its own end points. It uses the same
        /// tolerance and depth limit.
        /// </summary>
        internal static void RecursiveQuadraticBezier(
            List<PointF> drawingPoints, int level,
            float x1, float y1, float x2, float y2,
            float x3, float y3)
        {
            // (j,k) and (l,m) halve the two control-polygon edges, and (n,o) is the curve point at
            // t = 0.5. They are computed up front because both the flat case and the split use
            // them.
            var j = 0.5f * (x1 + x2);
            var k = 0.5f * (y1 + y2);
            var l = 0.5f * (x2 + x3);
            var m = 0.5f * (y2 + y3);
            var n = 0.5f * (j + l);
            var o = 0.5f * (k + m);
            var dx = x3 - x1;
            var dy = y3 - y1;
            var d = dx * dx + dy * dy;
            // d2 is the control's distance from the chord line multiplied by the chord length, and
            // d is the squared chord length.
            var d2 = Math.Abs((x2 - x3) * dy - (y2 - y3) * dx);
            if (d2 >= Epsilon)
            {
                // Flat when the control lies within about 0.173 of the chord. Unlike the cubic
                // version, the point added is the curve's own midpoint (n,o). E.g. (0,0), (2,1),
                // (4,0): d2 = 4 and 16 > 0.03 * 16, so the piece splits.
                if (d2 * d2 <= DistanceToleranceSquare * d)
                {
                    drawingPoints.Add(new PointF(n, o));
                    return;
                }
            }
            else
            {
                // Control on the chord line. With coincident end points, the control's squared
                // distance from the start is used.
                if (d < Epsilon)
                {
                    d2 = LengthSquared(x1 - x2, y1 - y2);
                }
                else
                {
                    // Otherwise the control is projected onto the chord. A projection strictly
                    // between the endpoints means a straight piece, so nothing is added. One
                    // before the start or past the end is measured by its squared distance to that
                    // endpoint.
                    d2 = ((x2 - x1) * dx + (y2 - y1) * dy) / d;
                    if (d2 < Epsilon)
                    {
                        d2 = LengthSquared(x2 - x1, y2 - y1);
                    }
                    else if (d2 > OneMinusEpsilon)
                    {
                        d2 = LengthSquared(x2 - x3, y2 - y3);
                    }
                    else return;
                }
                // Close enough, so the control itself becomes the added point.
                if (d2 < DistanceToleranceSquare)
                {
                    drawingPoints.Add(new PointF(x2, y2));
                    return;
                }
            }

            // The piece is split at (n,o) into halves, left first to keep path order.
            ++level;
            if (level <= CurveRecursionLimit)
            {
                RecursiveQuadraticBezier(drawingPoints, level, x1, y1, j, k, n, o);
                RecursiveQuadraticBezier(drawingPoints, level, n, o, l, m, x3, y3);
            }
        }

        /// <summary>
        /// Returns the point distance units past the line's end along its direction, or for a
        /// negative distance |distance| units before its start. E.g. (0,0)-(3,4) has length 5:
        /// distance 10 gives k = 2 and (9,12), and distance -5 gives k = -1 and (-3,-4). A
        /// zero-length line makes k infinite or NaN, and the result's coordinates NaN.
        /// </summary>
        public static PointF Extrapolate(LineF line, float distance)
        {
            var dx = line.X2 - line.X1;
            var dy = line.Y2 - line.Y1;

            var k = distance / (float)Math.Sqrt(dx * dx + dy * dy);
            // The sign of k picks the anchor: (X2,Y2) going forward, (X1,Y1) going backward. k = 0
            // returns the end point itself.
            if (k >= 0)
            {
                return new PointF(
                    dx * k + line.X2,
                    dy * k + line.Y2);
            }
            else
            {
                return new PointF(
                    dx * k + line.X1,
                    dy * k + line.Y1);
            }
        }

        /// <summary>
        /// Returns a point at negative infinity when lines are parallel
        /// </summary>
        public static PointF GetIntersection(LineF line1, LineF line2)
        {
            // Intersects the infinite lines through both segments with the determinant formula.
            // E.g. (0,0)-(2,2) and (0,2)-(2,0) give det = -8, cross1 = 0 and cross2 = -4, so the
            // result is (-8/-8, -8/-8) = (1,1).
            var deltaX1 = line1.X1 - line1.X2;
            var deltaY1 = line1.Y1 - line1.Y2;
            var deltaX2 = line2.X1 - line2.X2;
            var deltaY2 = line2.Y1 - line2.Y2;
            var det = deltaX1 * deltaY2 - deltaY1 * deltaX2;
            // det is the cross product of the two direction vectors, so it grows with both line
            // lengths. The fixed Epsilon therefore treats short, nearly parallel lines as parallel
            // sooner than long ones.
            if (Math.Abs(det) < Epsilon) return new PointF(float.NegativeInfinity, float.NegativeInfinity);
            var cross1 = line1.X1 * line1.Y2 - line1.X2 * line1.Y1;
            var cross2 = line2.X1 * line2.Y2 - line2.X2 * line2.Y1;
            return new PointF((cross1 * deltaX2 - cross2 * deltaX1) / det, (cross1 * deltaY2 - cross2 * deltaY1) / det);
        }

        /// <summary>
        /// Returns IntersectF.Empty when segments are parallel or not intersecting
        /// </summary>
        public static bool GetIntersection(LineF line1, LineF line2, out IntersectF ints)
        {
            // Computes the same infinite-line intersection as the overload above, then accepts it
            // only if it lies on both segments.
            float x1 = line1.X1, x2 = line1.X2, y1 = line1.Y1, y2 = line1.Y2;
            float x3 = line2.X1, x4 = line2.X2, y3 = line2.Y1, y4 = line2.Y2;
            float x1x2 = x1 - x2, y1y2 = y1 - y2, x3x4 = x3 - x4, y3y4 = y3 - y4;

            var det = x1x2 * y3y4 - y1y2 * x3x4;
            if (Math.Abs(det) < Epsilon)
            {
                ints = IntersectF.Empty;
                return false;
            }
            var cross1 = x1 * y2 - x2 * y1;
            var cross2 = x3 * y4 - x4 * y3;

            var x = (cross1 * x3x4 - cross2 * x1x2) / det;
            var y = (cross1 * y3y4 - cross2 * y1y2) / det;

            // Squared lengths of the two segments.
            float lensq1 = x1x2 * x1x2 + y1y2 * y1y2;
            float lensq2 = x3x4 * x3x4 + y3y4 * y3y4;
            float dx, dy, len1, len2;

            dx = x - x1;
            dy = y - y1;
            len1 = dx * dx + dy * dy;
            dx = x - x2;
            dy = y - y2;
            // A point on the line lies within the segment exactly when it is no farther from
            // either endpoint than the segment is long, so both squared distances are compared
            // with lensq1. A point exactly on an endpoint passes.
            if (len1 > lensq1 || dx * dx + dy * dy > lensq1)
            {
                ints = IntersectF.Empty;
                return false;
            }

            dx = x - x3;
            dy = y - y3;
            len2 = dx * dx + dy * dy;
            dx = x - x4;
            dy = y - y4;
            // Same containment check against the second segment.
            if (len2 > lensq2 || dx * dx + dy * dy > lensq2)
            {
                ints = IntersectF.Empty;
                return false;
            }

            // The last two arguments are the fractions of each segment's length from its first
            // point to the intersection, from 0 to 1. For (0,0)-(2,2) crossed at (1,1), len1 = 2
            // and lensq1 = 8, so the fraction is sqrt(0.25) = 0.5.
            ints = new IntersectF(x, y, (float)Math.Sqrt(len1 / lensq1), (float)Math.Sqrt(len2 / lensq2));
            return true;
        }
        #endregion
    }
}

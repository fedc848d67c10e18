/*
 * Provides low-level helpers: a float NaN/infinity test, a floor log2 for small integers, bit sets
 * stored as uint arrays with 32 elements per word, a fill routine for a fixed-size block of longs,
 * and byte copies between raw memory and managed arrays. CreateBits and GetBitsLength agree on the
 * word count that the ClearBits, GetBit and SetBit methods index into.
 */
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Text
{
	internal static unsafe class U
	{
		internal static bool IsNaNOrInfinity(float f)
		{
			// Clearing the sign bit leaves the exponent and mantissa; in IEEE 754, a value of
			// 0x7f800000 or above has an all-ones exponent and is infinity or NaN.
			return (*((int*)&f) & 0x7fffffff) >= 0x7f800000;
		}

		internal static int Log2(int v)
		{
			// A binary search that gives floor(log2 v) for 1..65535: 300 passes v >= 256, v <
			// 4096, v < 1024 and v < 512, and yields 8. Zero and negative values give 0, and
			// anything from 32768 up gives 15.
			int result;
			if (v < 256)
			{
				// 8 bits
				if (v < 16)
				{
					// 4 bits
					if (v < 4)
						result = v < 2 ? 0 : 1;
					else
						result = v < 8 ? 2 : 3;
				}
				else
				{
					// 8 bits
					if (v < 64)
						result = v < 32 ? 4 : 5;
					else
						result = v < 128 ? 6 : 7;
				}
			}
			else
			{
				// 16 bits
				if (v < 4096)
				{
					if (v < 1024)
						result = v < 512 ? 8 : 9;
					else
						result = v < 2048 ? 10 : 11;
				}
				else
				{
					if (v < 16384)
						result = v < 8192 ? 12 : 13;
					else
						result = v < 32768 ? 14 : 15;
				}
			}
			return result;
		}

		public static uint[] CreateBits(int elementCount)
		{
			if (elementCount <= 0)
				return null;
			// Uses one word per 32 elements, rounded up: 33 elements need (33+31)>>5 = 2 words.
			return new uint[(elementCount + 31) >> 5];
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal static int GetBitsLength(int elementCount)
		{
			if (elementCount <= 0)
				return 0;
			return ((elementCount + 31) >> 5);
		}

		internal static void ClearBits(uint[] bits, int elementCount)
		{
			var count = GetBitsLength(elementCount);
			fixed (uint* p = bits)
			{
				var pu = p;
				while (count >= 4)
				{
					*pu = 0;
					*(pu + 1) = 0;
					*(pu + 2) = 0;
					*(pu + 3) = 0;
					count -= 4;
					pu += 4;
				}
				while (count > 0)
				{
					*pu = 0;
					count--;
					pu += 1;
				}
			}
		}

		internal static void ClearBits(uint[] bits, int startIndex, int nextIndex)
		{
			// count is the index of the word holding startIndex, and num is the number of words up
			// to the one holding nextIndex-1. For start 40 and next 100 this gives word 1 and 3
			// words, which clears elements 32 to 127. Whole words are zeroed, so bits around the
			// range that share those words are cleared too.
			var count = GetBitsLength(startIndex + 1) - 1;
			var num = GetBitsLength(nextIndex) - count;
			fixed (uint* p = bits)
			{
				var pu = p + count;
				while (num >= 4)
				{
					*pu = 0;
					*(pu + 1) = 0;
					*(pu + 2) = 0;
					*(pu + 3) = 0;
					num -= 4;
					pu += 4;
				}
				while (num > 0)
				{
					*pu = 0;
					num--;
					pu += 1;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal static bool GetBit(this uint[] bits, int index)
		{
			// index>>5 selects the word and index&31 the bit within it, so index 37 is bit 5 of
			// word 1.
			return (bits[index >> 5] & (1 << (index & 0x1F))) != 0;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal static void SetBit(uint[] bits, int index)
		{
			bits[index >> 5] |= (uint)(1 << (index & 0x1f));
		}


		internal static void ClearCache(long* p)
		{
			// Fills 256 x 16 = 4096 longs (32 KB) with -1, which sets every bit; p must point to
			// at least that much memory.
			const int Len = 256;
			const long f = -1;
			for (var i = 0; i < Len; i++)
			{
				*(p + 0) = f;
				*(p + 1) = f;
				*(p + 2) = f;
				*(p + 3) = f;
				*(p + 4) = f;
				*(p + 5) = f;
				*(p + 6) = f;
				*(p + 7) = f;
				*(p + 8) = f;
				*(p + 9) = f;
				*(p + 10) = f;
				*(p + 11) = f;
				*(p + 12) = f;
				*(p + 13) = f;
				*(p + 14) = f;
				*(p + 15) = f;
				p += 16;
			}
		}

		/// <summary>
		/// Copies byteCount bytes starting at p into a new array.
		/// </summary>
		internal static byte[] ReadBytes(byte* p, int byteCount)
		{
			var bytes = new byte[byteCount];
			ReadBytes(p, bytes, byteCount);
			return bytes;
		}

		internal static void ReadBytes(byte* p, byte[] bytes, int byteCount)
		{
			// fixed pins the array so the destination cannot move during the copy; byteCount is
			// passed as both the destination size and the number of bytes to copy.
			fixed (byte* src = bytes)
			{
				BufferEx.MemoryCopy(p, (void*)src, (ulong)byteCount, (ulong)byteCount);
			}
		}

		internal static void WriteBytes(byte* p, byte[] bytes, int byteCount)
		{
			fixed (byte* src = bytes)
			{
				BufferEx.MemoryCopy((void*)src, p, (ulong)byteCount, (ulong)byteCount);
			}
		}
	}
}

/*
 * Provides bit-array helpers and a table of code-point intervals that is read from a stream.
 * UCDLookup reads a big-endian 16-bit count and then that many 6-byte records, decoding each one
 * into a UCDInterval. IndexOf binary-searches these intervals for the one covering a code point,
 * and GetValue turns that index into a byte. UCDCodeSet uses the same search over inclusive
 * ranges.
 */
using System.IO;

namespace C1.Util
{
	internal static class U
	{
		internal static int GetBitsLength(int elementCount)
		{
			if (elementCount <= 0)
				return 0;
			// Counts the 32-bit words needed for elementCount bits; for example, 33 bits gives
			// ((33-1)>>5)+1 = 2 words.
			return ((elementCount - 1) >> 5) + 1;
		}

		internal static unsafe void ClearBits(uint[] bits, int elementCount)
		{
			int n = GetBitsLength(elementCount);
			fixed (uint* pBits = bits)
			{
				uint* p = pBits;
				while (n >= 4)
				{
					p[0] = p[1] = p[2] = p[3] = 0;
					n -= 4;
					p += 4;
				}
				while (n > 0)
				{
					*p = 0;
					n--;
					p++;
				}
			}
		}
		internal static unsafe void ClearBits(uint[] bits, int startIndex, int nextIndex)
		{
			// Equals startIndex>>5, the word holding startIndex; for example, 40 gives 1. Whole
			// words are zeroed, so bits in the boundary words that lie outside the range are
			// cleared too.
			int bitsFrom = GetBitsLength(startIndex + 1) - 1;
			int n = GetBitsLength(nextIndex) - bitsFrom;
			fixed (uint* pBits = bits)
			{
				uint* p = pBits + bitsFrom;
				while (n >= 4)
				{
					p[0] = p[1] = p[2] = p[3] = 0;
					n -= 4;
					p += 4;
				}
				while (n > 0)
				{
					*p = 0;
					n--;
					p++;
				}
			}
		}
		internal static bool GetBit(uint[] bits, int index)
		{
			// The high bits of the index select the word, and the low five bits select the bit
			// inside it.
			return (bits[index >> 5] & (1 << (index & 0x1f))) != 0;
		}
		internal static void SetBit(uint[] bits, int index)
		{
			bits[index >> 5] |= (uint)(1 << (index & 0x1f));
		}
	}

	internal struct UCDInterval
	{
		public int FirstCode;
		public ushort ExtraCount;
		public byte Value;
		public byte Value2;

		internal unsafe UCDInterval(byte* p)
		{
			int firstCode = ((((*p << 8) + p[1]) << 8) + p[2]);
			// The top bit of the 3-byte header chooses the layout. When it is clear, the record
			// holds a 16-bit ExtraCount and a single Value, and Value2 is set to 255 as a marker.
			// When it is set, the record holds an 8-bit ExtraCount and two values.
			if ((firstCode & 0x800000) == 0)
			{
				this.FirstCode = firstCode;
				this.ExtraCount = (ushort)((p[3] << 8) + p[4]);
				this.Value = p[5];
				this.Value2 = 255;
			}
			else
			{
				this.FirstCode = (firstCode & 0x7fffff);
				this.ExtraCount = p[3];
				this.Value = p[4];
				this.Value2 = p[5];
			}
		}
		internal void CopyTo(byte[] bytes)
		{
			uint v = (uint)FirstCode;
			// The 255 marker chooses the single-value layout, so each record is written back in
			// the form the constructor reads.
			if (Value2 == 255)
			{	// [ FirstCode, ExtraCount, Value ]
				bytes[0] = (byte)(v >> 16); bytes[1] = (byte)(v >> 8); bytes[2] = (byte)(v);
				bytes[3] = (byte)(ExtraCount >> 8); bytes[4] = (byte)ExtraCount;
				bytes[5] = Value;
			}
			else
			{	// [ 0x00800000 | FirstCode, ExtraCount, Value, Value2 ]
				v |= 0x00800000;
				bytes[0] = (byte)(v >> 16); bytes[1] = (byte)(v >> 8); bytes[2] = (byte)(v);
				bytes[3] = (byte)ExtraCount;
				bytes[4] = Value;
				bytes[5] = Value2;
			}
		}
	}

	internal struct UCDSetRange
	{
		public int FirstCode;
		public int LastCode;

		internal UCDSetRange(int firstCode, int lastCode)
		{
			FirstCode = firstCode;
			LastCode = lastCode;
		}
	}

	internal class UCDCodeSet
	{
		UCDSetRange[] _ranges;

		internal UCDCodeSet(UCDSetRange[] ranges)
		{
			_ranges = ranges;
		}

		internal UCDSetRange[] Ranges { get { return _ranges; } }

		internal bool Contains(int codePoint)
		{
			var ranges = _ranges;
			int low = 0;
			int high = ranges.Length - 1;
			while (low <= high)
			{
				var mid = (low + high) >> 1;
				var range = ranges[mid];
				if (codePoint < range.FirstCode)
				{
					high = mid - 1;
				}
				else if (codePoint > range.LastCode)
				{
					low = mid + 1;
				}
				else
				{
					return true;
				}
			}
			return false;
		}
		internal int CalcByteCount()
		{
			// Starts at 3 bytes, then adds 3 for each single-code-point range and 6 for each wider
			// range.
			int n = 3;
			foreach (var range in _ranges)
				n += (range.FirstCode == range.LastCode) ? 3 : 6;
			return n;
		}
	}

	internal class UCDLookup
	{
		internal UCDInterval[] Intervals;

		internal unsafe UCDLookup(Stream stream)
		{
			int count = stream.ReadByte();
			count = (count << 8) | stream.ReadByte();
			int byteCount = count * 6;
			byte[] bytes = new byte[byteCount];
			// On a short read, Intervals stays null.
			if (stream.Read(bytes, 0, byteCount) == byteCount)
			{
				var items = new UCDInterval[count];
				Intervals = items;
				fixed (byte* pBytes = bytes)
				{
					byte* p = pBytes;
					for (int i = 0; i < count; i++)
					{
						items[i] = new UCDInterval(p);
						p += 6;
					}
				}
			}
		}

		internal byte GetValue(int index, int codePoint)
		{
			var interval = Intervals[index];
			// Two-valued intervals alternate between their values. Even offsets from FirstCode get
			// Value and odd offsets get Value2; for example, FirstCode 0x100 and codePoint 0x103
			// give offset 3, which picks Value2.
			return (interval.Value2 == 255 || ((codePoint - interval.FirstCode) & 1) == 0) ? interval.Value : interval.Value2;
		}

		/// <summary>
		/// An interval covers FirstCode through FirstCode+ExtraCount inclusive. The binary search
		/// relies on intervals sorted by FirstCode and not overlapping.
		/// </summary>
		internal int IndexOf(int codePoint)
		{
			var items = Intervals;
			int low = 0;
			int high = items.Length - 1;
			while (low <= high)
			{
				var mid = (low + high) >> 1;
				var interval = items[mid];
				if (codePoint < interval.FirstCode)
				{
					high = mid - 1;
				}
				else if (codePoint > interval.FirstCode + interval.ExtraCount)
				{
					low = mid + 1;
				}
				else
				{
					return mid;
				}
			}
			// No interval covers codePoint.
			return -1;
		}
	}
}

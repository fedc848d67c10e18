using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Little-endian reads and writes over raw memory; every method assumes the needed bytes are
	/// readable or writable at p.
	/// </summary>
	internal static unsafe class LE
	{
		/// <summary>
		/// Reads a 16 bit signed integer from a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to read.</param>
		/// <returns>The signed integer read from memory.</returns>
		internal static short ReadInt16(byte* p)
		{
			var value = *p | *(p + 1) << 8;
			return (short)value;
		}

		internal static int ReadInt16_Int(byte* p)
		{
			var value = *p | *(p + 1) << 8;
			return (short)value;
		}

		/// <summary>
		/// Reads a 16 bit unsigned integer from a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to read.</param>
		/// <returns>The unsigned integer read from memory.</returns>
		internal static ushort ReadUInt16(byte* p)
		{
			return (ushort)(*p | *(p + 1) << 8);
		}

		internal static int ReadUInt16_Int(byte* p)
		{
			return *p | *(p + 1) << 8;
		}

		internal static int ReadInt24_Int(byte* bytes)
		{
			var num = (uint)(*bytes | (bytes[1] << 8) | (bytes[2] << 16));
			// Sign-extends a 24-bit value: with the top bit set, the upper byte becomes all ones,
			// so 0xFFFFFF reads as -1.
			if (num >= 0x800000)
				num |= 0xFF000000;
			return (int)num;
		}

		internal static int ReadUInt24_Int(byte* bytes)
		{
			return *bytes | (bytes[1] << 8) | (bytes[2] << 16);
		}

		/// <summary>
		/// Reads a 32 bit signed integer from a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to read.</param>
		/// <returns>The signed integer read from memory.</returns>
		internal static int ReadInt32(byte* p)
		{
			int value;
			// An aligned address allows one direct load; otherwise bytes are assembled one by one.
			// The direct load only matches the byte order on a little-endian machine.
			if (((ulong)p & 3) == 0)
				value = *(int*)p;
			else
				value = *p | *(p + 1) << 8 | *(p + 2) << 16 | *(p + 3) << 24;
			return value;
		}

		/// <summary>
		/// Reads a 32 bit unsigned integer from a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to read.</param>
		/// <returns>The unsigned integer read from memory.</returns>
		internal static uint ReadUInt32(byte* p)
		{
			uint value;
			if (((ulong)p & 3) == 0)
				value = *(uint*)p;
			else
				value = (uint)(*p | *(p + 1) << 8 | *(p + 2) << 16 | *(p + 3) << 24);
			return value;
		}

		/// <summary>
		/// Reads a 64 bit signed integer from a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to read.</param>
		/// <returns>The signed integer read from memory.</returns>
		internal static long ReadInt64(byte* p)
		{
			long value;
			if (((long)p & 7) == 0)
				value = *(long*)p;
			else
			{
				var l = *p | *(p + 1) << 8 | *(p + 2) << 16 | *(p + 3) << 24;
				var h = *(p + 4) | *(p + 5) << 8 | *(p + 6) << 16 | *(p + 7) << 24;
				// The low half is cast to uint first so its sign bit does not spread into the high
				// 32 bits.
				value = (uint)l | (long)h << 32;
			}
			return value;
		}

		/// <summary>
		/// Reads a single-precision floating point number from a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to read.</param>
		/// <returns>The single-precision floating point number read from memory.</returns>
		internal static float ReadSingle(byte* p)
		{
			float value;
			if (((long)p & 3) == 0)
				value = *(float*)p;
			else
			{
				// The bytes are assembled as an integer and its bits reinterpreted, so the float
				// pattern, NaN payloads included, is kept unchanged.
				var ui32 = (uint)(*p | *(p + 1) << 8 | *(p + 2) << 16 | *(p + 3) << 24);
				value = *(float*)&ui32;
			}
			return value;
		}

		/// <summary>
		/// Reads a double-precision floating point number from a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to read.</param>
		/// <returns>The double-precision floating point number read from memory.</returns>
		internal static double ReadDouble(byte* p)
		{
			double value;
			if (((long)p & 7) == 0)
				value = *(double*)p;
			else
			{
				var l = *p | *(p + 1) << 8 | *(p + 2) << 16 | *(p + 3) << 24;
				var h = *(p + 4) | *(p + 5) << 8 | *(p + 6) << 16 | *(p + 7) << 24;
				// Like ReadInt64, the low word is kept unsigned before the high word is shifted
				// in.
				var ui64 = (ulong)((uint)l | (long)h << 32);
				value = *(double*)&ui64;
			}
			return value;
		}

		/// <summary>
		/// Writes a 16 bit integer to a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to write to.</param>
		/// <param name="v">The value to write.</param>
		internal static void WriteInt16(byte* p, int v)
		{
			*p = (byte)v;
			*(p + 1) = (byte)(v >> 8);
		}

		internal static void WriteInt16(byte* p, short v)
		{
			*p = (byte)v;
			*(p + 1) = (byte)(v >> 8);
		}

		/// <summary>
		/// Writes a 16 bit unsigned integer to a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to write to.</param>
		/// <param name="v">The value to write.</param>
		internal static void WriteUInt16(byte* p, int v)
		{
			*p = (byte)v;
			*(p + 1) = (byte)(v >> 8);
		}

		internal static void WriteUInt16(byte* p, ushort v)
		{
			*p = (byte)v;
			*(p + 1) = (byte)(v >> 8);
		}

		/// <summary>
		/// Only the low 24 bits of v are written; higher bits are dropped.
		/// </summary>
		internal static void WriteInt24(byte* p, int v)
		{
			*p = (byte)v;
			*(p + 1) = (byte)(v >> 8);
			*(p + 2) = (byte)(v >> 16);
		}
		internal static void WriteUInt24(byte* p, int v)
		{
			*p = (byte)v;
			*(p + 1) = (byte)(v >> 8);
			*(p + 2) = (byte)(v >> 16);
		}

		/// <summary>
		/// Writes a 32 bit integer to a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to write to.</param>
		/// <param name="v">The value to write.</param>
		internal static void WriteInt32(byte* p, int v)
		{
			if (((ulong)p & 3) == 0)
				*(int*)p = v;
			else
			{
				*p = (byte)v;
				*(p + 1) = (byte)(v >> 8);
				*(p + 2) = (byte)(v >> 16);
				*(p + 3) = (byte)(v >> 24);
			}
		}

		internal static void WriteUInt32(byte* p, uint v)
		{
			if (((ulong)p & 3) == 0)
				*(int*)p = (int)v;
			else
			{
				*p = (byte)v;
				*(p + 1) = (byte)(v >> 8);
				*(p + 2) = (byte)(v >> 16);
				*(p + 3) = (byte)(v >> 24);
			}
		}

		/// <summary>
		/// Writes a 64 bit integer to a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to write to.</param>
		/// <param name="v">The value to write.</param>
		internal static void WriteInt64(byte* p, long v)
		{
			if (((long)p & 7) == 0)
				*(long*)p = v;
			else
			{
				*p = (byte)v;
				*(p + 1) = (byte)(v >> 8);
				*(p + 2) = (byte)(v >> 16);
				*(p + 3) = (byte)(v >> 24);
				*(p + 4) = (byte)(v >> 32);
				*(p + 5) = (byte)(v >> 40);
				*(p + 6) = (byte)(v >> 48);
				*(p + 7) = (byte)(v >> 56);
			}
		}

		/// <summary>
		/// Writes a single-precision floating point number to a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to write to.</param>
		/// <param name="v">The value to write.</param>
		internal static void WriteSingle(byte* p, float v)
		{
			if (((long)p & 3) == 0)
				*(float*)p = v;
			else
			{
				// The float's bit pattern is taken as an integer so each byte can be shifted out
				// in order.
				var wp = *(uint*)&v;
				*p = (byte)wp;
				*(p + 1) = (byte)(wp >> 8);
				*(p + 2) = (byte)(wp >> 16);
				*(p + 3) = (byte)(wp >> 24);
			}
		}

		/// <summary>
		/// Writes a double-precision floating point number to a memory location.
		/// </summary>
		/// <param name="p">The raw memory location to write to.</param>
		/// <param name="v">The value to write.</param>
		internal static void WriteDouble(byte* p, double v)
		{
			if (((long)p & 7) == 0)
				*(double*)p = v;
			else
			{
				// The double's bits are reinterpreted as a 64-bit integer before being split into
				// bytes.
				var lp = (ulong)*(long*)&v;
				*p = (byte)lp;
				*(p + 1) = (byte)(lp >> 8);
				*(p + 2) = (byte)(lp >> 16);
				*(p + 3) = (byte)(lp >> 24);
				*(p + 4) = (byte)(lp >> 32);
				*(p + 5) = (byte)(lp >> 40);
				*(p + 6) = (byte)(lp >> 48);
				*(p + 7) = (byte)(lp >> 56);
			}
		}

	}
}

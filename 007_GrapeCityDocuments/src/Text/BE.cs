/*
 * Reads big-endian values from raw memory. Each reader comes in a pointer form and an offset form
 * that reads at p+i. Nothing checks bounds, so the caller must make sure the bytes exist. Unsigned
 * readers zero-fill and signed ones sign-extend, while the fixed-point and date readers convert
 * the assembled integer afterwards.
 */
namespace GrapeCity.Documents.Text
{
	internal static unsafe class BE
	{
		internal static int ReadBYTE(byte* p, int i)
		{
			return p[i];
		}

		internal static int ReadSBYTE(byte* p, int i)
		{
			// Sign-extends the byte, so 0xFF reads as -1, where ReadBYTE gives 255.
			return (sbyte)(p[i]);
		}

		internal static uint ReadUSHORT_UInt(byte* p)
		{
			return (uint)(*p << 8 | (*(p + 1)));
		}

		internal static uint ReadUSHORT_UInt(byte* p, int i)
		{
			return (uint)(p[i] << 8 | p[i + 1]);
		}

		internal static ushort ReadUSHORT(byte* p)
		{
			return (ushort)(*p << 8 | (*(p + 1)));
		}

		internal static ushort ReadUSHORT(byte* p, int i)
		{
			return (ushort)(p[i] << 8 | p[i + 1]);
		}

		internal static int ReadUSHORT_Int(byte* p)
		{
			return *p << 8 | (*(p + 1));
		}

		internal static int ReadUSHORT_Int(byte* p, int i)
		{
			return p[i] << 8 | p[i + 1];
		}

		internal static int ReadSHORT_Int(byte* p)
		{
			// Casting through ushort and then short sign-extends the 16-bit value: bytes FF FE
			// give 0xFFFE, which reads as -2.
			return (short)(ushort)(*p << 8 | (*(p + 1)));
		}

		internal static int ReadSHORT_Int(byte* p, int i)
		{
			return (short)(ushort)(p[i] << 8 | p[i + 1]);
		}

		internal static short ReadSHORT(byte* p)
		{
			return (short)(ushort)(*p << 8 | (*(p + 1)));
		}
			
		internal static short ReadSHORT(byte* p, int i)
		{
			return (short)(ushort)(p[i] << 8 | p[i + 1]);
		}

		/// <summary>
		/// Swaps each byte pair of count 16-bit values from pSrc into pDst, four values per pass
		/// and then one at a time; both buffers need count*2 bytes.
		/// </summary>
		internal static void ReadSHORTs(byte* pSrc, byte* pDst, int count)
		{
			for (; count >= 4; count -= 4)
			{
				*pDst = *(pSrc + 1);
				*(pDst + 1) = *(pSrc);
				*(pDst + 2) = *(pSrc + 3);
				
				*(pDst + 3) = *(pSrc + 2);
				*(pDst + 4) = *(pSrc + 5);
				*(pDst + 5) = *(pSrc + 4);
				
				*(pDst + 6) = *(pSrc + 7);
				*(pDst + 7) = *(pSrc + 6);
				pSrc += 8;
				pDst += 8;
			}
			for (; count != 0; count--)
			{
				*pDst = *(pSrc + 1);
				*(pDst + 1) = *(pSrc);
				
				pSrc += 2;
				pDst += 2;
			}
		}
		
		internal static int ReadUINT24_Int(byte* p)
		{
			return (*p << 8 | *(p + 1)) << 8 | *(p + 2);
		}
		internal static int ReadUINT24_Int(byte* p, int i)
		{
			return (p[i] << 8 | p[i + 1]) << 8 | p[i + 2];
		}

		internal static uint ReadULONG(byte* p)
		{
			return (uint)(((*p << 8 | *(p + 1)) << 8 | *(p + 2)) << 8 | *(p + 3));
		}

		internal static uint ReadULONG(byte* p, int i)
		{
			return (uint)(((p[i] << 8 | p[i + 1]) << 8 | p[i + 2]) << 8 | p[i + 3]);
		}

		internal static int ReadLONG(byte* p)
		{
			return ((*p << 8 | *(p + 1)) << 8 | *(p + 2)) << 8 | *(p + 3);
		}

		internal static int ReadLONG(byte* p, int i)
		{
			return ((p[i] << 8 | p[i + 1]) << 8 | p[i + 2]) << 8 | p[i + 3];
		}
		
		internal static float ReadFIXED(byte* p)
		{
			// Treats the four bytes as a signed 16.16 number: 00 01 80 00 is 98304, and dividing
			// by 65536 gives 1.5.
			return (((*p << 8 | *(p + 1)) << 8 | *(p + 2)) << 8 | *(p + 3)) / 65536.0f;
		}

		internal static float ReadFIXED(byte* p, int i)
		{
			return (((p[i] << 8 | p[i + 1]) << 8 | p[i + 2]) << 8 | p[i + 3]) / 65536.0f;
		}
		
		internal static float ReadF2DOT14(byte* p)
		{
			// Places the two bytes in the top half of an int so their sign bit lands in bit 31,
			// then divides by 2^30: 40 00 gives 1.0 and C0 00 gives -1.0.
			return (*p << 24 | *(p + 1) << 16) / (float)(1 << 30);
		}

		internal static float ReadF2DOT14(byte* p, int i)
		{
			return (p[i] << 24 | p[i + 1] << 16) / (float)(1 << 30);
		}

		internal static System.DateTime ReadLONGDATETIME(byte* p)
		{
			ulong value = ((((((((ulong)*p << 8 | *(p + 1)) << 8 | *(p + 2)) << 8 | *(p + 3)) << 8 | *(p + 4)) << 8 | *(p + 5)) << 8 | *(p + 6)) << 8) | *(p + 7);
			// The eight bytes are read as a count of seconds, and since .NET ticks are 100 ns the
			// count is multiplied by 10,000,000. Counts above the cap return the base date
			// unchanged.
			if (value > 8589934591)
				return Const.DateTimeBase;
			return Const.DateTimeBase.AddTicks((long)value * 10000000);
		}
		
		internal static System.DateTime ReadLONGDATETIME(byte* p, int i)
		{
			ulong value = ((((((((ulong)p[i] << 8 | p[i + 1]) << 8 | p[i + 2]) << 8 | p[i + 3]) << 8 | p[i + 4]) << 8 | p[i + 5]) << 8 | p[i + 6]) << 8) | p[i + 7];
			if (value > 8589934591)
				return Const.DateTimeBase;
			return Const.DateTimeBase.AddTicks((long)value * 10000000);
		}
	}
}

/*
 * Computes one destination pixel of a resized image by cubic interpolation over a 4x4 source
 * block, ignoring the source alpha and always producing an opaque color. GetColor maps the pixel
 * into source space and builds 16 separable weights. A block fully inside the source is blended by
 * GetFull; near an edge, GetSome blends only the in-bounds pixels after spreading the missing
 * weight over them.
 */
using System;

namespace GrapeCity.Documents.Imaging
{
	internal class CubicOpaqueResizeMap : BaseResizeMap
	{
		/// <summary>
		/// The pixel at row r, column c is _ptr[_pw * r + c], with red, green and blue in bits
		/// 16-23, 8-15 and 0-7.
		/// </summary>
		private readonly unsafe uint* _ptr;

		private readonly int _destW;
		private readonly int _destH;
		private readonly int _pw;
		private readonly int _w;
		private readonly int _h;

		/// <summary>
		/// Products of the per-axis Lagrange constants, ±1/2 for the inner taps and ±1/6 for the
		/// outer ones.
		/// </summary>
		private const float oneD4 = 0.25f;
		private const float m1D4 = -0.25f;
		private const float oneD12 = 0.083333336f; // 1.0f / 12
		private const float m1D12 = -0.083333336f; // -1.0f / 12
		private const float oneD36 = 0.027777778f; // 1.0f / 36
		private const float m1D36 = -0.027777778f; // -1.0f / 36

		internal unsafe CubicOpaqueResizeMap(uint* ptr, int pw, int w, int h, int destW, int destH)
		{
			_ptr = ptr;
			_w = w;
			_h = h;

			_destW = destW;
			_destH = destH;
			_pw = pw;
		}

		internal unsafe override uint GetColor(int x, int y)
		{
			int w = _w;
			int h = _h;
			// Pixel centers are aligned. Enlarging w = 4 to destW = 8, x = 0 gives 0.25 - 0.5 =
			// -0.25, which is clamped to 0, so the fraction is 0 and column 0 gets the whole x
			// weight.
			float rx = (0.5f + x) * w / _destW - 0.5f;
			float ry = (0.5f + y) * h / _destH - 0.5f;
			if (rx < 0)
				rx = 0;
			if (ry < 0)
				ry = 0;
			int nx = (int)rx;
			int ny = (int)ry;
			rx -= nx;
			ry -= ny;
			float rx1 = rx - 1;
			float ry1 = ry - 1;
			float rx2 = rx - 2;
			float ry2 = ry - 2;
			float rx3 = rx + 1;
			float ry3 = ry + 1;

			// Factors for rows ny-1 to ny+2 (A13 to A16) and columns nx-1 to nx+2 (A21 to A24);
			// with the constants, the 16 weights sum to 1.
			float A13 = ry2 * ry1 * ry;
			float A14 = ry2 * ry1 * ry3;
			float A15 = ry2 * ry * ry3;
			float A16 = ry1 * ry * ry3;

			float A21 = rx2 * rx1 * rx;
			float A22 = rx2 * rx1 * rx3;
			float A23 = rx2 * rx * rx3;
			float A24 = rx1 * rx * rx3;

			float* ff = stackalloc float[16];

			// ff[i] weighs cc[i], ordered from the central 2x2 outward.
			ff[0] = A14 * A22 * oneD4;
			ff[1] = A14 * A23 * m1D4;
			ff[2] = A15 * A22 * m1D4;
			ff[3] = A15 * A23 * oneD4;

			ff[4] = A14 * A21 * m1D12;
			ff[5] = A13 * A22 * m1D12;
			ff[6] = A15 * A21 * oneD12;
			ff[7] = A13 * A23 * oneD12;

			ff[8] = A14 * A24 * oneD12;
			ff[9] = A16 * A22 * oneD12;
			ff[10] = A13 * A21 * oneD36;
			ff[11] = A15 * A24 * m1D12;

			ff[12] = A16 * A23 * m1D12;
			ff[13] = A13 * A24 * m1D36;
			ff[14] = A16 * A21 * m1D36;
			ff[15] = A16 * A24 * oneD36;

			int yx = ny - 1;
			int yy = nx - 1;
			int yz = nx + 2;
			int yy2 = ny + 2;
			int yx2 = nx + 1;
			int yy3 = ny + 1;

			bool inXxDec = nx > 0;
			bool inYyDec = ny > 0;
			bool inYzInc = yz < w;
			bool inXx2Inc = yy2 < h;

			uint* cc = stackalloc uint[16];

			// The fast path needs only rows ny-1 and ny+2 and columns nx-1 and nx+2 inside, since
			// that implies the inner ones are inside too.
			if (inXxDec && inYyDec && inYzInc && inXx2Inc)
			{
				cc[0] = _ptr[_pw * ny + nx];
				cc[1] = _ptr[_pw * ny + yx2];
				cc[2] = _ptr[_pw * yy3 + nx];
				cc[3] = _ptr[_pw * yy3 + yx2];
				cc[4] = _ptr[_pw * ny + yy];
				cc[5] = _ptr[_pw * yx + nx];
				cc[6] = _ptr[_pw * yy3 + yy];
				cc[7] = _ptr[_pw * yx + yx2];
				cc[8] = _ptr[_pw * ny + yz];
				cc[9] = _ptr[_pw * yy2 + nx];
				cc[10] = _ptr[_pw * yx + yy];
				cc[11] = _ptr[_pw * yy3 + yz];
				cc[12] = _ptr[_pw * yy2 + yx2];
				cc[13] = _ptr[_pw * yx + yz];
				cc[14] = _ptr[_pw * yy2 + yy];
				cc[15] = _ptr[_pw * yy2 + yz];
				return GetFull(ff, cc);
			}
			// ee[i] tells whether tap i is in range; tap 0 always is, because nx and ny never
			// leave the source.
			bool* ee = stackalloc bool[16];
			bool inYxzInc = yx2 < w;
			bool inYx2Inc = yy3 < h;
			ee[0] = true;
			ee[1] = inYxzInc;
			ee[2] = inYx2Inc;
			ee[3] = inYxzInc && inYx2Inc;

			ee[4] = inXxDec;
			ee[5] = inYyDec;
			ee[6] = inXxDec && inYx2Inc;
			ee[7] = inYxzInc && inYyDec;

			ee[8] = inYzInc;
			ee[9] = inXx2Inc;
			ee[10] = inXxDec && inYyDec;
			ee[11] = inYzInc && inYx2Inc;
			ee[12] = inYxzInc && inXx2Inc;
			ee[13] = inYzInc && inYyDec;
			ee[14] = inXxDec && inXx2Inc;
			ee[15] = inYzInc && inXx2Inc;

			// sum of weights in
			float sumIn = Math.Abs(ff[0]);
			// sumOut gathers the signed weights of the missing taps and sumIn the magnitudes of
			// the present ones; only present taps are read from the buffer.
			float sumOut = 0;
			cc[0] = _ptr[_pw * ny + nx];
			if (!ee[1])
				sumOut += ff[1];
			else
			{
				cc[1] = _ptr[_pw * ny + yx2];
				sumIn += Math.Abs(ff[1]);
			}
			if (!ee[2])
				sumOut += ff[2];
			else
			{
				cc[2] = _ptr[_pw * yy3 + nx];
				sumIn += Math.Abs(ff[2]);
			}
			if (!ee[3])
				sumOut += ff[3];
			else
			{
				cc[3] = _ptr[_pw * yy3 + yx2];
				sumIn += Math.Abs(ff[3]);
			}
			if (!ee[4])
				sumOut += ff[4];
			else
			{
				cc[4] = _ptr[_pw * ny + yy];
				sumIn += Math.Abs(ff[4]);
			}
			if (!ee[5])
				sumOut += ff[5];
			else
			{
				cc[5] = _ptr[_pw * yx + nx];
				sumIn += Math.Abs(ff[5]);
			}
			if (!ee[6])
				sumOut += ff[6];
			else
			{
				cc[6] = _ptr[_pw * yy3 + yy];
				sumIn += Math.Abs(ff[6]);
			}
			if (!ee[7])
				sumOut += ff[7];
			else
			{
				cc[7] = _ptr[_pw * yx + yx2];
				sumIn += Math.Abs(ff[7]);
			}
			if (!ee[8])
				sumOut += ff[8];
			else
			{
				cc[8] = _ptr[_pw * ny + yz];
				sumIn += Math.Abs(ff[8]);
			}
			if (!ee[9])
				sumOut += ff[9];
			else
			{
				cc[9] = _ptr[_pw * yy2 + nx];
				sumIn += Math.Abs(ff[9]);
			}
			if (!ee[10])
				sumOut += ff[10];
			else
			{
				cc[10] = _ptr[_pw * yx + yy];
				sumIn += Math.Abs(ff[10]);
			}
			if (!ee[11])
				sumOut += ff[11];
			else
			{
				cc[11] = _ptr[_pw * yy3 + yz];
				sumIn += Math.Abs(ff[11]);
			}
			if (!ee[12])
				sumOut += ff[12];
			else
			{
				cc[12] = _ptr[_pw * yy2 + yx2];
				sumIn += Math.Abs(ff[12]);
			}
			if (!ee[13])
				sumOut += ff[13];
			else
			{
				cc[13] = _ptr[_pw * yx + yz];
				sumIn += Math.Abs(ff[13]);
			}
			if (!ee[14])
				sumOut += ff[14];
			else
			{
				cc[14] = _ptr[_pw * yy2 + yy];
				sumIn += Math.Abs(ff[14]);
			}
			if (!ee[15])
				sumOut += ff[15];
			else
			{
				cc[15] = _ptr[_pw * yy2 + yz];
				sumIn += Math.Abs(ff[15]);
			}


			return GetSome(ff, ee, cc, sumIn, sumOut);
		}

		/// <summary>
		/// Plain weighted sum of all 16 colors. Because some weights are negative, each channel is
		/// clamped to [0, 1] before rounding to 0-255.
		/// </summary>
		internal unsafe uint GetFull(float* k, uint* c)
		{
			float r = 0, g = 0, b = 0;
			int gg = 16;
			var floats = U.IntToFloat;

			for (int n = 0; n < gg; n++)
			{
				float kz = *k;
				uint t = *c;
				r += floats[(t >> 16) & 0xff] * kz;
				g += floats[(t >> 8) & 0xff] * kz;
				b += floats[t & 0xff] * kz;
				k++;
				c++;
			}

			return 0xff000000 |
				(uint)(Math.Max(0f, Math.Min(1f, r)) * 255 + 0.5f) << 16 |
				(uint)(Math.Max(0f, Math.Min(1f, g)) * 255 + 0.5f) << 8 |
				(uint)(Math.Max(0f, Math.Min(1f, b)) * 255 + 0.5f);
		}

		/// <summary>
		/// If the present weights nearly vanish, c[0] is returned as stored, alpha included.
		/// Otherwise each present weight kz becomes kz + abs(kz) * sumOut / sumIn, so the used
		/// weights sum to 1 again. For example, present weights 0.6 and -0.1 with 0.5 missing
		/// become about 1.029 and -0.029.
		/// </summary>
		internal unsafe uint GetSome(float* k, bool* f, uint* c, float sumIn, float sumOut)
		{
			if (sumIn < 0.0001f)
				return *c;

			sumOut = sumOut / sumIn;
			var floats = U.IntToFloat;

			float r = 0, g = 0, b = 0;

			for (int n = 0; n < 16; n++)
			{
				if (!f[n])
					continue;
				float kz = k[n];
				kz += Math.Abs(kz) * sumOut;
				uint t = c[n];
				r += floats[(t >> 16) & 0xff] * kz;
				g += floats[(t >> 8) & 0xff] * kz;
				b += floats[t & 0xff] * kz;
			}
			return 0xff000000 |
				(uint)(Math.Max(0f, Math.Min(1f, r)) * 255 + 0.5f) << 16 |
				(uint)(Math.Max(0f, Math.Min(1f, g)) * 255 + 0.5f) << 8 |
				(uint)(Math.Max(0f, Math.Min(1f, b)) * 255 + 0.5f);
		}

	}
}

/*
 * Computes one destination pixel of a resized ARGB image by cubic interpolation over a 4x4 block
 * of source pixels, and weights colors by alpha so that transparent neighbors do not tint the
 * result. GetColor maps the pixel back into source space, builds 16 separable weights and reads
 * the neighbors from the shared buffer. A block wholly inside the source goes to GetFull. Near an
 * edge only the in-bounds neighbors are read, and GetSome spreads the missing weight over them
 * before blending.
 */
using System;

namespace GrapeCity.Documents.Imaging
{
	internal class CubicAlphaResizeMap : BaseResizeMap
	{
		/// <summary>
		/// One uint per pixel, with alpha in bits 24-31, then red, green and blue; row r, column c
		/// is at _ptr[_pw * r + c], and _w and _h bound the indices read.
		/// </summary>
		private readonly unsafe uint* _ptr;

		private readonly int _destW;
		private readonly int _destH;
		private readonly int _pw;
		private readonly int _w;
		private readonly int _h;
		/// <summary>
		/// Each weight is a y factor times an x factor, and the per-axis Lagrange constants are
		/// ±1/2 for the inner taps and ±1/6 for the outer ones, so the products are ±1/4, ±1/12 or
		/// ±1/36.
		/// </summary>
		private const float oneD4 = 0.25f;
		private const float m1D4 = -0.25f;
		private const float oneD12 = 0.083333336f; // 1.0f / 12
		private const float m1D12 = -0.083333336f; // -1.0f / 12
		private const float oneD36 = 0.027777778f; // 1.0f / 36
		private const float m1D36 = -0.027777778f; // -1.0f / 36

		internal unsafe CubicAlphaResizeMap(uint* ptr, int pw, int w, int h, int destW, int destH)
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
			// Pixel centers are aligned: shrinking w = 8 to destW = 4, x = 1 gives 1.5 * 2 - 0.5 =
			// 2.5, so nx = 2 with fraction 0.5. The value stays below w - 0.5, so nx never exceeds
			// w - 1.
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

			// Cubic Lagrange factors over rows ny-1 to ny+2 (A13 to A16) and columns nx-1 to nx+2
			// (A21 to A24); with the constants applied, the 16 weights sum to 1.
			float A13 = ry2 * ry1 * ry;
			float A14 = ry2 * ry1 * ry3;
			float A15 = ry2 * ry * ry3;
			float A16 = ry1 * ry * ry3;

			float A21 = rx2 * rx1 * rx;
			float A22 = rx2 * rx1 * rx3;
			float A23 = rx2 * rx * rx3;
			float A24 = rx1 * rx * rx3;

			float* ff = stackalloc float[16];

			// ff[i] weighs cc[i]. Entries 0-3 are the central 2x2, 4-7 touch row ny-1 or column
			// nx-1, and 8-15 are the rest of the block.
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

			// Testing the outer rows and columns is enough, because if ny-1 and ny+2 are inside,
			// so are ny and ny+1, and likewise for x.
			bool inXxDec = nx > 0;
			bool inYyDec = ny > 0;
			bool inYzInc = yz < w;
			bool inXx2Inc = yy2 < h;

			uint* cc = stackalloc uint[16];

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
			// ee[i] marks tap i as inside the source; tap 0 always is, since nx and ny stay in
			// range.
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
			// sumIn totals the magnitudes of the in-bounds weights and sumOut the signed weights
			// of the missing taps, which together with the signed in-bounds weights make 1.
			// Missing taps are never read from the buffer.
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
		/// The result alpha is the weighted sum sa of the source alphas. Each color is weighted by
		/// its tap weight times its own alpha over sa, so a transparent neighbor adds no color. k
		/// and c advance together through the 16 entries.
		/// </summary>
		internal unsafe uint GetFull(float* k, uint* c)
		{
			var floats = U.IntToFloat;
			// sum of the alpha weights
			float sa = floats[*c >> 24] * *k;
			sa += floats[c[1] >> 24] * k[1];
			sa += floats[c[2] >> 24] * k[2];
			sa += floats[c[3] >> 24] * k[3];
			sa += floats[c[4] >> 24] * k[4];
			sa += floats[c[5] >> 24] * k[5];
			sa += floats[c[6] >> 24] * k[6];
			sa += floats[c[7] >> 24] * k[7];
			sa += floats[c[8] >> 24] * k[8];
			sa += floats[c[9] >> 24] * k[9];
			sa += floats[c[10] >> 24] * k[10];
			sa += floats[c[11] >> 24] * k[11];
			sa += floats[c[12] >> 24] * k[12];
			sa += floats[c[13] >> 24] * k[13];
			sa += floats[c[14] >> 24] * k[14];
			sa += floats[c[15] >> 24] * k[15];
			// Negative cubic weights can push sa outside [0, 1], so it is clamped before rounding
			// to 0-255. A result of 0 returns transparent with all color bits set, which also
			// skips dividing by a tiny or negative sa.
			uint a = (uint)(Math.Max(0f, Math.Min(1f, sa)) * 255 + 0.5f) << 24;
			if (a == 0)
				return 0xffffff;

			float r = 0, g = 0, b = 0;
			int gg = 16;

			for (int n = 0; n < gg; n++)
			{
				uint t = *c;
				float kzz = *k * floats[t >> 24] / sa;
				r += floats[(t >> 16) & 0xff] * kzz;
				g += floats[(t >> 8) & 0xff] * kzz;
				b += floats[t & 0xff] * kzz;
				k++;
				c++;
			}
			a += (uint)(Math.Max(0f, Math.Min(1f, r)) * 255 + 0.5f) << 16;
			a += (uint)(Math.Max(0f, Math.Min(1f, g)) * 255 + 0.5f) << 8;
			a += (uint)(Math.Max(0f, Math.Min(1f, b)) * 255 + 0.5f);

			return a;
		}

		/// <summary>
		/// If the in-bounds weights nearly vanish, the nearest pixel c[0] is returned unchanged.
		/// Otherwise each flagged weight kz becomes kz + abs(kz) * sumOut / sumIn, so the missing
		/// weight is shared in proportion to magnitude and the used weights again total 1. Example:
		/// 0.6 and -0.1 in bounds with 0.5 missing gives a ratio of 0.714, so they become 1.029 and
		/// -0.029.
		/// </summary>
		internal unsafe uint GetSome(float* k, bool* f, uint* c, float sumIn, float sumOut)
		{
			if (sumIn < 0.0001f)
				return *c;

			sumOut = sumOut / sumIn;
			var floats = U.IntToFloat;

			float sa = 0;
			for (int n = 0; n < 16; n++)
			{
				if (!f[n])
					continue;
				float kz = k[n];
				kz += Math.Abs(kz) * sumOut;
				sa += floats[c[n] >> 24] * kz;
			}
			uint a = (uint)(Math.Max(0f, Math.Min(1f, sa)) * 255 + 0.5f) << 24;
			if (a == 0)
				return 0xffffff;
			float r = 0, g = 0, b = 0;
			for (int n = 0; n < 16; n++)
			{
				if (!f[n])
					continue;
				var t = c[n];
				float kz = k[n];
				kz += Math.Abs(kz) * sumOut;
				kz = floats[t >> 24] * kz / sa;
				r += floats[(t >> 16) & 0xff] * kz;
				g += floats[(t >> 8) & 0xff] * kz;
				b += floats[t & 0xff] * kz;
			}
			a += (uint)(Math.Max(0f, Math.Min(1f, r)) * 255 + 0.5f) << 16;
			a += (uint)(Math.Max(0f, Math.Min(1f, g)) * 255 + 0.5f) << 8;
			a += (uint)(Math.Max(0f, Math.Min(1f, b)) * 255 + 0.5f);
			return a;
		}

	}
}

/*
 * Computes one destination pixel of a resized ARGB image by bilinear interpolation between the
 * four nearest source pixels, blending colors by alpha so that transparent pixels do not tint the
 * result.
 */
using System;

namespace GrapeCity.Documents.Imaging
{
	internal class LinearAlphaResizeMap : BaseResizeMap
	{
		private readonly unsafe uint* _ptr;

		private readonly int _destW;
		private readonly int _destH;
		private readonly int _pw;
		private readonly int _w;
		private readonly int _h;

		internal unsafe LinearAlphaResizeMap(uint* ptr, int pw, int w, int h, int destW, int destH)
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
			// Source position in pixel units. Columns nx-1 and nx straddle the sample, and rx0 is
			// the weight of nx-1. A fraction of 0.3 gives rx0 = 0.2; a fraction of 0.8 moves nx up
			// one and gives rx0 = 0.7.
			float rx = ((0.5f + x) * _w / _destW);
			float ry = ((0.5f + y) * _h / _destH);
			int nx = (int)rx;
			int ny = (int)ry;
			float rx0 = 0.5f - rx + nx;
			float ry0 = 0.5f - ry + ny;
			if (rx0 < 0)
			{
				rx0++;
				nx++;
			}
			if (ry0 < 0)
			{
				ry0++;
				ny++;
			}

			// The four weights are non-negative and sum to 1.
			float A11 = rx0 * ry0;
			float A12 = (1 - rx0) * ry0;
			float A21 = (1 - ry0) * rx0;
			float A22 = (1 - rx0) * (1 - ry0);

			// Clamping repeats the border pixel, since nx-1 can be -1 at the left and nx can reach
			// _w at the right.
			int i11x = Math.Max(nx - 1, 0);
			int i11y = Math.Max(ny - 1, 0);
			if (nx == _w)
				nx--;
			if (ny == _h)
				ny--;

			var floats = U.IntToFloat;
			float sourceAlpha = floats[_ptr[_pw * i11y + i11x] >> 24] * A11;
			sourceAlpha += floats[_ptr[_pw * i11y + nx] >> 24] * A12;
			sourceAlpha += floats[_ptr[_pw * ny + i11x] >> 24] * A21;
			sourceAlpha += floats[_ptr[_pw * ny + nx] >> 24] * A22;

			// A rounded alpha of 0 returns transparent with all color bits set, which avoids
			// dividing by zero below, where each color is weighted by its alpha over sourceAlpha.
			uint a = (uint)(sourceAlpha * 255 + 0.5f) << 24;
			if (a == 0)
				return 0xffffff;

			uint c = _ptr[_pw * i11y + i11x];
			float k = floats[c >> 24] * A11 / sourceAlpha;
			float r = floats[(c >> 16) & 0xff] * k;
			float g = floats[(c >> 8) & 0xff] * k;
			float b = floats[(c) & 0xff] * k;

			c = _ptr[_pw * i11y + nx];
			k = floats[c >> 24] * A12 / sourceAlpha;
			r += floats[(c >> 16) & 0xff] * k;
			g += floats[(c >> 8) & 0xff] * k;
			b += floats[(c) & 0xff] * k;

			c = _ptr[_pw * ny + i11x];
			k = floats[c >> 24] * A21 / sourceAlpha;
			r += floats[(c >> 16) & 0xff] * k;
			g += floats[(c >> 8) & 0xff] * k;
			b += floats[(c) & 0xff] * k;

			c = _ptr[_pw * ny + nx];
			k = floats[c >> 24] * A22 / sourceAlpha;
			r += floats[(c >> 16) & 0xff] * k;
			g += floats[(c >> 8) & 0xff] * k;
			b += floats[(c) & 0xff] * k;

			a |= ((uint)(r * 255 + 0.5f) << 16);
			a |= ((uint)(g * 255 + 0.5f) << 8);
			a |= (uint)(b * 255 + 0.5f);
			return a;
		}
	}
}

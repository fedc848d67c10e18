/*
 * Computes one destination pixel of a resized image by bilinear interpolation of the four nearest
 * source pixels, ignoring alpha and returning an opaque color.
 */
using System;

namespace GrapeCity.Documents.Imaging
{
	internal class LinearOpaqueResizeMap : BaseResizeMap
	{
		private readonly unsafe uint* _ptr;

		private readonly int _destW;
		private readonly int _destH;
		private readonly int _pw;
		private readonly int _w;
		private readonly int _h;

		internal unsafe LinearOpaqueResizeMap(uint* ptr, int pw, int w, int h, int destW, int destH)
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
			float rx = ((0.5f + x) * _w / _destW);
			float ry = ((0.5f + y) * _h / _destH);
			// nx-1 and nx are the columns around the sample, with rx0 weighting nx-1; a fraction
			// above 0.5 moves nx up one, so fraction 0.8 gives rx0 = 0.7.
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

			// A11 to A22 are non-negative and sum to 1, so each channel stays a weighted average
			// of its inputs.
			float A11 = rx0 * ry0;
			float A12 = (1 - rx0) * ry0;
			float A21 = (1 - ry0) * rx0;
			float A22 = (1 - rx0) * (1 - ry0);

			uint c;
			// Edges are clamped so that nx-1 = -1 and nx = _w reuse the border pixel.
			int i11x = Math.Max(nx - 1, 0);
			int i11y = Math.Max(ny - 1, 0);
			if (nx == _w)
				nx--;
			if (ny == _h)
				ny--;

			var floats = U.IntToFloat;

			c = _ptr[_pw * i11y + i11x];
			float r = floats[(c >> 16) & 0xff] * A11;
			float g = floats[(c >> 8) & 0xff] * A11;
			float b = floats[c & 0xff] * A11;

			c = _ptr[_pw * i11y + nx];
			r += floats[(c >> 16) & 0xff] * A12;
			g += floats[(c >> 8) & 0xff] * A12;
			b += floats[c & 0xff] * A12;

			c = _ptr[_pw * ny + i11x];
			r += floats[(c >> 16) & 0xff] * A21;
			g += floats[(c >> 8) & 0xff] * A21;
			b += floats[c & 0xff] * A21;

			c = _ptr[_pw * ny + nx];
			r += floats[(c >> 16) & 0xff] * A22;
			g += floats[(c >> 8) & 0xff] * A22;
			b += floats[c & 0xff] * A22;

			return 0xff000000 | (uint)(r * 255 + 0.5f) << 16 | (uint)(g * 255 + 0.5f) << 8 | (uint)(b * 255 + 0.5f);
		}

	}
}

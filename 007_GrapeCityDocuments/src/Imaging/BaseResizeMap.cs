/*
 * Maps a destination pixel coordinate to a 32-bit colour read from a source pixel buffer, so that
 * an image can be resized. Each pixel is a uint with alpha in the top byte and red, green and blue
 * in the lower three bytes, and source rows lie _pw elements apart. The nearest-neighbour maps
 * take one source pixel per output pixel. The downscale maps average every source pixel that the
 * output pixel's area covers, weighted by how much of each pixel lies inside that area. The opaque
 * variants force alpha to 0xFF, while the alpha-aware downscale weights colour by alpha, and every
 * map only reads through the pointer it was given.
 */
namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Lets a resize loop ask for one output pixel at a time; the subclasses read inside the source
    /// only when x is in 0..destW-1 and y in 0..destH-1.
    /// </summary>
    internal abstract class BaseResizeMap
    {
        internal abstract uint GetColor(int x, int y);
    }

    internal class NeighborAlphaResizeMap : BaseResizeMap
    {
        private readonly unsafe uint* _ptr;
        /// <summary>
        /// _w and _h are the source size in pixels, _destW and _destH the output size, and _pw the
        /// number of uint elements between the starts of two source rows.
        /// </summary>
        private readonly int _destW, _destH, _pw, _w, _h;

        internal unsafe NeighborAlphaResizeMap(uint* ptr, int pw, int w, int h, int destW, int destH)
        {
            _ptr = ptr;
            _w = w;
            _h = h;
            _destW = destW;
            _destH = destH;
            _pw = pw;
        }

        internal override unsafe uint GetColor(int x, int y)
        {
            // Samples at the centre of the output pixel: with w=4 and destW=2, x=0 maps to
            // 0.5*4/2=1 and x=1 maps to 1.5*4/2=3. The cast truncates, which for these
            // non-negative values is the floor, and x=destW-1 stays below _w.
            int sx = (int)((0.5f + x) * _w / _destW);
            int sy = (int)((0.5f + y) * _h / _destH);
            // Returns the source pixel unchanged, alpha included.
            return _ptr[_pw * sy + sx];
        }
    }

    internal class NeighborOpaqueResizeMap : BaseResizeMap
    {
        private readonly unsafe uint* _ptr;
        private readonly int _destW, _destH, _pw, _w, _h;

        internal unsafe NeighborOpaqueResizeMap(uint* ptr, int pw, int w, int h, int destW, int destH)
        {
            _ptr = ptr;
            _w = w;
            _h = h;
            _destW = destW;
            _destH = destH;
            _pw = pw;
        }

        internal override unsafe uint GetColor(int x, int y)
        {
            int sx = (int)((0.5f + x) * _w / _destW);
            int sy = (int)((0.5f + y) * _h / _destH);
            // Uses the same centre sampling as the alpha map, but sets the top byte to 0xFF so the
            // result is opaque whatever the source alpha was.
            return _ptr[_pw * sy + sx] | 0xFF000000u;
        }
    }

    internal class DownscaleAlphaResizeMap : BaseResizeMap
    {
        private readonly unsafe uint* _ptr;
        private readonly int _destW, _destH, _pw, _w, _h;

        internal unsafe DownscaleAlphaResizeMap(uint* ptr, int pw, int w, int h, int destW, int destH)
        {
            _ptr = ptr;
            _w = w;
            _h = h;
            _destW = destW;
            _destH = destH;
            _pw = pw;
        }

        internal override unsafe uint GetColor(int x, int y)
        {
            // Output pixel x covers the source span [x*w/destW, (x+1)*w/destW), and the same holds
            // in y, so each result is a box-filter average over that rectangle.
            float dx = x, dy = y;
            float sx1 = dx * _w / _destW;
            float sx2 = (dx + 1) * _w / _destW;
            float sy1 = dy * _h / _destH;
            float sy2 = (dy + 1) * _h / _destH;

            // sm1 is the source column holding the span's right end. On the last output column sx2
            // equals _w and would point past the image, so it is pulled back to _w-1; the tail
            // then becomes a full column of weight 1 (w=10, destW=4, x=3: sx1=7.5, sm1=9, kx2=1).
            int sm1 = (int)sx2;
            if (sm1 == _w) sm1--;

            int sn1 = (int)sy2;
            if (sn1 == _h) sn1--;

            int sx = (int)sx1, sy = (int)sy1;

            uint* p1 = _ptr + _pw * sy + sx;
            float kx1, kx2;
            // kx1 is the share of the first column inside the span, kx2 the share of the last, and
            // the columns between get weight 1. Example: w=10, destW=4, x=1 gives sx1=2.5, sx2=5,
            // sm1=5; then kx1=0.5, kx2=0, sx becomes 3 and w1=2, so the weights 0.5+2+0 add up to
            // the span width 2.5.
            if (sx < sm1)
            {
                kx1 = 1 + sx - sx1;
                kx2 = sx2 - sm1;
                sx++;
            }
            else
            {
                // The whole span lies inside one column, so that column gets the span width as its
                // weight and no separate last column is read.
                kx1 = sx2 - sx1;
                kx2 = 0;
            }
            float ky1, ky2;
            if (sy < sn1)
            {
                ky1 = 1 + sy - sy1;
                ky2 = sy2 - sn1;
                sy++;
            }
            else
            {
                ky1 = sy2 - sy1;
                ky2 = 0;
            }
            // w1 and w2 count the full-weight columns and rows strictly between the first and last
            // ones. k is one over the covered area, so every weight times k sums to 1.
            int w1 = sm1 - sx, w2 = sn1 - sy;
            float k = 1f / ((kx1 + kx2 + w1) * (ky1 + ky2 + w2));

            var intToFloat = U.IntToFloat;

            // First pass: the area-weighted sum of the alpha lookups. The first row is weighted by
            // ky1, the w2 middle rows by 1 and the last row by ky2. Within a row the first pixel
            // gets kx1, the middle pixels 1 and the last kx2. The last column and row are skipped
            // whenever their weight is 0.
            var cp = p1;
            var cl = cp;
            uint col = *cl;
            float sum = intToFloat[col >> 24] * kx1 * ky1 * k;
            float kx = ky1 * k;
            cl++;
            for (int i = 0; i < w1; i++)
            {
                col = *cl;
                sum += intToFloat[col >> 24] * kx;
                cl++;
            }

            if (kx2 > 0)
            {
                col = *cl;
                sum += intToFloat[col >> 24] * kx2 * ky1 * k;
            }

            cp += _pw;
            for (int j = 0; j < w2; j++)
            {
                cl = cp;
                col = *cl;
                sum += intToFloat[col >> 24] * kx1 * k;
                cl++;

                for (int i = 0; i < w1; i++)
                {
                    col = *cl;
                    sum += intToFloat[col >> 24] * k;
                    cl++;
                }

                if (kx2 > 0)
                {
                    col = *cl;
                    sum += intToFloat[col >> 24] * kx2 * k;
                }

                cp += _pw;
            }

            if (ky2 > 0)
            {
                cl = cp;
                col = *cl;
                sum += intToFloat[col >> 24] * kx1 * ky2 * k;
                kx = ky2 * k;
                cl++;
                for (int i = 0; i < w1; i++)
                {
                    col = *cl;
                    sum += intToFloat[col >> 24] * kx;
                    cl++;
                }

                if (kx2 > 0)
                {
                    col = *cl;
                    sum += intToFloat[col >> 24] * kx2 * ky2 * k;
                }
            }

            // The averaged alpha is scaled by 255, rounded and placed in the top byte. If it
            // rounds to 0, the method returns 0x00FFFFFF at once, with zero alpha and no colour
            // pass.
            uint a = (uint)(sum * 255 + 0.5f) << 24;
            if (a == 0) return 0xFFFFFF;
            // Dividing k by the alpha sum turns the second pass into an alpha-weighted average, so
            // each channel is the sum of colour*alpha*weight over the sum of alpha*weight, and
            // nearly transparent pixels add little colour. The second pass walks the same pixels
            // in the same order as the first.
            k /= sum;

            cp = p1;
            cl = cp;
            col = *cl;
            float r = intToFloat[(col >> 16) & 0xFF] * intToFloat[col >> 24] * kx1 * ky1 * k;
            float g = intToFloat[(col >> 8) & 0xFF] * intToFloat[col >> 24] * kx1 * ky1 * k;
            float b = intToFloat[col & 0xFF] * intToFloat[col >> 24] * kx1 * ky1 * k;
            kx = ky1 * k;
            cl++;
            for (int i = 0; i < w1; i++)
            {
                col = *cl;
                var f = intToFloat[col >> 24] * kx;
                r += intToFloat[(col >> 16) & 0xFF] * f;
                g += intToFloat[(col >> 8) & 0xFF] * f;
                b += intToFloat[col & 0xFF] * f;
                cl++;
            }

            if (kx2 > 0)
            {
                col = *cl;
                float f = intToFloat[col >> 24] * kx2 * ky1 * k;
                r += intToFloat[(col >> 16) & 0xFF] * f;
                g += intToFloat[(col >> 8) & 0xFF] * f;
                b += intToFloat[col & 0xFF] * f;
            }

            cp += _pw;
            for (int j = 0; j < w2; j++)
            {
                cl = cp;
                col = *cl;
                float f = intToFloat[col >> 24] * kx1 * k;
                r += intToFloat[(col >> 16) & 0xFF] * f;
                g += intToFloat[(col >> 8) & 0xFF] * f;
                b += intToFloat[col & 0xFF] * f;
                cl++;

                for (int i = 0; i < w1; i++)
                {
                    col = *cl;
                    f = intToFloat[col >> 24] * k;
                    r += intToFloat[(col >> 16) & 0xFF] * f;
                    g += intToFloat[(col >> 8) & 0xFF] * f;
                    b += intToFloat[col & 0xFF] * f;
                    cl++;
                }

                if (kx2 > 0)
                {
                    col = *cl;
                    f = intToFloat[col >> 24] * kx2 * k;
                    r += intToFloat[(col >> 16) & 0xFF] * f;
                    g += intToFloat[(col >> 8) & 0xFF] * f;
                    b += intToFloat[col & 0xFF] * f;
                }

                cp += _pw;
            }

            if (ky2 > 0)
            {
                cl = cp;
                col = *cl;
                float f = intToFloat[col >> 24] * kx1 * ky2 * k;
                r += intToFloat[(col >> 16) & 0xFF] * f;
                g += intToFloat[(col >> 8) & 0xFF] * f;
                b += intToFloat[col & 0xFF] * f;
                kx = ky2 * k;
                cl++;
                for (int i = 0; i < w1; i++)
                {
                    col = *cl;
                    f = intToFloat[col >> 24] * kx;
                    r += intToFloat[(col >> 16) & 0xFF] * f;
                    g += intToFloat[(col >> 8) & 0xFF] * f;
                    b += intToFloat[col & 0xFF] * f;
                    cl++;
                }

                if (kx2 > 0)
                {
                    col = *cl;
                    f = intToFloat[col >> 24] * kx2 * ky2 * k;
                    r += intToFloat[(col >> 16) & 0xFF] * f;
                    g += intToFloat[(col >> 8) & 0xFF] * f;
                    b += intToFloat[col & 0xFF] * f;
                }
            }

            // Each channel is scaled by 255, rounded to nearest and packed below the alpha byte
            // already held in a.
            a |= (uint)(r * 255 + 0.5f) << 16;
            a |= (uint)(g * 255 + 0.5f) << 8;
            a |= (uint)(b * 255 + 0.5f);
            return a;
        }
    }

    internal class DownscaleOpaqueResizeMap : BaseResizeMap
    {
        private readonly unsafe uint* _ptr;
        private readonly int _destW, _destH, _pw, _w, _h;

        internal unsafe DownscaleOpaqueResizeMap(uint* ptr, int pw, int w, int h, int destW, int destH)
        {
            _ptr = ptr;
            _w = w;
            _h = h;
            _destW = destW;
            _destH = destH;
            _pw = pw;
        }

        internal override unsafe uint GetColor(int x, int y)
        {
            // Uses the same span, weights and edge clamping as the alpha-aware downscale, but in a
            // single pass. Source alpha is never read, each channel is the plain area-weighted
            // average, and the result's alpha is always 0xFF.
            float dx = x, dy = y;
            float sx1 = dx * _w / _destW;
            float sx2 = (dx + 1) * _w / _destW;
            float sy1 = dy * _h / _destH;
            float sy2 = (dy + 1) * _h / _destH;

            int sm1 = (int)sx2;
            if (sm1 == _w) sm1--;

            int sn1 = (int)sy2;
            if (sn1 == _h) sn1--;

            int sx = (int)sx1, sy = (int)sy1;

            uint* p1 = _ptr + _pw * sy + sx;
            float kx1, kx2;
            if (sx < sm1)
            {
                kx1 = 1 + sx - sx1;
                kx2 = sx2 - sm1;
                sx++;
            }
            else
            {
                kx1 = sx2 - sx1;
                kx2 = 0;
            }
            float ky1, ky2;
            if (sy < sn1)
            {
                ky1 = 1 + sy - sy1;
                ky2 = sy2 - sn1;
                sy++;
            }
            else
            {
                ky1 = sy2 - sy1;
                ky2 = 0;
            }
            int w1 = sm1 - sx, w2 = sn1 - sy;
            float k = 1f / ((kx1 + kx2 + w1) * (ky1 + ky2 + w2));

            var intToFloat = U.IntToFloat;

            var cp = p1;
            var cl = cp;
            uint col = *cl;
            // kx holds the current weight: kx1*ky1 for the top-left pixel, then ky1 for the rest
            // of the first row, and the matching edge and corner products further on.
            float kx = kx1 * ky1 * k;
            float r = intToFloat[(col >> 16) & 0xFF] * kx;
            float g = intToFloat[(col >> 8) & 0xFF] * kx;
            float b = intToFloat[col & 0xFF] * kx;
            kx = ky1 * k;
            cl++;
            for (int i = 0; i < w1; i++)
            {
                col = *cl;
                r += intToFloat[(col >> 16) & 0xFF] * kx;
                g += intToFloat[(col >> 8) & 0xFF] * kx;
                b += intToFloat[col & 0xFF] * kx;
                cl++;
            }

            if (kx2 > 0)
            {
                col = *cl;
                kx = kx2 * ky1 * k;
                r += intToFloat[(col >> 16) & 0xFF] * kx;
                g += intToFloat[(col >> 8) & 0xFF] * kx;
                b += intToFloat[col & 0xFF] * kx;
            }

            cp += _pw;
            for (int j = 0; j < w2; j++)
            {
                cl = cp;
                col = *cl;
                kx = kx1 * k;
                r += intToFloat[(col >> 16) & 0xFF] * kx;
                g += intToFloat[(col >> 8) & 0xFF] * kx;
                b += intToFloat[col & 0xFF] * kx;
                cl++;

                for (int i = 0; i < w1; i++)
                {
                    col = *cl;
                    r += intToFloat[(col >> 16) & 0xFF] * k;
                    g += intToFloat[(col >> 8) & 0xFF] * k;
                    b += intToFloat[col & 0xFF] * k;
                    cl++;
                }

                if (kx2 > 0)
                {
                    col = *cl;
                    kx = kx2 * k;
                    r += intToFloat[(col >> 16) & 0xFF] * kx;
                    g += intToFloat[(col >> 8) & 0xFF] * kx;
                    b += intToFloat[col & 0xFF] * kx;
                }

                cp += _pw;
            }

            if (ky2 > 0)
            {
                cl = cp;
                col = *cl;
                kx = kx1 * ky2 * k;
                r += intToFloat[(col >> 16) & 0xFF] * kx;
                g += intToFloat[(col >> 8) & 0xFF] * kx;
                b += intToFloat[col & 0xFF] * kx;
                kx = ky2 * k;
                cl++;
                for (int i = 0; i < w1; i++)
                {
                    col = *cl;
                    r += intToFloat[(col >> 16) & 0xFF] * kx;
                    g += intToFloat[(col >> 8) & 0xFF] * kx;
                    b += intToFloat[col & 0xFF] * kx;
                    cl++;
                }

                if (kx2 > 0)
                {
                    col = *cl;
                    kx = kx2 * ky2 * k;
                    r += intToFloat[(col >> 16) & 0xFF] * kx;
                    g += intToFloat[(col >> 8) & 0xFF] * kx;
                    b += intToFloat[col & 0xFF] * kx;
                }
            }

            // Packs the rounded channels under a fixed 0xFF alpha.
            return 0xFF000000 | ((uint)(r * 255 + 0.5f) << 16) | ((uint)(g * 255 + 0.5f) << 8) | (uint)(b * 255 + 0.5f);
        }
    }
}

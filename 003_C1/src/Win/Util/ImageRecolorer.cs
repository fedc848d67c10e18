using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
namespace C1.Win.Util
{
	public class ImageRecolorer
	{
	    // Target channel colors
        private uint _cR1;	// ChannelBlack
        private uint _cG1;
        private uint _cB1;
        private uint _cR2;	// ChannelWhite
        private uint _cG2;
        private uint _cB2;
        private uint _cR3;	// ChannelBlue
        private uint _cG3;
        private uint _cB3;
        private uint _cR4;	// ChannelMagenta
        private uint _cG4;
        private uint _cB4;

        // Threshold for determining the relative RGBA proportions
        private const uint Threshold = 3;

	    #region Constructors
	    /// <summary>
        /// Initializes a new instance of the <b>ImageRecolorer</b> class.
        /// </summary>
        public ImageRecolorer()
        {}
        /// <summary>
        /// Initializes a new instance of the <b>ImageRecolorer</b> class.
        /// </summary>
        public ImageRecolorer(Color cBlack, Color cWhite, Color cBlue, Color cMagenta)
            : this(cBlack.ToArgb(),
                   cWhite.ToArgb(),
                   cBlue.ToArgb(),
                   cMagenta.ToArgb())
        {}
        /// <summary>
        /// Initializes a new instance of the <b>ImageRecolorer</b> class.
        /// </summary>
        public ImageRecolorer(int cBlack, int cWhite, int cBlue, int cMagenta)
        {
            // Only the RGB bytes are kept; each color's alpha is dropped, because output alpha
            // always comes from the source pixel.
            _cR1 = (uint)((cBlack >> 0x10) & 0xff);
            _cG1 = (uint)((cBlack >> 0x08) & 0xff);
            _cB1 = (uint)((cBlack >> 0x00) & 0xff);
            _cR2 = (uint)((cWhite >> 0x10) & 0xff);
            _cG2 = (uint)((cWhite >> 0x08) & 0xff);
            _cB2 = (uint)((cWhite >> 0x00) & 0xff);
            _cR3 = (uint)((cBlue  >> 0x10) & 0xff);
            _cG3 = (uint)((cBlue  >> 0x08) & 0xff);
            _cB3 = (uint)((cBlue  >> 0x00) & 0xff);
            _cR4 = (uint)((cMagenta >> 0x10) & 0xff);
            _cG4 = (uint)((cMagenta >> 0x08) & 0xff);
            _cB4 = (uint)((cMagenta >> 0x00) & 0xff);
        }
	    #endregion

		#region Fields
		// Target colors
        public Color ChannelBlack {
            // Built from RGB only, so the returned color is always opaque whatever alpha was
            // assigned.
            get { return Color.FromArgb((int)_cR1, (int)_cG1, (int)_cB1); }
            set {
                uint cc = (uint)value.ToArgb();
                _cR1 = (cc >> 0x10) & 0xffU;
                _cG1 = (cc >> 0x08) & 0xffU;
                _cB1 =  cc & 0xffU;
            }
        }
        public Color ChannelWhite {
            get { return Color.FromArgb((int)_cR2, (int)_cG2, (int)_cB2); }
            set {
                uint cc = (uint)value.ToArgb();
                _cR2 = (cc >> 0x10) & 0xffU;
                _cG2 = (cc >> 0x08) & 0xffU;
                _cB2 =  cc & 0xffU;
            }
        }
        public Color ChannelBlue {
            get { return Color.FromArgb((int)_cR3, (int)_cG3, (int)_cB3); }
            set {
                uint cc = (uint)value.ToArgb();
                _cR3 = (cc >> 0x10) & 0xffU;
                _cG3 = (cc >> 0x08) & 0xffU;
                _cB3 =  cc & 0xffU;
            }
        }
        public Color ChannelMagenta {
            get { return Color.FromArgb((int)_cR4, (int)_cG4, (int)_cB4); }
            set {
                uint cc = (uint)value.ToArgb();
                _cR4 = (cc >> 0x10) & 0xffU;
                _cG4 = (cc >> 0x08) & 0xffU;
                _cB4 =  cc & 0xffU;
            }
        }
        #endregion

        /// <summary>
        /// Maps the pixels of a source image into a destination image,
        /// converting the color channel combinations into target colors.
        /// <para>Conforms to the UIRibbon color recipe:
        /// http://goo.gl/vIvb1
        /// </para>
        /// </summary>
        /// <param name="srcImage">32-bit non-premultiplied source image [Format32bppArgb].</param>
        /// <param name="dstImage">32-bit premultiplied destination image [Format32bppPArgb].</param>
        /// <param name="width">The width of the image.</param>
        /// <param name="height">The height of the image.</param>
        public void MapPixels(Bitmap srcImage, Bitmap dstImage, int width, int height)
        {
            // Check for pixel format compatibility
            if (srcImage == null) {
                throw new ArgumentNullException("srcImage");
            }
            if (dstImage == null) {
                throw new ArgumentNullException("dstImage");
            }
            if (srcImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb) {
                throw new ArgumentException(
                    "Source image has unexpected pixel format: " + srcImage.PixelFormat +
                    " (expected Format32bppArgb).",
                    "srcImage");
            }
            // The destination must be premultiplied because each stored RGB byte is already scaled
            // by the pixel's alpha.
            if (dstImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppPArgb) {
                throw new ArgumentException(
                    "Target image has unexpected pixel format: " + dstImage.PixelFormat +
                    " (expected Format32bppPArgb).",
                    "dstImage");
            }
            // A zero or negative size leaves both bitmaps untouched. It also guarantees at least
            // one pixel for the pinned-array overload.
            if ((width <= 0) || (height <= 0)) {
                return;
            }

            Rectangle rc = new Rectangle(0, 0, width, height);

            // Obtain source bitmap integer array
            System.Drawing.Imaging.BitmapData bmdata = srcImage.LockBits(
                rc, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // A 32-bit row is exactly width*4 bytes, so the locked rectangle is read as one
            // contiguous run of width*height pixels.
            int scount = width * height;
            int[] srcPixels = new int[scount];
            Marshal.Copy(bmdata.Scan0, srcPixels, 0, scount);
            // The source is unlocked before mapping, so only one bitmap is locked at a time.
            srcImage.UnlockBits(bmdata);

            // Transform pixels into target data
            var dstPixels = new int[scount];
            MapPixels(srcPixels, dstPixels, scount);

            // Feed the target bitmap data
            bmdata = dstImage.LockBits(
                rc, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Marshal.Copy(dstPixels, 0, bmdata.Scan0, scount);
            dstImage.UnlockBits(bmdata);
        }
        /// <summary>
        /// Maps the integer source channel RGB values into 8-bit transition shade values.
        /// The alpha byte is preserved and premultiplied after RGB component calculation.
        /// <para>Conforms to the UIRibbon color recipe:
        /// http://goo.gl/vIvb1
        /// </para>
        /// </summary>
        /// <param name="srcPixels">An RGBA pixel array.</param>
        /// <param name="dstPixels">An RGBA pixel array to receive color shades.</param>
        /// <param name="count">The number of pixels to process.</param>
        unsafe private void MapPixels(
            int[] srcPixels, int[] dstPixels, int count)
        {
            // Pinning keeps the GC from moving either array while raw pointers walk it. Both
            // arrays must hold at least count elements.
            fixed (int* pSrc = &srcPixels[0], pDst = &dstPixels[0]) {
                var pSrcLocal = (uint*)pSrc;
                var pDstLocal = (uint*)pDst;
                MapPixels(pSrcLocal, pDstLocal, count);
            }
        }
        unsafe private void MapPixels(
            uint* srcArr, uint* dstArr, int count)
        {
            // pLast is one past the end; source and destination pointers advance in lockstep.
            var pLast = (dstArr + count);
            for (; dstArr < pLast; srcArr++, dstArr++)
            {
                var cs = *srcArr;
                // Source sampling
                var ms = (cs & 0xff);                // Blue channel value
                var mc = (cs >> 0x08) & 0x000000ff;  // Green channel value
                var my = (cs >> 0x10) & 0x000000ff;  // Red channel value
                // Clamping forces blue >= red >= green, so the differences below are never
                // negative.
                if (my > ms) {
                    my = ms; // Normalize if necessary
                }
                if (mc > my) {
                    mc = my; // Normalize if necessary
                }
                // Target result components
                uint cr;
                uint cg;
                uint cb;
                // Target sampling
                if (my < Threshold)
                {
                    // Black
                    my = ms + 1;
                    // Calculate precise component values
                    cr = _cR3 * my + _cR1 * (257 - my);
                    cg = _cG3 * my + _cG1 * (257 - my);
                    cb = _cB3 * my + _cB1 * (257 - my);
                }
                else
                {
                    // Maximum channel difference
                    var mr = ms - mc;
                    // Blue and green within Threshold means a gray source, blended from black to
                    // white by its blue value.
                    if (mr < Threshold)
                    {
                        // White
                        my = ms + 1;
                        // Calculate precise component values
                        cr = _cR2 * my + _cR1 * (257 - my);
                        cg = _cG2 * my + _cG1 * (257 - my);
                        cb = _cB2 * my + _cB1 * (257 - my);
                    }
                    else
                    {
                        // Mixed
                        my = ((ms - my) * 0xff) / mr + 1;
                        // Partial component 
                        cr = (_cR3 * my + _cR4 * (257 - my)) >> 0x08;
                        cg = (_cG3 * my + _cG4 * (257 - my)) >> 0x08;
                        cb = (_cB3 * my + _cB4 * (257 - my)) >> 0x08;
                        // Scale to range 1..256
                        my = (mr * 0xff) / ms + 1;
                        // Complete component calculation
                        cr = (cr * my + _cR2 * (257 - my)) >> 0x08;
                        cg = (cg * my + _cG2 * (257 - my)) >> 0x08;
                        cb = (cb * my + _cB2 * (257 - my)) >> 0x08;
                        // Scale to range 1..256
                        my = ms + 1;
                        // Complete component calculation
                        cr = cr * my + _cR1 * (257 - my);
                        cg = cg * my + _cG1 * (257 - my);
                        cb = cb * my + _cB1 * (257 - my);
                    }
                }
                // Scale to range 1..256
                my = (cs >> 0x18) + 1;
                // Store
                *dstArr = (cs & 0xff000000U)
                        | (((cr * my) & 0x00ff0000U))
                        | (((cg * my) & 0x00ff0000U) >> 0x08)
                        | (((cb * my) & 0x00ff0000U) >> 0x10);
            }
        }
	}
}

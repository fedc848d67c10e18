using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace C1.Framework
{
	#region ImageToMonochrome

	/// <summary>
	/// Converts images to a single color, deriving transparency from the brightness of each pixel.
	/// </summary>
	internal class ImageToMonochrome
	{
		internal ImageToMonochrome(Color c) : this(c.ToArgb()) { }
		/// <summary>
		/// Initializes an object to 
		/// fill pixels with the specified solid color.
		/// </summary>
		/// <param name="c">Specifies the color (in ARGB format) that will be used to
		/// fill pixels</param>
		internal ImageToMonochrome(int c)
		{
			// Tint channels are kept as 0–1 fractions and multiplied by the output alpha, which
			// makes premultiplied pixels.
			rf = (uint)((c >> 16) & 0x0ff) / 255.0f;
			gf = (uint)((c >> 8) & 0x0ff) / 255.0f;
			bf = (uint)((c >> 0) & 0x0ff) / 255.0f;
		}

		/// <summary>
		/// Darkness below 0.05 is fully transparent and darkness from 0.30 up keeps the source
		/// alpha; between these, alpha ramps linearly.
		/// </summary>
		const float FullT = 0.05f;
		const float SemiT = 0.30f;

		float rf, gf, bf;

		/// <summary>
		/// Change and return a new monochromatic image which has same horizontal and vertical resolution.
		/// </summary>
		/// <param name="srcImage">Input image, its PixelFormat must be <see cref="PixelFormat.Format32bppArgb"/>.</param>
		/// <param name="dstImage">Output image, its PixelFormat must be <see cref="PixelFormat.Format32bppPArgb"/>.</param>
		/// <param name="width">Horizontal resolution of the image</param>
		/// <param name="height">Vertical resolution of the image</param>
		/// <returns></returns>
		public void MapPixels(Bitmap srcImage, Bitmap dstImage, int width, int height)
		{
			var rect = new Rectangle(0, 0, width, height);
			var data = srcImage.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			// Assumes stride equals width*4, which holds for 32bpp, so rows copy as one block.
			var count = width * height;
			var arr = new int[count];
			Marshal.Copy(data.Scan0, arr, 0, count);
			srcImage.UnlockBits(data);
			var result = new int[count];
			MapPixels(arr, result, count);
			data = dstImage.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
			Marshal.Copy(result, 0, data.Scan0, count);
			dstImage.UnlockBits(data);
		}

		unsafe void MapPixels(int[] srcPixels, int[] dstPixels, int count)
		{
			// Taking the address of element 0 throws on an empty array, so width and height must
			// both be above zero.
			fixed (int* srcIntArr = &srcPixels[0], dstIntArr = &dstPixels[0])
			{
				uint* srcArr = (uint*)srcIntArr;
				uint* dstArr = (uint*)dstIntArr;
				MapPixels(srcArr, dstArr, count);
			}
		}

		unsafe void MapPixels(uint* srcArr, uint* dstArr, int count)
		{
			for (var dstEnd = dstArr + count; dstArr < dstEnd; dstArr++)
			{
				uint v = *srcArr;

				float vb = (float)((v >> 0) & 0x0ff);
				float vg = (float)((v >> 8) & 0x0ff);
				float vr = (float)((v >> 16) & 0x0ff);
				float va = (float)((v >> 24) & 0x0ff);

				vb /= 255;
				vg /= 255;
				vr /= 255;
				va /= 255;

				// Darkness is inverted luminance: dark pixels stay visible and white ones vanish.
				// For example, black gives 1, white gives 0.
				float gray = 1.0f - (vr * 0.299f + vg * 0.587f + vb * 0.114f);
				if (gray < FullT)
					va = 0;
				else if (gray < SemiT)
					va *= (gray - FullT) / (SemiT - FullT);

				va *= 255;
				// Builds the pixel as A, R, G, B from high byte to low, matching the byte order of
				// 32bpp PArgb.
				v = unchecked((uint)(va + 0.5f));
				v = (v << 8) + (uint)(rf * va + 0.5f);
				v = (v << 8) + (uint)(gf * va + 0.5f);
				v = (v << 8) + (uint)(bf * va + 0.5f);
				*dstArr = v;
				srcArr++;
			}
		}
	}

	#endregion
}

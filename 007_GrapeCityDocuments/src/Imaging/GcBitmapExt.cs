/*
 * Converts a GcBitmap to a Direct2D bitmap or a System.Drawing bitmap by passing its
 * 4-bytes-per-pixel buffer straight to the target.
 */
using System.Drawing;
using System.Drawing.Imaging;
using GrapeCity.Documents.Common;
using D2D = C1.Util.DX.Direct2D;

namespace GrapeCity.Documents.Imaging
{
  internal static class GcBitmapExt
  {
    internal static D2D.PixelFormat OpaquePixelFormat = new D2D.PixelFormat(C1.Util.DX.DXGI.Format.B8G8R8A8_UNorm, D2D.AlphaMode.Ignore);
    internal static D2D.PixelFormat PremultipliedPixelFormat = new D2D.PixelFormat(C1.Util.DX.DXGI.Format.B8G8R8A8_UNorm, D2D.AlphaMode.Premultiplied);

    public static D2D.Bitmap ToD2DBitmap(this GcBitmap image, D2D.DeviceContext context)
    {
      D2D.BitmapProperties prop;
      // Set to false only when this method premultiplies the image itself, so that change is
      // undone after CreateBitmap.
      bool toUnpremultiply = true;

      // Opaque images use AlphaMode.Ignore, so the alpha bytes need no premultiplying.
      if (image.Opaque)
      {
        prop = new D2D.BitmapProperties(OpaquePixelFormat, image.DpiX, image.DpiY);
      }
      else
      {
        if (!image.Premultiplied)
        {
          image.ConvertToPremultipliedAlpha();
          toUnpremultiply = false;
        }

        prop = new D2D.BitmapProperties(PremultipliedPixelFormat, image.DpiX, image.DpiY);
      }
      
      // The row stride passed is PixelWidth * 4, so rows are read with no padding between them.
      var result = ((D2D.RenderTarget)context).CreateBitmap(new C1.Util.DX.Size2L(image.PixelWidth, image.PixelHeight),
        image.RawData, image.PixelWidth * 4, prop);

      if (!toUnpremultiply)
      {
        image.ConvertFromPremultipliedAlpha();
      }
 
      return result;
    }

    /// <summary>
    /// Converts GcBitmap to System.Drawing.Image
    /// </summary>
    public static unsafe Image ToImage(this GcBitmap bmp)
    {
      const PixelFormat pform = PixelFormat.Format32bppArgb;
      var result = new Bitmap(bmp.PixelWidth, bmp.PixelHeight, pform);

      var dataRect = new System.Drawing.Rectangle(0, 0, result.Width, result.Height);
      var bmpData = result.LockBits(dataRect, ImageLockMode.ReadWrite, pform);

      // One contiguous copy of width × height × 4 bytes, e.g. 10 × 2 pixels gives 80 bytes; a
      // 32bpp row needs no padding, so this matches the locked buffer.
      var dataLen = unchecked((ulong)bmp.PixelWidth * (ulong)bmp.PixelHeight * 4);
      BufferEx.MemoryCopy(bmp.DataPtr, bmpData.Scan0.ToPointer(), dataLen, dataLen);

      result.UnlockBits(bmpData);

      return result;
    }
  }
}

using System;
using System.Runtime.InteropServices;
using System.Threading;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Localization;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Imaging
{
  /// <summary>
  /// Represents a bitmap made up of 8-bpp gray pixels.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Other than the constructor accepting a native pointer, this class doesn't throw exceptions when you get or set
  /// a pixel outside of the bitmap area. <see cref="GrayscaleBitmap.this[int, int]"/> property setter
  /// just don't write anything to the bitmap and the getter returns 0.
  /// </para>
  /// <para>
  /// Disposes in runtime unless a native pointer is passed in the constructor.
  /// NOTE. When a native pointer is passed, no one knows how large the gray scale bitmap is.
  /// NEVER let this class access outside it at any cost.
  /// </para>
  /// </remarks>
  internal class GrayscaleBitmap : IImage, IDisposable
  {
    /// <summary>
    /// Shared by all instances. Interlocked.Increment keeps InnerID values unique across threads.
    /// </summary>
    private static int _idCounter;

    /// <summary>
    /// Pointer to the pixel buffer.
    /// </summary>
    /// <remarks>
    /// NEVER let this class access outside it at any cost.
    /// </remarks>
    private unsafe byte* _dataPtr;

    /// <summary>
    /// IccProfile data of the bitmap.
    /// </summary>
    private byte[] _iccProfileData;

    /// <summary>
    /// Handle of the buffer pinned in the runtime.
    /// </summary>
    private GCHandle _dataHandle;

    private readonly int _pixelWidth;
    private readonly int _pixelHeight;
    private float _dpiX;
    private float _dpiY;
    private readonly int _innerID;
    private readonly bool _pinned;
    private bool _transparencyMask;
    private bool _whiteIsZero;

    /// <summary>
    /// Initializes a new instance of the <see cref="GrayscaleBitmap"/> with specified pixel width and height.
    /// </summary>
    /// <param name="pixelWidth">Pixel width of the bitmap.</param>
    /// <param name="pixelHeight">Pixel height of the bitmap.</param>
    /// <param name="transparencyMask">Whether it will be used as a transparency mask.</param>
    /// <param name="whiteIsZero">Whether zero(0) means white.</param>
    /// <param name="dpiX">The resolution of the bitmap in the X direction.</param>
    /// <param name="dpiY">The resolution of the bitmap in the Y direction.</param>
    public unsafe GrayscaleBitmap(
      int pixelWidth, int pixelHeight, 
      bool transparencyMask = false, 
      bool whiteIsZero = false, 
      float dpiX = 96, 
      float dpiY = 96)
    {
      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Strings.ZeroImageSize);
      }
      _pixelWidth = pixelWidth;
      _pixelHeight = pixelHeight;
      // Unmanaged and uninitialised memory of width*height bytes. The contents are undefined until
      // Clear or the pixel setter writes them. Dispose or the finalizer frees it.
      _dataPtr = (byte*)Marshal.AllocHGlobal(checked(pixelWidth * pixelHeight));
      _transparencyMask = transparencyMask;
      _whiteIsZero = whiteIsZero;
      _dpiX = dpiX;
      _dpiY = dpiY;
      _innerID = Interlocked.Increment(ref _idCounter);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GrayscaleBitmap"/> that uses the specified gray data,
    /// width and height.
    /// </summary>
    /// <param name="pixelData">The byte array to use as the gray data.</param>
    /// <param name="pixelWidth"> The width of the bitmap. </param>
    /// <param name="pixelHeight"> The height of the bitmap. </param>
    /// <param name="transparencyMask">Whether it will be used as a transparency mask.</param>
    /// <param name="whiteIsZero">Whether zero(0) means white.</param>
    /// <param name="dpiX">The resolution of the bitmap in the X direction.</param>
    /// <param name="dpiY">The resolution of the bitmap in the Y direction.</param>
    public unsafe GrayscaleBitmap(
      byte[] pixelData, int pixelWidth, int pixelHeight, 
      bool transparencyMask = false, 
      bool whiteIsZero = false, 
      float dpiX = 96, 
      float dpiY = 96)
    {
      if (pixelData == null)
      {
        throw new ArgumentNullException("pixelData");
      }
      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Strings.ZeroImageSize);
      }
      // The length check gives the smaller dimension as the bad parameter name. The product is
      // computed in long so that it cannot overflow for very large sizes.
      if (pixelData.Length < (long)pixelHeight * pixelWidth)
      {
        throw new ArgumentOutOfRangeException(pixelWidth > pixelHeight ? "pixelHeight" : "pixelWidth");
      }
      _pixelWidth = pixelWidth;
      _pixelHeight = pixelHeight;
      // The array is pinned for the lifetime of this object, so the raw pointer stays valid.
      // Writes go straight into the caller's array.
      _dataHandle = GCHandle.Alloc(pixelData, GCHandleType.Pinned);
      _dataPtr = (byte*)_dataHandle.AddrOfPinnedObject();
      _pinned = true;
      _transparencyMask = transparencyMask;
      _whiteIsZero = whiteIsZero;
      _dpiX = dpiX;
      _dpiY = dpiY;
      _innerID = Interlocked.Increment(ref _idCounter);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GrayscaleBitmap"/> that uses the specified gray data,
    /// width and height.
    /// </summary>
    /// <param name="pixelData">The byte array to use as the gray data.</param>
    /// <param name="pixelWidth"> The width of the bitmap. </param>
    /// <param name="pixelHeight"> The height of the bitmap. </param>
    /// <param name="transparencyMask">Whether it will be used as a transparency mask.</param>
    /// <param name="whiteIsZero">Whether zero(0) means white.</param>
    /// <param name="dpiX">The resolution of the bitmap in the X direction.</param>
    /// <param name="dpiY">The resolution of the bitmap in the Y direction.</param>
    public unsafe GrayscaleBitmap(
      IntPtr pixelData, int pixelWidth, int pixelHeight, 
      bool transparencyMask = false, 
      bool whiteIsZero = false, 
      float dpiX = 96, 
      float dpiY = 96)
    {
      if (pixelData == IntPtr.Zero)
      {
        throw new ArgumentNullException("pixelData");
      }
      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Strings.ZeroImageSize);
      }
      _pixelWidth = pixelWidth;
      _pixelHeight = pixelHeight;
      // The caller keeps ownership of the memory and must keep it alive. Because _pinned is true
      // and there is no handle, Dispose frees nothing.
      _dataPtr = (byte*)pixelData;
      _pinned = true;
      _transparencyMask = transparencyMask;
      _whiteIsZero = whiteIsZero;
      _dpiX = dpiX;
      _dpiY = dpiY;
      _innerID = Interlocked.Increment(ref _idCounter);
    }

    /// <summary>
    /// Disposes the bitmap.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="GrayscaleBitmap"/>.
    /// </summary>
    ~GrayscaleBitmap()
    {
      Dispose(false);
    }

    /// <summary>
    /// Disposes the bitmap.
    /// </summary>
    /// <param name="disposing">whether it is disposing or finalizing.</param>
    protected virtual unsafe void Dispose(bool disposing)
    {
      // Clearing _dataPtr makes Dispose safe to call more than once and marks the bitmap as
      // disposed.
      if (_dataPtr != null)
      {
        // Only the buffer created by AllocHGlobal is freed. A pinned array is only unpinned, and
        // memory passed in as a pointer is left alone.
        if (!_pinned)
        {
          Marshal.FreeHGlobal(new IntPtr(_dataPtr));
        }
        else if (_dataHandle.IsAllocated)
        {
          _dataHandle.Free();
        }
        _dataPtr = null;
      }
    }

    /// <summary>
    /// Gets whether it has been disposed.
    /// </summary>
    public unsafe bool IsDisposed
    {
      get { return _dataPtr == null; }
    }

    unsafe bool IImage.Disposed
    {
      get { return _dataPtr == null; }
    }

    int IImage.Width
    {
      get { return _pixelWidth; }
    }

    int IImage.Height
    {
      get { return _pixelHeight; }
    }

    float IImage.HorizontalResolution
    {
      get { return _dpiX; }
    }

    float IImage.VerticalResolution
    {
      get { return _dpiY; }
    }

    GcBitmap IImage.ToGcBitmap(out bool disposeAfterUse)
    {
      // The result is always a new GcBitmap, so the caller owns it and must dispose of it.
      disposeAfterUse = true;
      var bitmap = new GcBitmap();
      ToGcBitmap(bitmap, false);
      return bitmap;
    }

    /// <summary>Gets the InnerId of the <see cref="GrayscaleBitmap"/>. </summary>
    /// <remarks>
    /// <para>
    /// InnerId is a unique number given to a GrayscaleBitmap instance that it keeps while its lifetime.
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int InnerID
    {
      get { return _innerID; }
    }

    /// <summary>
    /// Gets the width of the bitmap in pixels.
    /// </summary>
    public int PixelWidth { get { return _pixelWidth; } }
    /// <summary>
    /// Gets the height of the bitmap in pixels.
    /// </summary>
    public int PixelHeight { get { return _pixelHeight; } }
    /// <summary>
    /// Gets or sets whether it is used as a transparency mask.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If the mask is used as a transparency mask,
    /// the black part of it is rendered semi-transparent or transparent,
    /// and the white part is rendered opaque.
    /// </para>
    /// <para>
    /// If the mask is not used as a transparency mask,
    /// it is rendered as defined in the DeviceGray colorspace unless it has ICCProfile data.
    /// </para>
    /// </remarks>
    public bool TransparencyMask
    {
      get { return _transparencyMask; }
      set { _transparencyMask = value; }
    }

    /// <summary>
    /// Gets or sets whether zero(0) means white when it is interpreted as a gray color.
    /// </summary>
    public bool WhiteIsZero
    {
      get { return _whiteIsZero; }
      set { _whiteIsZero = value; }
    }

    /// <summary>
    /// Gets or sets IccProfile data attached to this bitmap.
    /// </summary>
    public byte[] IccProfileData
    {
      get { return _iccProfileData; }
      set { _iccProfileData = value; }
    }

    /// <summary>
    /// Gets or sets a gray pixel of the bitmap with the specified coordinates.
    /// </summary>
    /// <param name="x">The X coordinate of the pixel.</param>
    /// <param name="y">The Y coordinate of the pixel.</param>
    /// <returns>A gray pixel.</returns>
    /// <remarks>
    /// <para>
    /// The getter returns 0 and the setter doesn't write anything to the bitmap
    /// if the coordinates are outside of the bitmap.
    /// </para>
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public unsafe int this[int x, int y]
    {
      get
      {
        // The unsigned casts turn negative coordinates into large values, so one comparison per
        // axis checks both limits.
        if ((uint)x >= (uint)_pixelWidth || (uint)y >= (uint)_pixelHeight)
        {
          return 0;
        }
        return _dataPtr[_pixelWidth * y + x];
      }
      set
      {
        if ((uint)x >= (uint)_pixelWidth || (uint)y >= (uint)_pixelHeight)
        {
          return;
        }
        // The value is cut to its low 8 bits, so 256 is stored as 0. It is not clamped.
        _dataPtr[_pixelWidth * y + x] = (byte)value;
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal unsafe byte* GetScanLine(int y)
    {
      // No bounds check is made. y must be in [0, PixelHeight), and the row spans PixelWidth bytes
      // with no padding.
      return _dataPtr + _pixelWidth * y;

    }

    /// <summary>
    /// Gets the resolution of the bitmap in the X direction.
    /// </summary>
    public float DpiX
    {
      get { return _dpiX; }
    }

    /// <summary>
    /// Gets the resolution of the bitmap in the Y direction
    /// </summary>
    public float DpiY
    {
      get { return _dpiY; }
    }

    /// <summary>
    /// Gets address of the pixel buffer.
    /// </summary>
    /// <remarks>
    /// Use with care.
    /// </remarks>
    public unsafe IntPtr RawData
    {
      get { return new IntPtr(_dataPtr); }
    }

    internal unsafe byte* DataPtr
    {
        get { return _dataPtr; }
    }

    /// <summary>
    /// Converts the bitmap to an instance of <see cref="GcBitmap"/>.
    /// </summary>
    /// <returns>The converted bitmap.</returns>
    public GcBitmap ToGcBitmap()
    {
      var bitmap = new GcBitmap();
      ToGcBitmap(bitmap, true);
      return bitmap;
    }

    /// <summary>
    /// Converts the bitmap to an instance of <see cref="GcBitmap"/>.
    /// </summary>
    /// <param name="bmp">The converted bitmap.</param>
    /// <param name="cloneExif">Not used.</param>
    public unsafe void ToGcBitmap(GcBitmap bmp, bool cloneExif)
    {
      if (bmp == null)
      {
        throw new ArgumentNullException("bmp");
      }
      // The fourth argument is the negation of _transparencyMask, so a transparency mask gives a
      // bitmap with per-pixel alpha, and a plain gray image gives an opaque one.
      bmp.CreateImage(_pixelWidth, _pixelHeight, !_transparencyMask, _dpiX, _dpiY);
      bmp.IccProfileData = _iccProfileData;
      var srcPtr = _dataPtr;
      var dstPtr = bmp.DataPtr;
      // Rows have no padding in either buffer, so the pixels are converted as one run of
      // width*height elements.
      int len = _pixelWidth * _pixelHeight;
      if (_transparencyMask)
      {
        // The gray value becomes alpha over a fixed colour: white normally, or black when
        // WhiteIsZero. Example: gray 0x80 gives 0x80FFFFFF.
        uint rgbBase = (uint)(_whiteIsZero ? 0 : 0xffffff);
        // Unroll the loop by 8.
        while (len >= 8)
        {
          *dstPtr = (uint)*srcPtr << 24 | rgbBase;
          dstPtr[1] = (uint)srcPtr[1] << 24 | rgbBase;
          dstPtr[2] = (uint)srcPtr[2] << 24 | rgbBase;
          dstPtr[3] = (uint)srcPtr[3] << 24 | rgbBase;
          dstPtr[4] = (uint)srcPtr[4] << 24 | rgbBase;
          dstPtr[5] = (uint)srcPtr[5] << 24 | rgbBase;
          dstPtr[6] = (uint)srcPtr[6] << 24 | rgbBase;
          dstPtr[7] = (uint)srcPtr[7] << 24 | rgbBase;
          srcPtr += 8; dstPtr += 8;
          len -= 8;
        }
        while (len > 0)
        {
          *dstPtr = (uint)*srcPtr << 24 | rgbBase;
          srcPtr++; dstPtr++;
          --len;
        }
      }
      else
      {
        uint[] gray2Color = GrayToColor;
        // With WhiteIsZero the value is inverted before lookup, so 0 becomes opaque white
        // (0xFFFFFFFF).
        if (_whiteIsZero)
        {
          // Unroll the loop by 8.
          while (len >= 8)
          {
            *dstPtr = gray2Color[255 - *srcPtr];
            dstPtr[1] = gray2Color[255 - srcPtr[1]];
            dstPtr[2] = gray2Color[255 - srcPtr[2]];
            dstPtr[3] = gray2Color[255 - srcPtr[3]];
            dstPtr[4] = gray2Color[255 - srcPtr[4]];
            dstPtr[5] = gray2Color[255 - srcPtr[5]];
            dstPtr[6] = gray2Color[255 - srcPtr[6]];
            dstPtr[7] = gray2Color[255 - srcPtr[7]];
            srcPtr += 8; dstPtr += 8;
            len -= 8;
          }
          while (len > 0)
          {
            *dstPtr = gray2Color[255 - *srcPtr];
            srcPtr++; dstPtr++;
            --len;
          }
        }
        else
        {
          // Unroll the loop by 8.
          while (len >= 8)
          {
            *dstPtr = gray2Color[*srcPtr];
            dstPtr[1] = gray2Color[srcPtr[1]];
            dstPtr[2] = gray2Color[srcPtr[2]];
            dstPtr[3] = gray2Color[srcPtr[3]];
            dstPtr[4] = gray2Color[srcPtr[4]];
            dstPtr[5] = gray2Color[srcPtr[5]];
            dstPtr[6] = gray2Color[srcPtr[6]];
            dstPtr[7] = gray2Color[srcPtr[7]];
            srcPtr += 8; dstPtr += 8;
            len -= 8;
          }
          while (len > 0)
          {
            *dstPtr = gray2Color[*srcPtr];
            srcPtr++; dstPtr++;
            --len;
          }
        }
      }
    }

    /// <summary>
    /// Sets the resolution of the bitmap.
    /// </summary>
    /// <param name="dpi">the resolution of the bitmap in the X direction and Y direction.</param>
    public void SetDpi(float dpi)
    {
      SetDpi(dpi, dpi);
    }

    /// <summary>
    /// Sets the resolution of the bitmap.
    /// </summary>
    /// <param name="dpiX">the resolution of the bitmap in the X direction.</param>
    /// <param name="dpiY">the resolution of the bitmap in the Y direction</param>
    public void SetDpi(float dpiX, float dpiY)
    {
      _dpiX = dpiX;
      _dpiY = dpiY;
    }

    /// <summary>
    /// Sets all pixel values of the bitmap to the value specified.
    /// </summary>
    /// <param name="value">A byte value to fill the bitmap with.</param>
    public unsafe void Clear(int value)
    {
      U.FillMem(_dataPtr, _pixelWidth * _pixelHeight, (byte)value);
    }

    /// <summary>
    /// Clones the bitmap.
    /// </summary>
    /// <returns>A clone of the bitmap.</returns>
    public unsafe GrayscaleBitmap Clone()
    {
      GrayscaleBitmap clonedBitmap = new GrayscaleBitmap(_pixelWidth, _pixelHeight, _transparencyMask, _whiteIsZero, _dpiX, _dpiY);
      // The clone gets its own unmanaged buffer even when the source is pinned or external. The
      // ICC array is shared, not copied.
      U.CopyAlignedMem(_dataPtr, clonedBitmap._dataPtr, _pixelWidth * _pixelHeight);
      clonedBitmap._iccProfileData = _iccProfileData;
      return clonedBitmap;
    }

    #region Gray2Color Conversion Table
    // The table to convert a gray value to 0xAARRGGBB value.
    private static readonly uint[] GrayToColor;

    static GrayscaleBitmap()
    {
      // Create a table to convert a gray value to 0xAARRGGBB value.
      GrayToColor = new uint[256];
      for (uint i = 0; i < 256; ++i)
      {
        // Example: 0x40 gives 0xFF404040, opaque, with equal R, G and B.
        GrayToColor[i] = i << 16 | i << 8 | i | 0xff000000;
      }
    }
    #endregion Gray2Color Conversion Table
  }
}

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Imaging
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

  /// <summary>
  /// Bilevel image, 1 bit per pixel.
  /// </summary>
  internal unsafe class BilevelBitmap:
#if !PdfSharp
    IImage, 
#endif
    IDisposable
  {
    //need to do ID this way because its used not in the drawing but in this class,
    //and the drawing can't "manage" it
    private static int _idCounter;
    private readonly int _innerID;

    private byte* _dataPtr;

    private GCHandle _dataHandle;
    private byte[] _iccProfileData;

    private readonly int _pixelWidth;
    private readonly int _pixelHeight;
    private readonly int _scanLineLength;
    private float _dpiX, _dpiY;
    private readonly bool _pinned;
    
    public BilevelBitmap(int pixelWidth, int pixelHeight, bool lowerBitsFirst = false,
      bool transparencyMask = false, bool whiteIsZero = false, float dpiX = 96, float dpiY = 96)
    {
      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Localization.Strings.ZeroImageSize);
      }

      _scanLineLength = (pixelWidth + 7) >> 3;
      _pixelWidth = pixelWidth;
      _pixelHeight = pixelHeight;
      _dataPtr = (byte*)(void*)Marshal.AllocHGlobal(checked(_scanLineLength * pixelHeight));
      _lowerBitsFirst = lowerBitsFirst;
      _transparencyMask = transparencyMask;
      _whiteIsZero = whiteIsZero;
      _dpiX = dpiX;
      _dpiY = dpiY;
      _innerID = System.Threading.Interlocked.Increment(ref _idCounter);
    }

    /// <param name="pixelData">Bytes with pixel data. Each scan line must end on the byte boundary.</param>
    /// <param name="pixelWidth">Image width in pixels</param>
    /// <param name="pixelHeight">Image height in pixels</param>
    /// <param name="lowerBitsFirst">[I/O parameter] when true, lower bits of the pixel byte come first. False by default.</param>
    /// <param name="transparencyMask">When true, gray value 0 (black) means transparent color.</param>
    /// <param name="whiteIsZero">When true, gray value 0 (black) is converted to white.</param>
    /// <param name="dpiX">Horizontal resolution of the image in DPI, 96 by default.</param>
    /// <param name="dpiY">Vertical resolution of the image in DPI, 96 by default.</param>
    public BilevelBitmap(byte[] pixelData, int pixelWidth, int pixelHeight, bool lowerBitsFirst = false,
      bool transparencyMask = false, bool whiteIsZero = false, float dpiX = 96, float dpiY = 96)
    {
      if (pixelData == null)
      {
        throw new ArgumentNullException(nameof(pixelData));
      }

      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Localization.Strings.ZeroImageSize);
      }

      _scanLineLength = (pixelWidth + 7) >> 3;
      if (pixelData.Length < (long)pixelHeight * _scanLineLength)
      {
        throw new ArgumentOutOfRangeException(pixelWidth <= pixelHeight ? "pixelHeight" : "pixelWidth");
      }

      _pixelWidth = pixelWidth;
      _pixelHeight = pixelHeight;
      _dataHandle = GCHandle.Alloc(pixelData, GCHandleType.Pinned);
      _dataPtr = (byte*)(void*)_dataHandle.AddrOfPinnedObject();
      _pinned = true;
      _lowerBitsFirst = lowerBitsFirst;
      _transparencyMask = transparencyMask;
      _whiteIsZero = whiteIsZero;
      _dpiX = dpiX;
      _dpiY = dpiY;
      _innerID = System.Threading.Interlocked.Increment(ref _idCounter);
      
    }

    public BilevelBitmap(IntPtr pixelData, int pixelWidth, int pixelHeight, bool lowerBitsFirst= false,
      bool transparencyMask=false, bool whiteIsZero=false, float dpiX = 96, float dpiY = 96)
    {
      if (pixelData == IntPtr.Zero)
      {
        throw new ArgumentNullException(nameof(pixelData));
      }

      if (pixelWidth <= 0 || pixelHeight <= 0)
      {
        throw new Exception(Localization.Strings.ZeroImageSize);
      }

      _scanLineLength = (pixelWidth + 7)>>3;
      _pixelWidth = pixelWidth;
      _pixelHeight = pixelHeight;
      _dataPtr = (byte*)(void*)pixelData;
      _pinned = true;
      _lowerBitsFirst = lowerBitsFirst;
      _transparencyMask = transparencyMask;
      _whiteIsZero = whiteIsZero;
      _dpiX = dpiX;
      _dpiY = dpiY;
      _innerID = System.Threading.Interlocked.Increment(ref _idCounter);
    }
#region IDisposable Members

    /// <summary>
    /// Releases unmanaged resources held by this class instance.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~BilevelBitmap()
    {
      Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (_dataPtr != null)
      {
        if (!_pinned)
        {
           Marshal.FreeHGlobal(new IntPtr(_dataPtr));
        }
        else
        {
          if (_dataHandle.IsAllocated)
          {
            _dataHandle.Free();
          }          
        }
        _dataPtr = null;
      }
    }

    /// <summary>
    /// Returns true when this instance has been disposed.
    /// </summary>
    public bool IsDisposed
    {
      get { return _dataPtr == null; }
    }
#if !PdfSharp
    bool IImage.Disposed => _dataPtr == null;

    int IImage.Width => _pixelWidth;

    int IImage.Height => _pixelHeight;

    float IImage.HorizontalResolution => _dpiX;

    float IImage.VerticalResolution => _dpiY;

    GcBitmap IImage.ToGcBitmap(out bool disposeAfterUse)
    {
      disposeAfterUse = true;
      GcBitmap result = new GcBitmap();
      ToGcBitmap(result, false);
      return result;
    }
#endif

#endregion
    /// <summary>
    /// For internal use by the drawing framework.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int InnerID
    {
      get { return _innerID; }
    }

    /// <summary>
    /// Returns the width of the bitmap in pixels.
    /// </summary>
    public int PixelWidth
    {
      get { return _pixelWidth; }
    }

    /// <summary>
    /// Returns the height of the bitmap in pixels.
    /// </summary>
    public int PixelHeight
    {
      get { return _pixelHeight; }
    }

    /// <summary>
    /// Returns the number of bytes in a single scan line of the image.
    /// Each scan line of the image begins from a byte boundary; if the
    /// <see cref="PixelWidth"/> isn't a multiple of 8, the last several
    /// bits in the last byte of each scan line, are undefined.
    /// 
    /// For historical reasons, the padding bits not actually padding,
    /// the attempt to use them causes undefined behavior.
    /// 
    /// </summary>
    public int ScanLineLength
    {
      get { return _scanLineLength; }
    }

    private bool _lowerBitsFirst;

    /// <summary>
    /// Gets or sets the order of bits in the scan line byte.
    /// When true, the lower bits come first, otherwise the higher
    /// bits come first.
    /// </summary>
    public bool LowerBitsFirst
    {
      get { return _lowerBitsFirst; }
      set
      {
        if (_lowerBitsFirst != value)
        {
          _lowerBitsFirst = value;
          U.ReverseByteBits(_dataPtr, _pixelHeight*_scanLineLength);
        }
      }
    }

    private bool _transparencyMask;

    /// <summary>
    /// Gets or sets the way the bitmap is interpreted when being drawn/converted to
    /// <see cref="GcBitmap"/>.
    /// When True, zero bits mean transparent and one bits mean opaque; the opaque color
    /// is white if the value of <see cref="WhiteIsZero"/> is False, and black if it is True.
    /// </summary>
    public bool TransparencyMask
    {
      get { return _transparencyMask; }
      set { _transparencyMask = value; }
    }

    private bool _whiteIsZero;

    /// <summary>
    /// Gets or sets the way the bitmap is interpreted when being drawn/converted to
    /// <see cref="GcBitmap"/>.
    /// When False, zero bits mean black and one bits mean white; when True, zero bits mean
    /// white and one bits mean black. If <c><see cref="TransparencyMask"/></c> is True,
    /// zero bits mean transparent in both cases.
    /// </summary>
    public bool WhiteIsZero
    {
      get { return _whiteIsZero; }
      set { _whiteIsZero = value; }
    }

    public byte[] IccProfileData { get => _iccProfileData; set => _iccProfileData = value; }

    /// <summary>
    /// Returns or sets the pixel at coordinates x, y.
    /// </summary>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public bool this[int x, int y]
    {
      get
      {
        var scanLine = _dataPtr + (_scanLineLength * y);
        var value = scanLine[x >> 3];
        x &= 7;
        if (!_lowerBitsFirst)
        {
          x = 7 - x;
        }
        return (value & (1<<x)) != 0;
      }

      set
      {
        var scanLine = _dataPtr + _scanLineLength * y;
        uint bits = scanLine[x >> 3];
        if (_lowerBitsFirst)
        {
          if (!value)
          {
            bits &= ~(1U << (x & 7));
          }
          else
          {
            bits |= (1U << (x & 7));
          }
        }
        else
        {
          if (!value)
          {
            bits &= ~(1U << (7 - (x & 7)));
          }
          else
          {
            bits |= (1U << (7 - (x & 7)));
          }
        }
        scanLine[x >> 3] = (byte)bits;
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal byte* GetScanLine(int y)
    {
      return _dataPtr + _scanLineLength * y;
    }

    /// <summary>
    /// Horizontal resolution of the image in dots per inch.
    /// </summary>
    public float DpiX
    {
      get { return _dpiX; }
    }


    /// <summary>
    /// Vertical resolution of the image in dots per inch.
    /// </summary>
    public float DpiY
    {
      get { return _dpiY; }
    }

    /// <summary>
    /// Pointer to the raw data of this bitmap.
    /// </summary>
    public IntPtr RawData
    {
      get { return new IntPtr(_dataPtr); }
    }

    internal byte* DataPtr
    {
      get { return _dataPtr; }
    }

    /// <summary>
    /// Creates a full-color bitmap from this one.
    /// </summary>
    /// <returns>New instance of <see cref="GcBitmap"/>.</returns>
    public GcBitmap ToGcBitmap()
    {
      GcBitmap result = new GcBitmap();
      ToGcBitmap(result, true);
      return result;
    }

    /// <summary>
    /// Fills the provided instance of GcBitmap with the pixel data.
    /// </summary>
    /// <param name="bmp">GcBitmap instance to fill with pixel data.</param>
    public void ToGcBitmap(GcBitmap bmp, bool cloneExif)
    {
      if (bmp == null)
      {
        throw new ArgumentNullException(nameof(bmp));
      }

      var w = _pixelWidth;
      var h = _pixelHeight;

      bmp.CreateImage(w, h, !_transparencyMask, _dpiX, _dpiY);
      bmp.IccProfileData = _iccProfileData;

      uint color0, color1;

      if (_transparencyMask)
      {
        if (!_whiteIsZero)
        {
          color0 = 0x00ffffff;
          color1 = 0xffffffff;
        }
        else
        {
          color0 = 0x00000000;
          color1 = 0xff000000;
        }
      }
      else
      {
        if (!_whiteIsZero)
        {
          color0 = 0xff000000;
          color1 = 0xffffffff;
        }
        else
        {
          color0 = 0xffffffff;
          color1 = 0xff000000;
        }
      }

      var src = _dataPtr;
      var dest = bmp.DataPtr;
      if (_lowerBitsFirst)
      {
        for (var y = 0; y < h; ++y)
        {
          var x = w;
          while (x >= 8)
          {
            var value = *src++;
            *dest = (value & 0x01) != 0 ? color1 : color0;
            dest[1] = (value & 0x02) != 0 ? color1 : color0;
            dest[2] = (value & 0x04) != 0 ? color1 : color0;
            dest[3] = (value & 0x08) != 0 ? color1 : color0;
            dest[4] = (value & 0x10) != 0 ? color1 : color0;
            dest[5] = (value & 0x20) != 0 ? color1 : color0;
            dest[6] = (value & 0x40) != 0 ? color1 : color0;
            dest[7] = (value & 0x80) != 0 ? color1 : color0;

            dest += 8;
            x -= 8;
          }
          if (x > 0)
          {
            var lastValue = *src++;
            for (int i = 0; i < x; ++i)
            {
              dest[i] = ((lastValue & (1<<i)) != 0) ? color1 : color0;
            }
            dest += x;
          }
        }
        return;
      }

      // higher bit first
      for (var y = 0; y < h; ++y)
      {
        var x = w;
        while (x >= 8)
        {
          var value = *src++;
          *dest = (value & 0x80) != 0 ? color1 : color0;
          dest[1] = (value & 0x40) != 0 ? color1 : color0;
          dest[2] = (value & 0x20) != 0 ? color1 : color0;
          dest[3] = (value & 0x10) != 0 ? color1 : color0;
          dest[4] = (value & 0x08) != 0 ? color1 : color0;
          dest[5] = (value & 0x04) != 0 ? color1 : color0;
          dest[6] = (value & 0x02) != 0 ? color1 : color0;
          dest[7] = (value & 0x01) != 0 ? color1 : color0;

          dest += 8;
          x -= 8;
        }
        if (x > 0)
        {
          var lastValue = *src++;
          for (int i = 0; i < x; ++i)
          {
            dest[i] = ((lastValue & (1 << (7 - i))) != 0) ? color1 : color0;
          }
          dest += x;
        }
      }
    }

    /// <summary>
    /// Sets the same values for <see cref="DpiX"/> and <see cref="DpiY"/> members.
    /// </summary>
    /// <param name="dpi">Value in dots/inch.</param>
    public void SetDpi(float dpi)
    {
      SetDpi(dpi, dpi);
    }

    public void SetDpi(float dpiX, float dpiY)
    {
      _dpiX = dpiX;
      _dpiY = dpiY;
    }

    /// <summary>
    /// Inverts all the pixels in the image.
    /// </summary>
    public void InvertColors()
    {
      U.InvertBytes(_dataPtr, _scanLineLength*_pixelHeight);
    }

    /// <summary>
    /// Sets all pixels in the bitmap to the specified value.
    /// </summary>
    /// <param name="value">The new value of all pixels.</param>
    public void Clear(bool value)
    {
      U.FillMem(_dataPtr, _scanLineLength*_pixelHeight, value ? (byte)0xff : (byte)0x00);
    }

    /// <summary>
    /// Creates and returns a deep copy of this image.
    /// </summary>
    public BilevelBitmap Clone()
    {
      var result = new BilevelBitmap(_pixelWidth, _pixelHeight, _lowerBitsFirst,
        _transparencyMask, _whiteIsZero, _dpiX, _dpiY);

      U.CopyAlignedMem(_dataPtr, result._dataPtr, _scanLineLength * _pixelHeight);
      result._iccProfileData = _iccProfileData;
      return result;
    }
  }
}

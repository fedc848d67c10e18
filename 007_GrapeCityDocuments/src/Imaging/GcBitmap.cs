using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Localization;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Represents an image that uses 4-byte (32 bits) per pixel data organized in RGBA format.
    /// </summary>
    internal class GcBitmap : IImage, IDisposable
    {
        /// <summary>
        /// Shared by all instances; Interlocked keeps the IDs distinct when bitmaps are created on
        /// several threads.
        /// </summary>
        static int _idCounter;

        /// <summary>
        /// Points either to unmanaged memory owned by this instance or, when _pinned is set, to
        /// memory supplied by the caller.
        /// </summary>
        unsafe uint* _dataPtr;
        GCHandle _dataHandle;
        byte[] _iccProfileData;
        int _pixelWidth;
        int _pixelHeight;
        float _dpiX;
        float _dpiY;
        readonly int _innerID;
        /// <summary>
        /// True for caller-supplied buffers: a pinned managed array is freed through the handle, a
        /// raw pointer is never freed here.
        /// </summary>
        bool _pinned;
        bool _disposed;
        bool _premultiplied;
        bool _opaque;

        /// <summary>
        /// Initialize a new empty instance of the GcBitmap class.
        /// </summary>
        public GcBitmap()
        {
            _innerID = Interlocked.Increment(ref _idCounter);
        }

        /// <summary>
        /// Initialize a new instance of the GcBitmap class with specified dimensions.
        /// </summary>
        /// <param name="pixelWidth">Width of the image, in pixels.</param>
        /// <param name="pixelHeight">Height of the image, in pixels.</param>
        /// <param name="opaque">Specifies if the image is opaque or contains alpha values</param>
        /// <param name="dpiX">Horizontal resolution, in dots per inch.</param>
        /// <param name="dpiY">Vertical resolution, in dots per inch.</param>
        /// <remarks>The underlying pixel buffer is left uninitialized, for better performance.</remarks>
        public GcBitmap(int pixelWidth, int pixelHeight, bool opaque, float dpiX = 96, float dpiY = 96)
        {
            CreateImage(pixelWidth, pixelHeight, opaque, dpiX, dpiY);
            _innerID = Interlocked.Increment(ref _idCounter);
        }

        /// <summary>
        /// Initialize a new instance of the GcBitmap class with specified dimensions and pixel color values.
        /// </summary>
        /// <param name="pixelData">The array of pixel values that represent the color of each pixel in the image.</param>
        /// <param name="pixelWidth">Width of the image, in pixels.</param>
        /// <param name="pixelHeight">Height of the image, in pixels.</param>
        /// <param name="opaque">Specifies if the image is opaque or contains alpha values</param>
        /// <param name="premultiplied">True if the data in the pixelData buffer is in Premultiplied format;
        /// otherwise false.</param>            
        /// <param name="dpiX">Horizontal resolution, in dots per inch.</param>
        /// <param name="dpiY">Vertical resolution, in dots per inch.</param>
        /// <remarks>This constructor doesn't copy image data from <paramref name="pixelData"/>, the class
        /// defined by this instance will share the same memory allocation. Be careful when manually modifying
        /// contents of <paramref name="pixelData"/> after it has been set. Any data that needs to be modified
        /// should be cloned first.</remarks>
        public GcBitmap(uint[] pixelData, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96, float dpiY = 96)
        {
            CreateImage(pixelData, pixelWidth, pixelHeight, opaque, premultiplied, dpiX, dpiY);
            _innerID = Interlocked.Increment(ref _idCounter);
        }

        /// <summary>
        /// Initialize a new instance of the GcBitmap class with specified dimensions.
        /// </summary>
        /// <param name="pixelData">The array of pixel values that represent the color of each pixel in the image.</param>
        /// <param name="pixelWidth">Width of the image, in pixels.</param>
        /// <param name="pixelHeight">Height of the image, in pixels.</param>
        /// <param name="opaque">Specifies if the image is opaque or contains alpha values</param>
        /// <param name="premultiplied">True if the data in the pixelData buffer is in Premultiplied format;
        /// otherwise false.</param>            
        /// <param name="dpiX">Horizontal resolution, in dots per inch.</param>
        /// <param name="dpiY">Vertical resolution, in dots per inch.</param>
        /// <remarks>This constructor doesn't copy image data from <paramref name="pixelData"/>, the class
        /// defined by this instance will share the same memory allocation. Be careful when manually modifying
        /// contents of <paramref name="pixelData"/> after it has been set. Any data that needs to be modified
        /// should be cloned first.</remarks>
        public GcBitmap(IntPtr pixelData, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96, float dpiY = 96)
        {
            CreateImage(pixelData, pixelWidth, pixelHeight, opaque, premultiplied, dpiX, dpiY);
            _innerID = Interlocked.Increment(ref _idCounter);
        }

        /// <summary>
        /// Dispose all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources before the object is reclaimed by GC.
        /// </summary>
        ~GcBitmap()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose all resources used by this instance.
        /// </summary>
        /// <param name="disposing">Indicate whether to disposing managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only unmanaged memory and the pin handle are released, so the same path serves both
            // the finalizer and Dispose.
            DiscardImage();
            _disposed = true;
        }

        /// <summary>Gets value that indicates whether this instance is disposed or not.</summary>
        public bool IsDisposed
        {
            get { return _disposed; }
        }

        #region IImage Members

        /// <summary>
        /// Reports true for an instance that simply has no image yet, not only after disposal.
        /// </summary>
        unsafe bool IImage.Disposed => _dataPtr == null;

        int IImage.Width => _pixelWidth;

        int IImage.Height => _pixelHeight;

        float IImage.HorizontalResolution => _dpiX;

        float IImage.VerticalResolution => _dpiY;

        unsafe GcBitmap IImage.ToGcBitmap(out bool disposeAfterUse)
        {
            if (_dataPtr == null)
                throw new System.Exception(Strings.ImageRequired);
            disposeAfterUse = false;
            return this;
        }

        #endregion

        /// <summary>
        /// Get a unique integer ID. Used as a key by other implementations.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int InnerID
        {
            get { return _innerID; }
        }

        /// <summary>Gets a value that indicates if this instance contains a valid image data.</summary>
        public unsafe bool HasImage
        {
            get { return _dataPtr != null; }
        }

        /// <summary>Gets the width of the underlying image, in pixels.</summary>
        public int PixelWidth
        {
            get
            {
                return _pixelWidth;
            }
        }

        /// <summary>Gets the height of the underlying image, in pixels.</summary>
        public int PixelHeight
        {
            get
            {
                return _pixelHeight;
            }
        }

        /// <summary>Gets the width of the image, measured in device-independent pixels
        /// at 96 logical DPI horizontal resolution.</summary>
        public float Width
        {
            get
            {
                // For example, 300 pixels at 144 DPI gives 200 device-independent pixels.
                return _pixelWidth * 96f / _dpiX;
            }
        }

        /// <summary>Gets the height of the image, measured in device-independent pixels
        /// at 96 logical DPI vertical resolution.</summary>
        public float Height
        {
            get
            {
                return _pixelHeight * 96f / _dpiY;
            }
        }

        /// <summary>Gets horizontal resolution of the image, in dots per inch.</summary>
        public float DpiX
        {
            get
            {
                return _dpiX;
            }
        }
        /// <summary>Gets vertical resolution of the image, in dots per inch.</summary>
        public float DpiY
        {
            get
            {
                return _dpiY;
            }
        }

        /// <summary>Gets and sets a pixel value at the specific (x, y) coordinates.</summary>
        /// <remarks>No x and y value range checking or adjustment is performed.</remarks>
        /// <param name="x">The X coordinate of the pixel.</param>
        /// <param name="y">The Y coordinate of the pixel.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public unsafe uint this[int x, int y]
        {
            get
            {
                // The buffer is row-major with no row padding, so row y starts at y times the
                // width.
                return _dataPtr[_pixelWidth * y + x];
            }
            set
            {
                _dataPtr[_pixelWidth * y + x] = value;
            }
        }

        /// <summary>Gets and sets raw ICC profile data of the image.</summary>
        public byte[] IccProfileData
        {
            get
            {
                return _iccProfileData;
            }
            set
            {
                _iccProfileData = value;
            }
        }

        /// <summary>
        /// Returns the start of row y; rows are exactly PixelWidth pixels apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal unsafe uint* GetScanLine(int y)
        {
            return _dataPtr + (_pixelWidth * y);
        }

        /// <summary>
        /// Gets the point to the underlying pixel data buffer of the image.
        /// </summary>
        /// <remarks>The array is arranged according to <see cref="PixelWidth"/> and <see cref="PixelHeight"/>.
        /// Due to the distributed nature of GC objects it is possible that the underlying image may be garbage
        /// collected while the array is still alive. Make sure the image object remains accessible until
        /// the array is disposed.</remarks>
        public unsafe IntPtr RawData
        {
            get
            {
                return new IntPtr(_dataPtr);
            }
        }

        internal unsafe uint* DataPtr
        {
            get
            {
                return _dataPtr;
            }
        }

        /// <summary>Indicates if the underlying pixel data is in premultiplied format.</summary>
        /// <remarks>This value is initialized by the constructors and can be modified later as needed.</remarks>
        public bool Premultiplied
        {
            get { return _premultiplied; }
            set { _premultiplied = value; }
        }

        /// <summary>Specifies if the image is opaque or contains alpha values</summary>
        public bool Opaque
        {
            get
            {
                return _opaque;
            }
            set
            {
                _opaque = value;
            }
        }

        /// <summary>
        /// Initialize this instance with raw pixel data.
        /// </summary>
        /// <param name="pixelWidth">Width of the image, in pixels.</param>
        /// <param name="pixelHeight">Height of the image, in pixels.</param>
        /// <param name="opaque">Specifies if the image is opaque or contains alpha values</param>
        /// <param name="dpiX">Horizontal resolution, in dots per inch.</param>
        /// <param name="dpiY">Vertical resolution, in dots per inch.</param>
        /// <remarks>
        /// If the image already contains pixel data and the size matches the requested values
        /// the underlying image won't be re-allocated, so values of pixels will remain the same.
        /// If the image was initialized with a pixel data buffer provided by the caller
        /// the underlying pixel data buffer is discarded and a new one is allocated.
        /// This function does not release the underlying image data if the dimension match the requested values,
        /// use <see cref="DiscardImage"/> for this purpose. The underlying pixel data buffer is left uninitialized.
        /// </remarks>
        public unsafe void CreateImage(int pixelWidth, int pixelHeight, bool opaque, float dpiX = 96, float dpiY = 96)
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().ToString());
            if (pixelWidth <= 0 || pixelHeight <= 0)
                throw new System.Exception(Strings.ZeroImageSize);

            if (_dataPtr != null)
            {
                // A buffer supplied by the caller is never reused or resized here; it is released
                // and replaced with one allocated here.
                if (_pinned || (_pixelWidth * _pixelHeight != checked(pixelWidth * pixelHeight)))
                    DiscardImage();
            }
            if (_dataPtr == null)
                _dataPtr = (uint*)Marshal.AllocHGlobal(checked(pixelWidth * pixelHeight * 4));
            // A fresh or reused buffer is treated as straight alpha with no profile, whatever it
            // held before.
            _premultiplied = false;
            _iccProfileData = null;

            _pixelWidth = pixelWidth;
            _pixelHeight = pixelHeight;
            _opaque = opaque;
            _dpiX = dpiX;
            _dpiY = dpiY;
        }

        /// <summary>
        /// Initialize this instance to use the array provided by the caller.
        /// </summary>
        /// <param name="pixelData">pixel data buffer on which this instance will operate</param>
        /// <param name="pixelWidth">Width of the image, in pixels.</param>
        /// <param name="pixelHeight">Height of the image, in pixels.</param>
        /// <param name="opaque">Specifies if the image is opaque or contains alpha values</param>
        /// <param name="premultiplied">True if the data in the pixelData buffer is in Premultiplied format;
        /// otherwise false.</param>
        /// <param name="dpiX">Horizontal resolution, in dots per inch.</param>
        /// <param name="dpiY">Vertical resolution, in dots per inch.</param>
        /// <remarks>This function doesn't copy image data from <paramref name="pixelData"/>, the class
        /// defined by this instance will share the same memory allocation. Be careful when manually modifying
        /// contents of <paramref name="pixelData"/> after it has been set. Any data that needs to be modified
        /// should be cloned first.</remarks>
        public unsafe void CreateImage(uint[] pixelData, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96, float dpiY = 96)
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().ToString());
            if (pixelData == null)
                throw new ArgumentNullException("pixelData");
            if (pixelWidth <= 0 || pixelHeight <= 0)
                throw new System.Exception(Strings.ZeroImageSize);
            // The array may be longer than needed, but never shorter than width times height.
            if (pixelData.Length < (long)pixelHeight * pixelWidth)
            {
                string param;
                if (pixelWidth <= pixelHeight)
                    param = nameof(pixelHeight);
                else
                    param = nameof(pixelWidth);
                throw new ArgumentOutOfRangeException(param);
            }

            // The previous buffer is released before the new one is pinned, so no two pins are
            // held by this instance.
            DiscardImage();

            // Pinning stops the collector from moving the array while the raw pointer is in use;
            // the handle is freed in DiscardImage.
            _dataHandle = GCHandle.Alloc(pixelData, GCHandleType.Pinned);
            _dataPtr = (uint*)_dataHandle.AddrOfPinnedObject();
            _pinned = true;

            _pixelWidth = pixelWidth;
            _pixelHeight = pixelHeight;
            _opaque = opaque;
            _premultiplied = premultiplied;
            _dpiX = dpiX;
            _dpiY = dpiY;
        }

        /// <summary>
        /// Initialize this instance to use the array provided by the caller.
        /// </summary>
        /// <param name="pixelData">pixel data buffer on which this instance will operate</param>
        /// <param name="pixelWidth">Width of the image, in pixels.</param>
        /// <param name="pixelHeight">Height of the image, in pixels.</param>
        /// <param name="opaque">Specifies if the image is opaque or contains alpha values</param>
        /// <param name="premultiplied">True if the data in the pixelData buffer is in Premultiplied format;
        /// otherwise false.</param>
        /// <param name="dpiX">Horizontal resolution, in dots per inch.</param>
        /// <param name="dpiY">Vertical resolution, in dots per inch.</param>
        /// <remarks>This function doesn't copy image data from <paramref name="pixelData"/>, the class
        /// defined by this instance will share the same memory allocation. Be careful when manually modifying
        /// contents of <paramref name="pixelData"/> after it has been set. Any data that needs to be modified
        /// should be cloned first.</remarks>
        public unsafe void CreateImage(IntPtr pixelData, int pixelWidth, int pixelHeight, bool opaque, bool premultiplied = false, float dpiX = 96, float dpiY = 96)
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().ToString());
            if (pixelData == IntPtr.Zero)
                throw new ArgumentNullException("pixelData");
            if (pixelWidth <= 0 || pixelHeight <= 0)
                throw new System.Exception(Strings.ZeroImageSize);

            // The caller keeps ownership of this memory and must keep it alive for as long as this
            // instance uses it.
            DiscardImage();

            // No length check is possible here, so the caller must supply at least width times
            // height pixels.
            _dataPtr = (uint*)pixelData;
            _pinned = true;

            _pixelWidth = pixelWidth;
            _pixelHeight = pixelHeight;
            _opaque = opaque;
            _premultiplied = premultiplied;
            _dpiX = dpiX;
            _dpiY = dpiY;
        }

        /// <summary>
        /// Release the underlying pixel data buffer.
        /// </summary>
        public unsafe void DiscardImage()
        {
            if (_dataPtr != null)
            {
                if (!_pinned)
                    Marshal.FreeHGlobal(new IntPtr(_dataPtr));
                else
                {
                    if (_dataHandle.IsAllocated)
                        _dataHandle.Free();
                    _pinned = false;
                }
                _dataPtr = null;
                // Every property is reset together with the buffer, so an image without data
                // always reports zero size and resolution.
                _iccProfileData = null;

                _pixelWidth = 0;
                _pixelHeight = 0;
                _dpiX = 0;
                _dpiY = 0;
                _premultiplied = false;
                _opaque = false;
            }
        }

        /// <summary>
        /// Set the new DPI value for the image.
        /// </summary>
        /// <param name="dpi">New DPI value for the image.</param>
        /// <remarks>This function only changes the dpi value. It doesn't modify any pixel data.</remarks>
        public void SetDpi(float dpi)
        {
            SetDpi(dpi, dpi);
        }

        /// <summary>
        /// Set the new DPI values for the image.
        /// </summary>
        /// <param name="dpiX">Horizontal resolution, in dots per inch.</param>
        /// <param name="dpiY">Vertical resolution, in dots per inch.</param>
        /// <remarks>This function only changes the dpi values. It doesn't modify any pixel data.</remarks>
        public unsafe void SetDpi(float dpiX, float dpiY)
        {
            if (_dataPtr == null)
                throw new System.Exception(Strings.ImageRequired);

            _dpiX = dpiX;
            _dpiY = dpiY;
        }

        /// <summary>
        /// Create an independent copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public unsafe GcBitmap Clone()
        {
            if (_dataPtr == null)
                throw new System.Exception(Strings.ImageRequired);

            GcBitmap bm = new GcBitmap();
            bm.CreateImage(_pixelWidth, _pixelHeight, _opaque, _dpiX, _dpiY);
            // The copy is made through a buffer allocated here, so the clone is independent even
            // when the source wraps caller memory.
            U.CopyMem(_dataPtr, bm._dataPtr, _pixelWidth * _pixelHeight);
            // The profile array is shared between both images, not duplicated.
            bm._iccProfileData = _iccProfileData;
            bm._premultiplied = _premultiplied;

            return bm;
        }

        /// <summary>
        /// Returns a new GcBitmap instance which is a resized copy of this image.
        /// </summary>
        /// <param name="targetPixelWidth">The width of the resized image in pixels.</param>
        /// <param name="targetPixelHeight">The height of the resized image in pixels.</param>
        /// <param name="interpolationMode">The <see cref="InterpolationMode"/> used when resizing the image.</param>
        /// <param name="clipRect">An optional clipping rectangle in image pixel coordinates.</param>
        /// <returns>A newly created GcBitmap instance, which is a resized copy of the current GcBitmap.</returns>
        /// <remarks>The properties of the new image are same as the original image, except the new image's size 
        /// will be specified by <paramref name="targetPixelWidth"/> and <paramref name="targetPixelHeight"/>
        /// and also the ICC profile will also be copied from this image to the new image.
        /// The <paramref name="interpolationMode"/> parameter determines the method used to resize the image.
        /// This function resizes the image in pixels, not points.
        /// Note: The Premultiplied property of the new image is always set to the same value as the source image.
        /// Resizing a non-opaque image whose Premultiplied property is true is not supported.</remarks>

        public unsafe GcBitmap Resize(int targetPixelWidth, int targetPixelHeight, InterpolationMode interpolationMode = InterpolationMode.Linear, Rectangle? clipRect = null)
        {
            if (_dataPtr == null)
                throw new System.Exception(Strings.ImageRequired);
            // The resize maps handle alpha on straight colors, so premultiplied data with
            // transparency is rejected.
            if ((!_opaque) && _premultiplied)
                throw new System.Exception(Strings.PremultipliedNotSupported);

            int fromx, fromy, sourceWidth, sourceHeight;
            int width = _pixelWidth;
            int height = _pixelHeight;

            if (!clipRect.HasValue)
            {
                fromx = 0;
                fromy = 0;
                sourceWidth = width;
                sourceHeight = height;
            }
            else
            {
                var rc = clipRect.Value;
                fromx = rc.X;
                fromy = rc.Y;
                sourceWidth = rc.Width;
                sourceHeight = rc.Height;

                // The clip rectangle is clipped to the image; a negative origin shrinks the size
                // by the same amount, e.g. x -10 width 50 gives x 0 width 40.
                if (fromx < 0)
                {
                    sourceWidth += fromx;
                    fromx = 0;
                }
                if (fromy < 0)
                {
                    sourceHeight += fromy;
                    fromy = 0;
                }
                if (fromx + sourceWidth > width)
                    sourceWidth = width - fromx;
                if (fromy + sourceHeight > height)
                    sourceHeight = height - fromy;
            }
            if (sourceWidth <= 0 || sourceHeight <= 0)
                throw new System.Exception(Strings.ZeroSourceImageSize);
            var ret = new GcBitmap(targetPixelWidth, targetPixelHeight, _opaque, _dpiX, _dpiY);

            BaseResizeMap resizeMap = null;

            // The source pointer starts at the top-left pixel of the clip area, and the resize map
            // steps rows by the full image width.
            var pp = _dataPtr + (fromy * width + fromx);

            switch (interpolationMode)
            {
                case InterpolationMode.NearestNeighbor:
                    if (!_opaque)
                        resizeMap = new NeighborAlphaResizeMap(pp, width, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
                    else
                        resizeMap = new NeighborOpaqueResizeMap(pp, width, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
                    break;
                case InterpolationMode.Linear:
                    if (!_opaque)
                        resizeMap = new LinearAlphaResizeMap(pp, width, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
                    else
                        resizeMap = new LinearOpaqueResizeMap(pp, width, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
                    break;
                case InterpolationMode.Cubic:
                    if (!_opaque)
                        resizeMap = new CubicAlphaResizeMap(pp, width, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
                    else
                        resizeMap = new CubicOpaqueResizeMap(pp, width, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
                    break;
                case InterpolationMode.Downscale:
                    if (!_opaque)
                        resizeMap = new DownscaleAlphaResizeMap(pp, width, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
                    else
                        resizeMap = new DownscaleOpaqueResizeMap(pp, width, sourceWidth, sourceHeight, targetPixelWidth, targetPixelHeight);
                    break;
            }

            var dst = ret._dataPtr;
            for (int j = 0; j < targetPixelHeight; j++)
            {
                for (int i = 0; i < targetPixelWidth; i++)
                {
                    *dst = resizeMap.GetColor(i, j);
                    ++dst;
                }
            }

            ret._iccProfileData = _iccProfileData;
            ret._premultiplied = _premultiplied;

            return ret;
        }

        /// <summary>
        /// Converts the image data to premultiplied format (the alpha values are premixed with the pixel color
        /// values).
        /// </summary>
        /// <remarks>You shouldn't modify the image data directly, when it's in Premultiplied format,
        /// as it may be changed to non-premultiplied format by the image analysis / manipulation objects,
        /// that create their own internal copy of the image baed on the need.
        /// Conversion to premultiplied alpha may be necessary prior to saving the image, if the property
        /// <see cref="Premultiplied"/> is set to true.
        /// If the image is already in premultiplied format, calling this function may lead to
        /// undefined results.</remarks>

        public unsafe void ConvertToPremultipliedAlpha()
        {
            if (_dataPtr == null)
                throw new System.Exception(Strings.ImageRequired);
            U.ToPMA(_dataPtr, _pixelWidth * _pixelHeight);
            _premultiplied = true;
        }

        /// <summary>
        /// Converts the portion of the image data (specified by the clipping rectangle) to premultiplied
        /// format (the alpha values are premixed with the pixel color values).
        /// </summary>
        /// <param name="clipRect">The clipping rectangle.</param>
        /// <remarks>You shouldn't modify the image data directly, when it's in Premultiplied format,
        /// as it may be changed to non-premultiplied format by the image analysis / manipulation
        /// objects, that create their own internal copy of the image baed on the need.
        /// Conversion to premultiplied alpha may be necessary prior to saving the image, if the
        /// property <see cref="Premultiplied"/> is set to true. If the image is already in 
        /// premultiplied format, calling this function may lead to undefined results.</remarks>

        public unsafe void ConvertToPremultipliedAlpha(Rectangle clipRect)
        {
            if (_dataPtr == null)
                throw new System.Exception(Strings.ImageRequired);
            int fromx = clipRect.X;
            int fromy = clipRect.Y;
            int clipWidth = clipRect.Width;
            int clipHeight = clipRect.Height;

            int width = _pixelWidth;
            // The rectangle is clipped to the image in the same way as in Resize; an empty result
            // converts nothing.
            if (fromx < 0)
            {
                clipWidth += fromx;
                fromx = 0;
            }
            if (fromy < 0)
            {
                clipHeight += fromy;
                fromy = 0;
            }
            if (fromx + clipWidth > width)
                clipWidth = width - fromx;
            if (fromy + clipHeight > _pixelHeight)
                clipHeight = _pixelHeight - fromy;

            if (clipWidth > 0 && clipHeight > 0)
            {
                // A full-width region is one contiguous block, so it is converted in a single
                // call.
                if (clipWidth == width)
                    U.ToPMA(_dataPtr + (fromy * clipWidth), clipHeight * clipWidth);
                else
                {
                    var pp = _dataPtr + (fromy * width + fromx);
                    for (int i = 0; i < clipHeight; i++)
                    {
                        U.ToPMA(pp, clipWidth);
                        pp += width;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the image data from premultiplied format to non-premultiplied format (the alpha
        /// values are extracted from the pixel color values).
        /// </summary>
        /// <remarks>Using the image data in non-Premultiplied format is the default so this function
        /// is usually meant to be used when saving the image, if the property <see cref="Premultiplied"/>
        /// is set to true.
        /// If the image is already in non-premultiplied format, calling this function may lead to
        /// undefined results.</remarks>
        public unsafe void ConvertFromPremultipliedAlpha()
        {
            if (_dataPtr == null)
                throw new System.Exception(Strings.ImageRequired);
            U.FromPMA(_dataPtr, _pixelWidth * _pixelHeight);
            _premultiplied = false;
        }

        /// <summary>
        /// Converts the portion of the image data (specified by the clipping rectangle) from
        /// premultiplied format to non-premultiplied format (the alpha values are extracted
        /// from the pixel color values).
        /// </summary>
        /// <param name="clipRect">The clipping rectangle.</param>
        /// <remarks>Using the image data in non-premultiplied format is the default so this function
        /// is usually meant to be used when saving the image, if the property 
        /// <see cref="Premultiplied"/> is set to true.
        /// If the image is already in non-premultiplied format, calling this function may lead to 
        /// undefined results.</remarks>

        public unsafe void ConvertFromPremultipliedAlpha(Rectangle clipRect)
        {
            if (_dataPtr == null)
                throw new System.Exception(Strings.ImageRequired);
            int fromx = clipRect.X;
            int fromy = clipRect.Y;
            int clipWidth = clipRect.Width;
            int clipHeight = clipRect.Height;

            int width = _pixelWidth;
            if (fromx < 0)
            {
                clipWidth += fromx;
                fromx = 0;
            }
            if (fromy < 0)
            {
                clipHeight += fromy;
                fromy = 0;
            }
            if (fromx + clipWidth > width)
                clipWidth = width - fromx;
            if (fromy + clipHeight > _pixelHeight)
                clipHeight = _pixelHeight - fromy;

            if (clipWidth > 0 && clipHeight > 0)
            {
                // Same clipping and row stepping as the premultiply conversion above.
                if (clipWidth == width)
                    U.FromPMA(_dataPtr + (fromy * clipWidth), clipHeight * clipWidth);
                else
                {
                    var pp = _dataPtr + (fromy * width + fromx);
                    for (int i = 0; i < clipHeight; i++)
                    {
                        U.FromPMA(pp, clipWidth);
                        pp += width;
                    }
                }
            }
        }
    }
}

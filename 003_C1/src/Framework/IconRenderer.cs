using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// This class is to be used internally by controls to paint <see cref="C1Icon"/> icons at different 
    /// sizes and colors. It is a GDI based renderer that internally stores cached images. The class does
    /// not directly subscribe to any events, so events need to be wired to call <see cref="ResetCache"/>.
    /// Every time the cached image is invalidated, so will be the exposed <see cref="CachedImage"/> 
    /// property.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class IconRenderer: IDisposable
    {
        private const int DefaultDpi = 96;

        private bool _disposed;
        private int _deviceDpi = DefaultDpi;
        private Color? _color;
        private Thickness? _padding;
        private Size? _size;

        /// <summary>
        /// Initializes a new instance of the <see cref="IconRenderer"/> class. 
        /// </summary>
        /// <param name="icon">
        /// The icon to be rendered. This parameter may be null.
        /// </param>
        /// <param name="deviceDpi">
        /// The device dpi to scale the result of the rendering. This parameter may not be null.
        /// </param>
        public IconRenderer(C1Icon icon, int deviceDpi)
        {
            Icon = icon;
            DeviceDpi = deviceDpi;
            // The subscription is removed in Dispose. A renderer that is never disposed keeps
            // receiving icon changes.
            if (Icon != null)
                Icon.PropertyChanged += Icon_PropertyChanged;
        }

        /// <summary>
        /// This method returns a new instance of an <see cref="IconRenderer"/> class based on the
        /// regular vs vector nature of the <see cref="C1Icon"/> class passed as parameter.
        /// </summary>
        /// <param name="icon">
        /// The instance of the <see cref="C1Icon"/> object to be rendered. This parameter may be null.
        /// </param>
        /// <param name="deviceDpi">
        /// The device dpi to scale the result of the rendering. This parameter may not be null.
        /// </param>
        /// <returns>
        /// Returns an instance of an object deriving from <see cref="IconRenderer"/> matching
        /// the type of the icon, or null if the icon type is not supported.
        /// </returns>
        public static IconRenderer CreateRenderer(C1Icon icon, int deviceDpi)
        {
            // Derived icon types match by pattern order, so a subclass of one of these icon types
            // gets that base case's renderer. Unmatched types, and null, yield null.
            switch(icon)
            {
                case C1FontIcon fontIcon:
                    return new FontIconRenderer(fontIcon, deviceDpi);

                case C1BitmapIcon bitmapIcon:
                    return new BitmapIconRenderer(bitmapIcon, deviceDpi);

                case C1PolygonIcon polygonIcon:
                    return new PolygonIconRenderer(polygonIcon, deviceDpi);

                case C1PathIcon pathIcon:
                    return new PathIconRenderer(pathIcon, deviceDpi);

                case C1CompositeIcon compositeIcon:
                    return new CompositeIconRenderer(compositeIcon, deviceDpi);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Disposes of the acquired resources by the <see cref="IconRenderer"/> object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(bool) guards against repeated calls with _disposed, so Dispose may be called
            // more than once.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of the acquired resources by the <see cref="IconRenderer"/> object.
        /// Derived classes can override to dispose their own acquired resources.
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if(_disposed)
                return;

            if (disposing)
            {
                CachedImage?.Dispose();

                if (Icon != null)
                    Icon.PropertyChanged -= Icon_PropertyChanged;
            }

            _disposed = true;
        }

        /// <summary>
        /// Gets the underlying icon drawn by this instance.
        /// </summary>
        protected C1Icon Icon { get; }

        /// <summary>
        /// Gets or sets the overriden color to be drawn. If the <see cref="Icon"/> object
        /// has a valid color, this property has no effect. 
        /// </summary>
        /// <remarks>
        /// When this value is changed, the cache is reset through a call to <see cref="ResetCache"/>.
        /// </remarks>
        public Color Color
        {
            get
            {
                var icon = Icon;
                if (icon == null)
                    return Color.Empty;

                // A colour on the icon itself takes precedence over the value set on the renderer.
                if (!icon.IsEmptyColor)
                    return icon.Color;

                if (_color.HasValue)
                    return _color.Value;

                return Color.Empty;
            }
            set
            {
                // The comparison uses the effective value. When the icon has its own colour the
                // getter returns it, so an override equal to that colour is not stored.
                if (Color != value)
                {
                    _color = value;
                    ResetCache();
                }
            }
        }

        /// <summary>
        /// Gets or sets the overriden padding for the icon to be drawn. If the <see cref="Icon"/>
        /// object has a valid padding, this property has no effect. Padding does not apply
        /// to <see cref="C1BitmapIcon"/> classes.
        /// </summary>
        /// <remarks>
        /// When this value is changed, the cache is reset through a call to <see cref="ResetCache"/>.
        /// </remarks>
        public Thickness Padding
        {
            get
            {
                var icon = Icon;
                if (icon == null)
                    return Thickness.Empty;

                Thickness iconPadding = icon.Padding;
                if (!iconPadding.IsEmpty)
                    return iconPadding;

                if (_padding.HasValue)
                    return _padding.Value;

                return Thickness.Empty;
            }
            set
            {
                if (Padding != value)
                {
                    _padding = value;
                    ResetCache();
                }
            }
        }

        /// <summary>
        /// Gets or sets the overriden size to be drawn. If the <see cref="Icon"/>
        /// object has a valid size, this property has no effect.
        /// </summary>
        /// <remarks>
        /// When this value is changed, the cache is reset through a call to <see cref="ResetCache"/>.
        /// </remarks>
        public virtual Size Size
        {
            get
            {
                var icon = Icon;

                if (icon == null)
                    return Size.Empty;

                Size iconSize = icon.Size;

                if (!iconSize.IsEmpty)
                    return iconSize;

                if (_size.HasValue)
                    return _size.Value;

                return Size.Empty;
            }
            set
            {
                if (Size != value)
                {
                    _size = value;
                    ResetCache();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current devide dpi. Changing this value may influence
        /// the final size of the icon to be drawn by calling <see cref="ScaledSize"/>.
        /// </summary>
        /// <remarks>
        /// When this value is changed, the cache is reset through a call to <see cref="ResetCache"/>.
        /// </remarks>
        public int DeviceDpi
        {
            get => _deviceDpi;
            set
            {
                if (DeviceDpi != value)
                {
                    _deviceDpi = value;
                    ResetCache();
                }
            }
        }

        /// <summary>
        /// Example: 144 DPI / 96 = 1.5, so a 16x16 icon becomes 24x24 in ScaledSize.
        /// </summary>
        private float ScreenScalingFactor => Convert.ToSingle(DeviceDpi) / DefaultDpi;

        /// <summary>
        /// Returns the <see cref="Size"/> of the icon adjusted by the screen's scaling factor
        /// (of which <see cref="DeviceDpi"/> is used for calculation).
        /// </summary>
        public Size ScaledSize
        {
            get
            {
                var scalingFactor = ScreenScalingFactor;
                var size = Size;
                // Convert.ToInt32 rounds to the nearest value, with ties to even, rather than
                // truncating. For example 12.5 becomes 12.
                return new Size(Convert.ToInt32(size.Width * scalingFactor), Convert.ToInt32(size.Height * scalingFactor));
            }
        }

        /// <summary>
        /// Returns the cached <see cref="Image"/> wrapping this icon.
        /// </summary>
        protected Image CachedImage { get; set; }

        /// <summary>
        /// Returns the rendered icon as an instance of an image.
        /// </summary>
        /// <returns>
        /// Returns an instance of an object deriving from <see cref="Image"/> with
        /// the underlying icon drawn on it.
        /// </returns>
        public abstract Image GetImage();

        /// <summary>
        /// Function to reset any acquired resources by <see cref="GetImage"/>.
        /// </summary>
        protected void ResetCache()
        {
            CachedImage?.Dispose();
            CachedImage = null;
        }

        private void Icon_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ResetCache();
        }

    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PathIconRenderer : VectorIconRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PathIconRenderer"/> class. 
        /// </summary>
        /// <param name="icon">
        /// The icon to be rendered. This parameter may not be null.
        /// </param>
        /// <param name="deviceDpi">
        /// The device dpi to scale the result of the rendering. This parameter may not be null.
        /// </param>
        public PathIconRenderer(C1PathIcon icon, int deviceDpi) : base(icon, deviceDpi)
        {
        }

        private C1PathIcon PathIcon => Icon as C1PathIcon;

        /// <summary>
        /// Gets the path data to be drawn from the underlying <see cref="Icon"/> object.
        /// </summary>
        public string Data
        {
            get
            {
                var icon = PathIcon;
                if (icon == null)
                    return null;
                return icon.Data;
            }
        }

        /// <summary>
        /// Creates and returns a new path based on the <see cref="Data"/> property.
        /// </summary>
        /// <returns>
        /// Returns a <see cref="GraphicsPath"/> object with the path to be drawn by the underlying
        /// Image object returned by <see cref="VectorIconRenderer.GetImage"/>.
        /// </returns>
        protected override GraphicsPath CreatePath()
        {
            string path = Data;
            if (string.IsNullOrEmpty(path))
                return null;

            var graphicsPath = new GraphicsPath();
            // Each parsed segment appends to the same path in order, so segment order defines the
            // figures.
            var logo = Svg.SvgParser.Parse(path);

            foreach(Svg.SvgPathSegment part in logo)
                part.AddToPath(graphicsPath);

            return graphicsPath;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PolygonIconRenderer : VectorIconRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonIconRenderer"/> class. 
        /// </summary>
        /// <param name="icon">
        /// The icon to be rendered. This parameter may not be null.
        /// </param>
        /// <param name="deviceDpi">
        /// The device dpi to scale the result of the rendering. This parameter may not be null.
        /// </param>
        public PolygonIconRenderer(C1PolygonIcon icon, int deviceDpi) : base(icon, deviceDpi)
        {
        }

        /// <summary>
        /// This casts through VectorIcon, so a null or non-polygon icon gives null Points and
        /// IsClosed false.
        /// </summary>
        private C1PolygonIcon PolygonIcon => VectorIcon as C1PolygonIcon;

        /// <summary>
        /// Gets the points to be drawn from the underlying <see cref="Icon"/> object.
        /// </summary>
        public PointF[] Points
        {
            get
            {
                var icon = PolygonIcon;
                if (icon == null)
                    return null;
                return icon.Points;
            }
        }

        /// <summary>
        /// Gets the "is closed" flag of the polygon from the underlying <see cref="Icon"/> object.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                var icon = PolygonIcon;
                if (icon == null)
                    return false;
                return icon.IsClosed;
            }
        }

        /// <summary>
        /// Overriden to return based on the <see cref="IsClosed"/> flag.
        /// </summary>
        protected override bool IsFilled => IsClosed;

        /// <summary>
        /// Overriden to return a new path based on the <see cref="Points"/> property.
        /// </summary>
        protected override GraphicsPath CreatePath()
        {
            PointF[] points = Points;
            if (points == null || points.Length == 0)
                return null;

            var graphicsPath = new GraphicsPath();
            // A closed polygon is added as a polygon; an open one as a polyline.
            if (IsClosed)
                graphicsPath.AddPolygon(points);
            else
                graphicsPath.AddLines(points);
            return graphicsPath;
        }
    }

    /// <summary>
    /// Specialization of the <see cref="IconRenderer"/> class to be used by derived classes
    /// that operate on vector icons (i.e. <see cref="C1PathIcon"/> or <see cref="C1PolygonIcon"/>).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class VectorIconRenderer : IconRenderer
    {
        private bool _disposed;
        private GraphicsPath _graphicsPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="VectorIconRenderer"/> class. 
        /// </summary>
        /// <param name="icon">
        /// The icon to be rendered. This parameter may not be null.
        /// </param>
        /// <param name="deviceDpi">
        /// The device dpi to scale the result of the rendering. This parameter may not be null.
        /// </param>
        public VectorIconRenderer(C1VectorIcon icon, int deviceDpi) : base(icon, deviceDpi)
        {
            if (Icon != null)
                Icon.PropertyChanged += VectorIcon_PropertyChanged;
        }

        private void VectorIcon_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _graphicsPath?.Dispose();
            _graphicsPath = null;
        }

        /// <summary>
        /// Creates the path to be drawn by <see cref="GetImage"/>.
        /// </summary>
        protected abstract GraphicsPath CreatePath();

        /// <summary>
        /// Disposes of the acquired resources by the <see cref="VectorIconRenderer"/> object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            
            // The base class disposes the cached image and unhooks the icon event before the path
            // is released.
            base.Dispose(disposing);

            if (disposing)
            {
                if (Icon != null)
                    Icon.PropertyChanged -= VectorIcon_PropertyChanged;
                _graphicsPath?.Dispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// Gets the underlying vector icon drawn by this instance.
        /// </summary>
        protected C1VectorIcon VectorIcon => Icon as C1VectorIcon;

        private GraphicsPath GraphicsPath
        {
            get
            {
                // The path is built on first use and kept until the icon reports a property
                // change or the renderer is disposed.
                if (_graphicsPath == null)
                    _graphicsPath = CreatePath();
                return _graphicsPath;
            }
        }

        /// <summary>
        /// Overriden to return a size estimated based on the path being rendered if
        /// nothing is specified in the underlying <see cref="C1Icon"/> instance or
        /// through a call to setting <see cref="Size"/>.
        /// </summary>
        public override Size Size
        {
            get
            {
                Size iconSize = base.Size;
                if (!iconSize.IsEmpty)
                    return iconSize;

                GraphicsPath path = GraphicsPath;
                // With no explicit size, the bounds of the path give one. Those bounds are rounded
                // to whole pixels and include any origin offset only through the width and height.
                if (path != null)
                    return Rectangle.Round(path.GetBounds()).Size;

                return Size.Empty;
            }
            set { base.Size = value; }
        }

        /// <summary>
        /// Returns the value of the <see cref="C1VectorIcon.ViewBox"/> property. The property
        /// is used to normalize the object to a 0,0 starting coordinate point.
        /// The property will return <see cref="Rectangle.Empty"/> if an underlying 
        /// <see cref="C1VectorIcon"/> has not been provided.
        /// </summary>
        public Rectangle ViewBox => VectorIcon?.ViewBox ?? Rectangle.Empty;

        /// <summary>
        /// Returs the value from the underlying <see cref="C1VectorIcon.StrokeThickness"/>
        /// property. The property will return 0 if an underlying <see cref="C1VectorIcon"/> 
        /// has not been provided.
        /// </summary>
        public float StrokeThickness => VectorIcon?.StrokeThickness ?? 0;

        /// <summary>
        /// Returns the value from the underlying <see cref="C1VectorIcon.Stroke"/> property. The 
        /// property will return <see cref="Color.Empty"/> if an underlying 
        /// <see cref="C1VectorIcon"/> has not been provided.
        /// </summary>
        public Color Stroke => VectorIcon?.Stroke ?? Color.Empty;

        /// <summary>
        /// Returns the value from the underlying <see cref="C1VectorIcon.AllowSmoothing"/> property. 
        /// The property will return false if an underlying 
        /// <see cref="C1VectorIcon"/> has not been provided.
        /// </summary>
        public bool AllowSmoothing => VectorIcon?.AllowSmoothing ?? false;

        /// <summary>
        /// Derived classes with paths that need to be stroked instead of filled should override this
        /// property to return false. This determines whether the form will be drawn with 
        /// <see cref="Graphics.FillPath(Brush, GraphicsPath)"/> or 
        /// <see cref="Graphics.DrawPath(Pen, GraphicsPath)"/>.
        /// </summary>
        protected virtual bool IsFilled => true;

        /// <summary>
        /// Checks whether a stroke thickness and a stroke color are defined.
        /// </summary>
        protected bool HasStroke => StrokeThickness > 0 && Stroke != Color.Empty;

        /// <inheritdoc cref="IconRenderer.GetImage"/>
        public override Image GetImage()
        {
            /* Preliminary set up */
            Size size = ScaledSize;     // This takes into account size and scaling factor.
            // A cached image is reused until ResetCache clears it. That happens on any change to
            // colour, padding, size, DPI or an icon property.
            Image cachedImage = CachedImage;

            /* Return cached result if possible */
            if (cachedImage != null)
                return cachedImage;

            int width = size.Width;
            int height = size.Height;

            // Either side being zero means no size was given and none could be taken from the
            // path, so no image is produced.
            if(width <= 0 || height <= 0)
                return null;

            /* Create the Graphics system */
            cachedImage = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(cachedImage))
            using (var graphicsPath = GraphicsPath?.Clone() as GraphicsPath)
            {
                // The bitmap created above is not stored in the cache on this path. The cache
                // stays empty, so the next call tries again.
                if (graphicsPath == null)
                    return null;

                /* Center and align path on *top left of viewbox* */
                var vb = ViewBox.IsEmpty
                    ? Rectangle.Round(graphicsPath.GetBounds())
                    : ViewBox;
                // Transform only when the viewbox does not already match the bitmap, a stroke
                // needs room, or the origin is off zero. Skipping it for an exact fit with no
                // stroke keeps the path untouched.
                if (vb.Width != width || vb.Height != height || StrokeThickness > 0 || vb.X != 0 || vb.Y != 0)
                {
                    // Half the stroke is inset on each side so that a centred pen does not get
                    // clipped at the bitmap edge.
                    float offsetX = StrokeThickness * 0.5f,
                        offsetY = StrokeThickness * 0.5f;

                    // Stroke thickness is taken off the target size before scaling. Example: a
                    // 24x24 viewbox into 48x48 with stroke 2 gives scale (48-2)/24 = 1.9167 on
                    // both axes.
                    float scaleX = (width - StrokeThickness) / vb.Width,
                        scaleY = (height - StrokeThickness) / vb.Height;
                    // The smaller factor keeps the aspect ratio. The other axis is then centred by
                    // the offsets below.
                    var scale = Math.Min(scaleX, scaleY);

                    // adjust offsets
                    if (scaleX != scale) offsetX += (width - vb.Width * scale) * 0.5f;
                    // Example: a 24x12 viewbox into 48x48 with no stroke gives scaleX 2 and scaleY
                    // 4, so scale is 2. offsetY becomes (48-12*2)/2 = 12, which centres the
                    // 24-pixel-high shape.
                    if (scaleY != scale) offsetY += (height - vb.Height * scale) * 0.5f;

                    // adjust for up-left corner offset
                    offsetX -= vb.X * scale;        // scale is exterior from this logic
                    // The cast truncates toward zero instead of rounding, so the shift lands on a
                    // whole pixel.
                    offsetX = (int)offsetX;         // emphasize that we are cutting down the float part
                    offsetY -= vb.Y * scale;        // scale is exterior from this logic
                    offsetY = (int)offsetY;         // emphasize that we are cutting down the float part

                    // adjust the coordinates
                    var tx = new Matrix();
                    // The translation is set before the scale, so with Matrix's default prepend
                    // order points are scaled first and then shifted by the offsets in pixels.
                    if (offsetX != 0 || offsetY != 0)
                        tx.Translate(offsetX, offsetY);
                    if (scale != 1)
                        tx.Scale(scale, scale);
                    if (scale != 1 || offsetX != 0 || offsetY != 0)
                        graphicsPath.Transform(tx);
                }

                /* Determine rendering parameters */
                Color color = Color;
                // For an unfilled path the icon colour becomes the pen colour, and Stroke is not
                // used.
                if (IsFilled)
                {
                    using (var brush = new SolidBrush(color))
                    {
                        g.SmoothingMode = AllowSmoothing ? SmoothingMode.AntiAlias : SmoothingMode.None;
                        g.InterpolationMode = InterpolationMode.High;
                        g.FillPath(brush, graphicsPath);
                    }
                    // A filled shape gets its outline only when both a thickness and a stroke
                    // colour are set. An unfilled shape is always drawn with the pen, in the fill
                    // colour.
                    if (HasStroke)
                        DrawPath(g, graphicsPath, Stroke);
                }
                else DrawPath(g, graphicsPath, color);
            }
            CachedImage = cachedImage;
            return cachedImage;
        }

        private void DrawPath(Graphics g, GraphicsPath graphicsPath, Color strokeColor)
        {
            using (var pen = new Pen(strokeColor, StrokeThickness))
            {
                g.SmoothingMode = AllowSmoothing ? SmoothingMode.HighQuality : SmoothingMode.None;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.DrawPath(pen, graphicsPath);
            }
        }
    }
}

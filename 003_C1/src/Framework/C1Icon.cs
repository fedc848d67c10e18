using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

namespace C1.Framework {
    /// <summary>
    /// Renderer for C1BitmapIcon, hidden from the editor's member lists.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class BitmapIconRenderer : IconRenderer {
        public BitmapIconRenderer(C1BitmapIcon icon, int deviceDpi) : base(icon, deviceDpi) {
        }
        /// <summary>
        /// Null when the renderer was given an icon of another kind; the accessors below then
        /// return fixed defaults.
        /// </summary>
        private C1BitmapIcon BitmapIcon { get { return (base.Icon as C1BitmapIcon); } }
        /// <summary>
        /// None always uses the image's own size. Fill uses base.Size and falls back to the image's
        /// size when base.Size is empty. Uniform fits the image into base.Size and keeps its
        /// proportions. Uniform and the fallback both give an empty size when no image can be
        /// found.
        /// </summary>
        public override System.Drawing.Size Size {
            get {
                Stretch stretch = this.Stretch;
                switch (stretch) {
                    case Stretch.None: break;
                    case Stretch.Fill: {
                            var size = base.Size; if (size.IsEmpty) break;
                            return size;
                        }
                    case Stretch.Uniform: {
                            var image = this.ActualSource;
                            if (image == null) return System.Drawing.Size.Empty;
                            var size = base.Size;
                            var w = size.Width; var h = size.Height;
                            var imgw = image.Width;
                            var imgh = image.Height;
                            // Uniform scales by the smaller of the two ratios, so the whole image
                            // fits inside base.Size and keeps its aspect ratio. For example, a
                            // 40x40 base size and an 80x40 image give f = min(0.5, 1.0) = 0.5, so
                            // the result is 40x20.
                            var f = Math.Min(Convert.ToSingle(w) / imgw, Convert.ToSingle(h) / imgh);
                            // Convert.ToInt32 rounds to the nearest integer and sends halves to
                            // the even neighbour, so 12.5 becomes 12 and 13.5 becomes 14.
                            w = Convert.ToInt32(imgw * f); h = Convert.ToInt32(imgh * f);
                            return new System.Drawing.Size(w, h);
                        }
                }
                var img = this.ActualSource; if (img == null) return System.Drawing.Size.Empty;
                return img.Size;
            }
            set {
                // Only the requested size is stored here; stretching is applied each time Size is
                // read.
                base.Size = value;
            }
        }
        private System.Drawing.Image ActualSource {
            get {
                // Source takes precedence over any image list, so the list is ignored whenever
                // Source is set.
                var img = this.Source; if (img != null) return img;
                var il = this.ImageList;
                // A WinForms ImageList is looked up by ImageIndex when it is zero or more, and by
                // ImageKey otherwise. The other list kinds below are looked up by position only.
                if (il is System.Windows.Forms.ImageList imgList) return this.ImageIndex >= 0 ? imgList.Images[this.ImageIndex] : imgList.Images[this.ImageKey];
                if (il is System.Collections.IList list) return this.ImageIndex >= 0 ? (list[this.ImageIndex] as System.Drawing.Image) : null;
                if (il is System.ComponentModel.IListSource ils) return this.ImageIndex >= 0 ? (ils.GetList()?[this.ImageIndex] as System.Drawing.Image) : null;
                // Any other ImageList value yields no image, including the string name that
                // ReadXml stores.
                return null;
            }
        }
        public System.Drawing.Image Source { get { var image = this.BitmapIcon; if (image == null) return null; return image.Source; } }
        public object ImageList { get { var image = this.BitmapIcon; if (image == null) return null; return image.ImageList; } }
        public string ImageKey { get { var image = this.BitmapIcon; if (image == null) return null; return image.ImageKey; } }
        public int ImageIndex { get { var image = this.BitmapIcon; if (image == null) return -1; return image.ImageIndex; } }
        /// <summary>
        /// Without a bitmap icon this reports Never, not the icon's own default of Auto.
        /// </summary>
        public ShowAsMonochrome ShowAsMonochrome { get { var icon = this.BitmapIcon; if (icon == null) return ShowAsMonochrome.Never; return icon.ShowAsMonochrome; } }
        /// <summary>
        /// Without a bitmap icon this reports None, not the icon's own default of Fill, so Size
        /// falls back to the image's natural size.
        /// </summary>
        public Stretch Stretch { get { var icon = this.BitmapIcon; if (icon == null) return Stretch.None; return icon.Stretch; } }
        /// <summary>
        /// Returns the image at ScaledSize in this order: the cached image if there is one,
        /// otherwise the source itself when it already has that size, otherwise a new resized
        /// bitmap that is then cached.
        /// </summary>
        public override System.Drawing.Image GetImage() {
            var size = base.ScaledSize;
            var img = this.CachedImage;
            // A cached image is returned without comparing it to the current ScaledSize.
            if (img != null) return img;
            int w = size.Width, h = size.Height;
            if (w <= 0 || h <= 0) return null;
            if ((img = this.ActualSource) == null) return null;
            var source = img;
            if (this.ShowAsMonochrome == ShowAsMonochrome.Always) img = Monochrome(img, this.Color) ?? img;
            // A source that already matches the target size is returned as is and not cached, so
            // the caller receives the icon's own image object; a tinted copy is cached.
            if (w == img.Width && h == img.Height) { if (img != source) this.CachedImage = img; return img; }
            // new Bitmap(image, size) resamples to exactly the target size, e.g. a 16x16 source
            // requested at 32x32 gives a new 32x32 bitmap. A tinted copy is released once scaled.
            var scaled = new System.Drawing.Bitmap(img, size);
            if (img != source) img.Dispose();
            img = scaled;
            this.CachedImage = img;
            return img;
        }
        /// <summary>
        /// Builds a new 32bpp premultiplied bitmap in which ImageToMonochrome maps every pixel
        /// using the given colour. When w or h is zero or negative, both are taken from the source.
        /// </summary>
        private static System.Drawing.Image Monochrome(System.Drawing.Image image, System.Drawing.Color color, int w = 0, int h = 0) {
            // Alpha zero covers both Color.Empty and Color.Transparent. It means no tint colour
            // was set, so the original image comes back untouched rather than as a copy.
            if (color.A == 0) return image;
            // Only a Bitmap gives access to its pixels here; any other Image yields null.
            if (!(image is System.Drawing.Bitmap src)) return null;
            if (w <= 0 || h <= 0) { h = src.Height; w = src.Width; if (w <= 0 || h <= 0) return null; }
            const System.Drawing.Imaging.PixelFormat fmt = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
            bool src_disposed = false;
            // Pixels are read as 32bpp ARGB, so any other format is first converted into a
            // temporary w-by-h clone. Only that clone is disposed below; the caller's image is
            // never disposed here.
            if (src.PixelFormat != fmt) { src = src.Clone(new System.Drawing.Rectangle(0, 0, w, h), fmt); if (src.PixelFormat != fmt) { src.Dispose(); return null; } src_disposed = true; }
            var dst = new System.Drawing.Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Copying the source resolution keeps the tinted bitmap at the same physical size when
            // it is drawn.
            dst.SetResolution(src.HorizontalResolution, src.VerticalResolution);
            var image2monochrome = new ImageToMonochrome(color.ToArgb());
            image2monochrome.MapPixels(src, dst, w, h);
            if (src_disposed) src.Dispose();
            return dst;
        }
    }
}

namespace C1.Framework
{
    /// <summary>
    /// Represents the base class for all icon types.
    /// </summary>
    [TypeConverter(typeof(C1IconConverter))]
    public abstract class C1Icon : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// A constant defines the default width.
        /// </summary>
        protected const double DEFAULT_WIDTH = 40;

        /// <summary>
        /// A constant defines the default height.
        /// </summary>
        protected const double DEFAULT_HEIGHT = 40;

        private Color _color = Color.Transparent;
        private Size _size;
        private Thickness _padding = new Thickness(0);
        private String _key;

        /// <summary>
        /// Writes to an XML stream.
        /// </summary>
        /// <param name="writer">An XML writer.</param>
        public abstract void WriteXml(XmlWriter writer);

        /// <summary>
        /// Reads from an XML stream.
        /// </summary>
        /// <param name="node">An XML node.</param>
        public abstract void ReadXml(XmlNode node);

        /// <summary>
        /// Creates another C1.Framework.C1Icon that is a copy of the current instance.
        /// </summary>
        /// <returns>A new copy.</returns>
        public abstract object Clone();

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1Icon class.
        /// </summary>
        protected C1Icon()
        {
            // The field already holds Transparent, so this assignment raises no event. No handler
            // can be subscribed while the base constructor runs anyway.
            this.Color = Color.Transparent;
        }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1Icon class. with key.
        /// </summary>
        /// <param name="key">The key identifying an icon.</param>
        protected C1Icon(string key)
            : this()
        {
            Key = key;
        }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1Icon with size, color and key.
        /// </summary>
        /// <param name="key">The key identifying an icon.</param>
        /// <param name="size">The size of an icon.</param>
        /// <param name="color">The color of an icon.</param>
        protected C1Icon(string key, Size size, Color color)
            : this(key)
        {
            // Color is assigned before Size; neither raises a visible event because nothing can
            // have subscribed yet.
            Color = color;
            Size = size;
        }

        #region public properties

        /// <summary>
        /// Gets or sets the color of an icon. <b>Only applicable for C1.Framework.C1VectorIcon.</b> The color of an icon can be changed.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        public Color Color
        {
            get { return _color; }
            set
            {
                // Setters raise PropertyChanged only on an actual change, so assigning the current
                // value is silent. Color equality also compares the known-colour name, so
                // Color.Red and Color.FromArgb(255, 255, 0, 0) count as different and raise the
                // event.
                if (this._color != value)
                {
                    this._color = value;
                    OnPropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Gets whether <see cref="C1.Framework.C1Icon.Color"/> is empty or transparent.
        /// </summary>
        [Browsable(false)]
        public bool IsEmptyColor { get { return this._color.IsEmpty || this._color == Color.Transparent; } }

        /// <summary>
        /// Gets or sets the spacing between the icon’s border and its content. Padding amount can be changed.
        /// </summary>
        [DefaultValue(typeof(Thickness), "0")]
        public Thickness Padding
        {
            get { return this._padding; }
            set
            {
                if (this._padding != value)
                {
                    this._padding = value;
                    OnPropertyChanged("Padding");
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of an icon. The size of an icon can be changed.
        /// </summary>
        [DefaultValue(typeof(Size), "0,0")]
        public System.Drawing.Size Size
        {
            get { return this._size; }
            set
            {
                if (this._size != value)
                {
                    this._size = value;
                    OnPropertyChanged("Size");
                }
            }
        }

        /// <summary>
        /// Gets or sets the key uniquely identifying an icon.
        /// </summary>
        [DefaultValue(null)]
        public string Key
        {
            get { return this._key; }
            set
            {
                if (this._key != value)
                {
                    this._key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        /// <summary>
        /// Gets whether an icon can be scaled freely.
        /// </summary>
        /// <remarks>
        /// For C1.Framework.C1VectorIcon, it can be scaled freely and the value is true.
        /// For C1.Framework.C1BitmapIcon and C1.Framework.FontIcon, it can be not scaled freely and the value is false.
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool IsFreeScale { get { return false; } }

        #endregion public properties

        /// <summary>
        /// Occures when a property value is changing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Represents the defined font icon.
    /// </summary>
    public class C1FontIcon : C1Icon
    {
        private string _text;
        private Font _font = null;

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1FontIcon class.
        /// </summary>
        public C1FontIcon() : base() { }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1FontIcon class with key, color, size, text and font.
        /// </summary>
        /// <param name="key">The key uniquely identifying an icon.</param>
        /// <param name="size">The size of an icon.</param>
        /// <param name="text">The text of an icon.</param>
        /// <param name="font">The font of an icon.</param>
        /// <param name="color">The color of an icon.</param>
        public C1FontIcon(string key, Size size, Color color, string text, Font font) : base(key, size, color)
        {
            Text = text;
            Font = font;
        }

        /// <summary>
        /// Gets or sets the text of an icon. When the text of an icon is changed, Text property will be set.
        /// </summary>
        [DefaultValue("")]
        public string Text
        {
            get { return _text; }
            set
            {
                if (this._text != value)
                {
                    this._text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of an icon. When the font of an icon is changed, the FontIcon.Font property will be set.
        /// </summary>
        [DefaultValue(null)]
        public Font Font
        {
            get { return _font; }
            set
            {
                // Font has no == operator, so this compares references: assigning an equal but
                // separate Font still raises Font.
                if (this._font != value)
                {
                    this._font = value;
                    OnPropertyChanged("Font");
                }
            }
        }

        /// <summary>
        /// Writes to an XML stream.
        /// </summary>
        /// <param name="writer">An XML writer.</param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("fontIcon");
            // IsEmptyColor relies on Color equality, which includes the name. A FromArgb colour
            // with zero alpha therefore does not count as Transparent and is written.
            if (!IsEmptyColor)
            {
                // The colour is stored as eight hex digits of ARGB, e.g. opaque red gives
                // "FFFF0000".
                writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
            }
            if (Font != null)
            {
                // Invariant culture keeps a '.' decimal point in the font size on every machine,
                // and ReadXml parses it back with the same culture.
                String s = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, Font);
                writer.WriteAttributeString("font", s);
            }
            XmlUtil.Write(writer, "key", Key, String.Empty);
            XmlUtil.Write(writer, "size", Size, Size.Empty);
            XmlUtil.Write(writer, "padding", Padding, Thickness.Empty);
            XmlUtil.Write(writer, "text", Text, String.Empty);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads from an XML stream.
        /// </summary>
        /// <param name="node">An XML node.</param>
        public override void ReadXml(System.Xml.XmlNode node)
        {
            // Key, colour, font and text are assigned only when present, so missing attributes
            // keep the current values. Size and padding are always assigned and become empty when
            // missing.
            string s = XmlUtil.Read(node, "key", String.Empty);
            if (s.Length > 0)
            {
                Key = s;
            }
            s = XmlUtil.Read(node, "color0x", String.Empty);
            if (s.Length > 0)
            {
                // AllowHexSpecifier parses the eight digits as a signed 32-bit value, e.g.
                // "FFFF0000" becomes -65536, which is the form Color.FromArgb(int) takes.
                Color = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            s = XmlUtil.Read(node, "font", String.Empty);
            if (s.Length > 0)
            {
                TypeConverter c = TypeDescriptor.GetConverter(typeof(Font));
                Font = (Font)c.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, s);
            }
            Size = XmlUtil.Read(node, "size", Size.Empty);
            Padding = XmlUtil.Read(node, "padding", Thickness.Empty);
            s = XmlUtil.Read(node, "text", String.Empty);
            if (s.Length > 0)
            {
                Text = s;
            }
        }

        /// <summary>
        /// Creates another C1.Framework.FontIcon that is a copy of the current instance.
        /// </summary>
        /// <returns>A new copy.</returns>
        public override object Clone()
        {
            // The font is cloned so each icon owns its own Font; the other values are structs or
            // immutable strings.
            var _new = new C1FontIcon()
            {
                Color = Color,
                Key = Key,
                Padding = Padding,
                Size = Size,
                Font = (Font)Font?.Clone(),
                Text = Text
            };
            return _new;
        }
    }

    /// <summary>
    /// Represents the defined bitmap icon.
    /// </summary>
    public class C1BitmapIcon : C1Icon
    {
        private Image _source;
        private object _imageList;
        /// <summary>
        /// -1 means no index is chosen, so the renderer looks up a WinForms ImageList by ImageKey
        /// instead.
        /// </summary>
        private int _imageIndex = -1;

        /// <summary>
        /// These defaults are the values WriteXml leaves out and ReadXml restores when the
        /// attributes are absent.
        /// </summary>
        private ShowAsMonochrome _showAsMonochrome = ShowAsMonochrome.Auto;
        private Stretch _stretch = Stretch.Fill;

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1BitmapIcon class.
        /// </summary>
        public C1BitmapIcon() : base() { }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1BitmapIcon class with key.
        /// </summary>
        /// <param name="key">The key uniquely identifying an icon.</param>
        public C1BitmapIcon(string key) : base(key) { }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1BitmapIcon class with key, size, color and image.
        /// </summary>
        /// <param name="key">The key uniquely identifying an icon.</param>
        /// <param name="size">The size of an icon.</param>
        /// <param name="color">The color of an icon.</param>
        /// <param name="image">The C1.Framework.C1BitmapIcon.Source image of an icon.</param>
        public C1BitmapIcon(string key, Size size, Color color, Image image) : base(key, size, color)
        {
            Source = image;
        }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1BitmapIcon class with key, size, color, imageList and imageIndex.
        /// </summary>
        /// <param name="key">The key uniquely identifying an icon.</param>
        /// <param name="size">The size of an icon.</param>
        /// <param name="color">The color of an icon.</param>
        /// <param name="imageList">The C1.Framework.C1BitmapIcon.ImageList of an icon.</param>
        /// <param name="imageIndex">The image index in the icon’s image list.</param>
        public C1BitmapIcon(string key, Size size, Color color, object imageList, int imageIndex) : base(key, size, color)
        {
            ImageList = imageList;
            ImageIndex = imageIndex;
        }

        #region public properties

        /// <summary>
        /// Gets or sets the image Source of an icon. Source can be changed.
        /// </summary>
        [DefaultValue(null)]
        public Image Source
        {
            get { return _source; }
            set
            {
                if (this._source != value)
                {
                    this._source = value;
                    OnPropertyChanged("Source");
                }
            }
        }

        /// <summary>
        /// Gets or sets an image list that contains the icons.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint), DefaultValue(null)]
        public object ImageList
        {
            get { return _imageList; }
            set
            {
                if (this._imageList != value)
                {
                    this._imageList = value;
                    OnPropertyChanged("ImageList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the key for the image in an image list that uniquely identifying an icon.
        /// </summary>
        [Localizable(true), DefaultValue("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [RelatedImageList("ImageList"), TypeConverter(typeof(System.Windows.Forms.ImageKeyConverter))]
        public virtual string ImageKey
        {
            // ImageKey has no field of its own; it reads and writes Key.
            get { return Key; }
            set
            {
                if (Key != value)
                {
                    // The Key setter raises "Key" first, and "ImageKey" follows. Setting Key
                    // directly raises only "Key".
                    Key = value;
                    OnPropertyChanged("ImageKey");
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the image in an image list.
        /// </summary>
        [Localizable(true), DefaultValue(-1)]
        [RelatedImageList("ImageList"), TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter))]
        public virtual int ImageIndex
        {
            get { return _imageIndex; }
            set
            {
                if (this._imageIndex != value)
                {
                    this._imageIndex = value;
                    OnPropertyChanged("ImageIndex");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the icon draws as a monochrome icon.
        /// </summary>
        [DefaultValue(ShowAsMonochrome.Auto)]
        public ShowAsMonochrome ShowAsMonochrome
        {
            get { return this._showAsMonochrome; }
            set
            {
                if (this._showAsMonochrome != value)
                {
                    this._showAsMonochrome = value;
                    OnPropertyChanged("ShowAsMonochrome");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value describing how the image is resized.
        /// </summary>
        [DefaultValue(Stretch.Fill)]
        public Stretch Stretch
        {
            get { return this._stretch; }
            set
            {
                if (this._stretch != value)
                {
                    this._stretch = value;
                    OnPropertyChanged("Stretch");
                }
            }
        }

        #endregion public properties

        /// <summary>
        /// Writes to an XML stream.
        /// </summary>
        /// <param name="writer">An XML writer.</param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("bitmapIcon");
            // Only an ImageList given as a string name is saved; list objects are not written.
            String imageList = ImageList as string;
            if (imageList != null)
            {
                XmlUtil.Write(writer, "imageList", imageList, String.Empty);
            }
            XmlUtil.Write(writer, "imageIndex", ImageIndex, -1);
            XmlUtil.Write(writer, "key", Key, String.Empty);
            if (!IsEmptyColor)
            {
                writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
            }
            // ShowAsMonochrome and Stretch are written only when they differ from Auto and Fill.
            if (ShowAsMonochrome != ShowAsMonochrome.Auto)
            {
                writer.WriteAttributeString("showAsMonochrome", ShowAsMonochrome.ToString());
            }
            if (Stretch != Stretch.Fill)
            {
                writer.WriteAttributeString("stretch", Stretch.ToString());
            }
            XmlUtil.Write(writer, "size", Size, Size.Empty);
            XmlUtil.Write(writer, "padding", Padding, Thickness.Empty);
            XmlUtil.WriteImage(writer, "image", Source);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads from an XML stream.
        /// </summary>
        /// <param name="node">An XML node.</param>
        public override void ReadXml(System.Xml.XmlNode node)
        {
            string s = XmlUtil.Read(node, "imageList", String.Empty);
            if (s.Length > 0)
            {
                ImageList = s;
            }
            s = XmlUtil.Read(node, "key", String.Empty);
            if (s.Length > 0)
            {
                Key = s;
            }
            s = XmlUtil.Read(node, "color0x", String.Empty);
            if (s.Length > 0)
            {
                Color = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            // Unlike key and colour, imageIndex is always assigned and becomes -1 when absent.
            ImageIndex = XmlUtil.Read(node, "imageIndex", -1);
            //ShowAsMonochrome,Stretch
            s = XmlUtil.Read(node, "showAsMonochrome", String.Empty);
            if (s.Length > 0)
            {
                // Enum.Parse matches names case-sensitively and throws on an unknown name; the
                // same holds for stretch below.
                ShowAsMonochrome = (ShowAsMonochrome)System.Enum.Parse(typeof(ShowAsMonochrome), s);
            }
            else
            {
                ShowAsMonochrome = ShowAsMonochrome.Auto;
            }
            s = XmlUtil.Read(node, "stretch", String.Empty);
            if (s.Length > 0)
            {
                Stretch = (Stretch)System.Enum.Parse(typeof(Stretch), s);
            }
            else
            {
                Stretch = Stretch.Fill;
            }

            Size = XmlUtil.Read(node, "size", Size.Empty);
            Padding = XmlUtil.Read(node, "padding", Thickness.Empty);
            // Source is always assigned from the node, even when the node holds no image.
            Source = XmlUtil.ReadImage(node, "image");
        }

        /// <summary>
        /// Creates another C1.Framework.BitmapIcon that is a copy of the current instance.
        /// </summary>
        /// <returns>A new copy.</returns>
        public override object Clone()
        {
            // The image list object is shared with the original, while Source is cloned so each
            // icon owns its bitmap. ImageKey is not set separately because it is Key.
            var _new = new C1BitmapIcon()
            {
                Color = Color,
                Key = Key,
                Padding = Padding,
                Size = Size,
                ImageIndex = ImageIndex,
                ImageList = ImageList,
                ShowAsMonochrome = ShowAsMonochrome,
                Source = (Image)Source?.Clone(),
                Stretch = Stretch
            };
            return _new;
        }
    }

    /// <summary>
    /// Represents the base class of vector Icon.
    /// </summary>
    public abstract class C1VectorIcon : C1Icon
    {
        private bool _allowSmoothing = true;
        private Rectangle _viewBox = Rectangle.Empty;
        private Color _stroke = Color.Empty;
        private float _strokeThickness = 0;

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1VectorIcon class.
        /// </summary>
        protected C1VectorIcon() : base() { }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1VectorIcon class with key.
        /// </summary>
        /// <param name="key">The key uniquely identifying an icon.</param>
        protected C1VectorIcon(string key) : base(key) { }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1VectorIcon class with key, size and color.
        /// </summary>
        /// <param name="key">The key uniquely identifying an icon.</param>
        /// <param name="size">The size of an icon.</param>
        /// <param name="color">The color of an icon.</param>
        protected C1VectorIcon(string key, Size size, Color color) : base(key, size, color)
        {
        }

        /// <summary>
        /// Gets or sets the ViewBox that is the area which you don’t want to include in the icon.
        /// </summary>
        /// <remarks>
        /// Complete Source will be shown in the normal cases. But always need to crop the margin, especially for some fonts, this property can be used to specify which area will be shown.
        /// </remarks>
        [DefaultValue(typeof(Rectangle), "0,0,0,0")]
        public Rectangle ViewBox
        {
            get { return _viewBox; }
            set
            {
                if (this._viewBox != value)
                {
                    this._viewBox = value;
                    OnPropertyChanged("ViewBox");
                }
            }
        }

        /// <summary>
        /// Gets whether an icon can be scaled freely.
        /// </summary>
        /// <remarks>
        /// For C1.Framework.C1VectorIcon, it can be scaled freely and the value is true.
        /// For C1.Framework.C1BitmapIcon and C1.Framework.FontIcon, it can be not scaled freely and the value is false.
        /// </remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override bool IsFreeScale { get { return true; } }

        /// <summary>
        /// Gets or sets the thickness of stroke which is used to describe edge.
        /// </summary>
        [DefaultValue(0f)]
        public float StrokeThickness
        {
            get { return _strokeThickness; }
            set
            {
                // Exact float comparison: any change, however small, raises StrokeThickness.
                if (this._strokeThickness != value)
                {
                    this._strokeThickness = value;
                    OnPropertyChanged("StrokeThickness");
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of stoke which is used to describe edge.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        public Color Stroke
        {
            get { return _stroke; }
            set
            {
                if (this._stroke != value)
                {
                    this._stroke = value;
                    OnPropertyChanged("Stroke");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it allow smoothing.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowSmoothing
        {
            get { return this._allowSmoothing; }
            set
            {
                if (this._allowSmoothing != value)
                {
                    this._allowSmoothing = value;
                    this.OnPropertyChanged("AllowSmoothing");
                }
            }
        }
    }

    /// <summary>
    /// Represents the defined polygon icon.
    /// </summary>
    public class C1PolygonIcon : C1VectorIcon
    {
        private PointF[] _points;
        private bool _isClosed = true;

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1PolygonIcon class.
        /// </summary>
        public C1PolygonIcon() : base() { }

        /// <summary>
        /// Initializes a new instance of the C1.Framework.C1PolygonIcon class with key.
        /// </summary>
        /// <param name="key">The key uniquely identifying an icon.</param>
        public C1PolygonIcon(string key) : base(key) { }

        /// <summary>
        /// Gets or sets the Points.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(null)]
        public PointF[] Points
        {
            get { return _points; }
            set
            {
                // Arrays are compared by reference, so editing points inside the current array
                // raises no event; assign a new array to notify.
                if (this._points != value)
                {
                    this._points = value;
                    OnPropertyChanged("Points");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the polygon is closed.
        /// </summary>
        [DefaultValue(true)]
        public bool IsClosed
        {
            get { return _isClosed; }
            set
            {
                if (this._isClosed != value)
                {
                    this._isClosed = value;
                    OnPropertyChanged("IsClosed");
                }
            }
        }

        /// <summary>
        /// Writes to an XML stream.
        /// </summary>
        /// <param name="writer">An XML writer.</param>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("polygonIcon");
            XmlUtil.Write(writer, "allowSmoothing", AllowSmoothing, true);
            XmlUtil.Write(writer, "isClosed", IsClosed, true);
            if (!IsEmptyColor)
            {
                writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
            }
            // Stroke is written only when it is neither Empty nor Transparent; when the attribute
            // is missing, ReadXml keeps the current stroke.
            if (Stroke != Color.Empty && Stroke != Color.Transparent)
            {
                writer.WriteAttributeString("stroke0x", Stroke.ToArgb().ToString("X8"));
            }
            XmlUtil.Write(writer, "key", Key, String.Empty);
            XmlUtil.Write(writer, "size", Size, Size.Empty);
            XmlUtil.Write(writer, "padding", Padding, Thickness.Empty);
            XmlUtil.Write(writer, "viewBox", ViewBox, Rectangle.Empty);
            XmlUtil.Write(writer, "strokeThickness", StrokeThickness, 0f);
            if (Points != null)
            {
                // "x,y x,y ..." in the invariant culture.
                writer.WriteAttributeString("points", String.Join(" ", Array.ConvertAll(Points, p => p.X.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "," + p.Y.ToString("R", System.Globalization.CultureInfo.InvariantCulture))));
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads from an XML stream.
        /// </summary>
        /// <param name="node">An XML node.</param>
        public override void ReadXml(System.Xml.XmlNode node)
        {
            string s = XmlUtil.Read(node, "key", String.Empty);
            if (s.Length > 0)
            {
                Key = s;
            }
            s = XmlUtil.Read(node, "color0x", String.Empty);
            if (s.Length > 0)
            {
                Color = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            s = XmlUtil.Read(node, "stroke0x", String.Empty);
            if (s.Length > 0)
            {
                Stroke = Color.FromArgb(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            Size = XmlUtil.Read(node, "size", Size.Empty);
            Padding = XmlUtil.Read(node, "padding", Thickness.Empty);
            ViewBox = XmlUtil.Read(node, "viewBox", Rectangle.Empty);
            // These are always assigned and return to their defaults, true, true and 0, when
            // absent.
            AllowSmoothing = XmlUtil.Read(node, "allowSmoothing", true);
            IsClosed = XmlUtil.Read(node, "isClosed", true);
            StrokeThickness = XmlUtil.Read(node, "strokeThickness", 0);
            s = XmlUtil.Read(node, "points", String.Empty);
            if (s.Length > 0)
            {
                Points = Array.ConvertAll(s.Split(' '), p =>
                {
                    string[] xy = p.Split(',');
                    return new PointF(Single.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), Single.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture));
                });
            }
        }

        /// <summary>
        /// Creates another C1.Framework.PolygonIcon that is a copy of the current instance.
        /// </summary>
        /// <returns>A new copy.</returns>
        public override object Clone()
        {
            // The points array is copied, and PointF is a struct, so points in the copy can change
            // without affecting the original.
            var _new = new C1PolygonIcon()
            {
                Color = Color,
                Key = Key,
                Padding = Padding,
                Size = Size,
                ViewBox = ViewBox,
                AllowSmoothing = AllowSmoothing,
                IsClosed = IsClosed,
                Points = (PointF[])Points?.Clone(),
                Stroke = Stroke,
                StrokeThickness = StrokeThickness
            };
            return _new;
        }
    }
}

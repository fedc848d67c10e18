using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace C1.Framework
{
    /// <summary>
    /// Describes an icon represented by vector path.
    /// </summary>
    public class C1PathIcon : C1VectorIcon
    {
        #region Data

        private string _data;

        #endregion

        #region Object model

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PathIcon"/> class.
        /// </summary>
        public C1PathIcon()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PathIcon"/> class and sets its key.
        /// </summary>
        /// <param name="key">Key of icon.</param>
        public C1PathIcon(string key) : base(key)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1PathIcon"/> class and initializes it with a set of parameters.
        /// </summary>
        /// <param name="key">Key of icon.</param>
        /// <param name="size">Size of icon.</param>
        /// <param name="color">Color of icon.</param>
        /// <param name="data">Path data that describes icon geometry.</param>
        public C1PathIcon(string key, Size size, Color color, string data) : base(key, size, color)
        {
            Data = data;
        }

        /// <summary>
        /// Gets or sets string that represents path data of this icon.
        /// </summary>
        [DefaultValue("")]
        public string Data
        {
            get => _data;
            set
            {
                // The equality check keeps a change notification from being raised when the same
                // string is assigned again.
                if (_data != value)
                {
                    _data = value;
                    OnPropertyChanged(nameof(Data));
                }
            }
        }

        #endregion

        #region XML serialization

        /// <summary>
        /// Writes attributes and child elements of this instance to XML string.
        /// </summary>
        /// <param name="writer">XmlWriter from which the attributes are written.</param>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("pathIcon");
            XmlUtil.Write(writer, "allowSmoothing", AllowSmoothing, true);
            if (!IsEmptyColor)
            {
                // Color is stored as eight hex digits of its ARGB value, so alpha is kept; opaque
                // red gives "FFFF0000".
                writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
            }

            // Both empty and transparent stroke are left out, so reading back leaves Stroke at
            // whatever the new instance starts with.
            if (Stroke != Color.Empty && Stroke != Color.Transparent)
            {
                writer.WriteAttributeString("stroke0x", Stroke.ToArgb().ToString("X8"));
            }

            // Each XmlUtil.Write call takes a default value, matching the defaults ReadXml passes,
            // so the two methods must change together.
            XmlUtil.Write(writer, "data", Data, string.Empty);
            XmlUtil.Write(writer, "key", Key, string.Empty);
            XmlUtil.Write(writer, "size", Size, Size.Empty);
            XmlUtil.Write(writer, "padding", Padding, Thickness.Empty);
            XmlUtil.Write(writer, "viewBox", ViewBox, Rectangle.Empty);
            XmlUtil.Write(writer, "strokeThickness", StrokeThickness, 0f);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Sets object properties according to XmlNode instance read from XML string.
        /// </summary>
        /// <param name="node">XmlNode from which the attributes are read.</param>
        public override void ReadXml(XmlNode node)
        {
            // Key, color, stroke and data are applied only when present, so a missing attribute
            // keeps the current value instead of clearing it.
            string key = XmlUtil.Read(node, "key", string.Empty);
            if (key.Length > 0)
            {
                Key = key;
            }

            key = XmlUtil.Read(node, "color0x", string.Empty);
            if (key.Length > 0)
            {
                // AllowHexSpecifier parses "FFFF0000" into a negative int, which FromArgb accepts
                // as the full ARGB value.
                Color = Color.FromArgb(int.Parse(key, NumberStyles.AllowHexSpecifier));
            }

            key = XmlUtil.Read(node, "stroke0x", string.Empty);
            if (key.Length > 0)
            {
                Stroke = Color.FromArgb(int.Parse(key, NumberStyles.AllowHexSpecifier));
            }

            // Size, padding, view box and smoothing are always assigned, so missing attributes
            // reset them to their defaults.
            Size = XmlUtil.Read(node, "size", Size.Empty);
            Padding = XmlUtil.Read(node, "padding", Thickness.Empty);
            ViewBox = XmlUtil.Read(node, "viewBox", Rectangle.Empty);
            AllowSmoothing = XmlUtil.Read(node, "allowSmoothing", true);

            key = XmlUtil.Read(node, "data", string.Empty);
            if (key.Length > 0)
            {
                Data = key;
            }

            StrokeThickness = XmlUtil.Read(node, "strokeThickness", 0);
        }

        #endregion

        #region ICloneable

        /// <inheritdoc/>
        public override object Clone()
        {
            // Every serialized property is copied here; a new property needs adding both here and
            // to the XML methods.
            return new C1PathIcon
            {
                Color = Color,
                Key = Key,
                Padding = Padding,
                Size = Size,
                ViewBox = ViewBox,
                AllowSmoothing = AllowSmoothing,
                Stroke = Stroke,
                StrokeThickness = StrokeThickness,
                Data = Data
            };
        }

        #endregion
    }
}

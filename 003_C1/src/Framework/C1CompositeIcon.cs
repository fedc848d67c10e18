/*
 * Reads and writes a composite icon as XML and deep-copies it. Its children live in the observable
 * Icons collection, which ReadXml fills from child elements and WriteXml writes back. Each child
 * element name picks the concrete icon type, and each child serializes itself, so nesting works at
 * any depth.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    ///  Combine several other icons into one icon.
    /// </summary>
    /// <remarks>
    /// Icons in collection are rendered in the following order: first to last. As icons are drawn they compounded into one icon
    /// using alpha blending.
    /// </remarks>
    public class C1CompositeIcon : C1Icon
    {
        /// <summary>
        /// Get icons collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(C1IconCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ObservableCollection<C1Icon> Icons { get; } = new ObservableCollection<C1Icon>();

        /// <inheritdoc/>
        public override void ReadXml(System.Xml.XmlNode node)
        {
            // Key changes only when the attribute has text, so a missing key keeps the current
            // one.
            var key = XmlUtil.Read(node, "key", string.Empty);
            if (key.Length > 0)
            {
                Key = key;
            }

            key = XmlUtil.Read(node, "color0x", string.Empty);
            if (key.Length > 0)
            {
                // Hex ARGB is read back as a signed int. For example, opaque blue 0xFF0000FF is
                // written as "FF0000FF", parses to -16776961, and FromArgb restores the same
                // color.
                Color = System.Drawing.Color.FromArgb(int.Parse(key, System.Globalization.NumberStyles.AllowHexSpecifier));
            }

            // Unlike Key and Color, Size and Padding are always overwritten and fall back to Empty
            // when absent.
            Size = XmlUtil.Read(node, "size", System.Drawing.Size.Empty);
            Padding = XmlUtil.Read(node, "padding", Thickness.Empty);

            // Clearing first makes the read replace the children instead of appending to them.
            Icons.Clear();
            if (node.HasChildNodes)
            {
                foreach (System.Xml.XmlNode item in node.SelectSingleNode("icons").ChildNodes)
                {
                    C1Icon icon = null;
                    // Element names match those the child classes write. Any other name leaves
                    // icon null and is skipped.
                    switch (item.Name)
                    {
                        case "fontIcon":
                            icon = new C1FontIcon();
                            break;
                        case "bitmapIcon":
                            icon = new C1BitmapIcon();
                            break;
                        case "polygonIcon":
                            icon = new C1PolygonIcon();
                            break;
                        case "pathIcon":
                            icon = new C1PathIcon();
                            break;
                        case "compositeIcon":
                            // A nested composite recurses through this same method.
                            icon = new C1CompositeIcon();
                            break;
                    }
                    if (icon == null)
                    {
                        continue;
                    }
                    icon.ReadXml(item);
                    Icons.Add(icon);
                }
            }
        }

        /// <inheritdoc/>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("compositeIcon");

            if (!IsEmptyColor)
            {
                writer.WriteAttributeString("color0x", Color.ToArgb().ToString("X8"));
            }

            XmlUtil.Write(writer, "key", Key, string.Empty);
            XmlUtil.Write(writer, "size", Size, Size.Empty);
            XmlUtil.Write(writer, "padding", Padding, Thickness.Empty);

            // With no children the icons element is left out entirely. ReadXml's Clear then still
            // produces an empty collection.
            if (Icons.Count > 0)
            {
                writer.WriteStartElement("icons");
                foreach (var icon in Icons)
                {
                    icon.WriteXml(writer);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            var result = new C1CompositeIcon
            {
                Color = Color,
                Key = Key,
                Padding = Padding,
                Size = Size
            };

            foreach (var item in Icons)
            {
                // Each child is cloned, so the copy shares no child instances with the original.
                result.Icons.Add(item.Clone() as C1Icon);
            }

            return result;
        }
    }
}

/*
 * Writes and reads values as XML attributes in matching pairs. Each writer leaves the attribute
 * out when the value equals the given default, and each reader returns its default when an
 * attribute is missing, so a value equal to the default round-trips without being stored. Size,
 * Thickness and Rectangle are split into attributes named with a suffix appended to the base name.
 * GetSubNode hands back one shared, detached empty element when a child is missing, so readers can
 * be called on it and simply yield their defaults. Images are written only as Base64 but are read
 * from a file attribute first.
 */
using System;
using System.Xml;
using System.IO;
using System.Drawing;
using C1.Win.Util;
using System.Globalization;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.Framework
{
    /// <summary>
    /// help class for XML save and load.
    /// </summary>
    [DoNotObfuscateType]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class XmlUtil
    {
        // singleton node
        private static XmlElement _emptyNode;
        /// <summary>
        /// The empty element is created on its own throwaway document and never attached; because
        /// every missing-subnode lookup returns this same instance, any change made to it would be
        /// seen by all later callers.
        /// </summary>
        static XmlUtil()
        {
            XmlDocument doc = new XmlDocument();
            _emptyNode = doc.CreateElement("empty");
        }

        /// <summary>
        /// Gets an empty node.
        /// </summary>
        public static XmlElement EmptyNode
        {
            get { return _emptyNode; }
        }

        /// <summary>
        /// Gets sub node.
        /// </summary>
        /// <param name="node">The parent node.</param>
        /// <param name="subNodeName">The name of subnode.</param>
        /// <returns></returns>
        public static XmlNode GetSubNode(XmlNode node, string subNodeName)
        {
            // The name is treated as an XPath expression relative to node, so "Style" selects the
            // first child element named Style.
            XmlNode subNode = node.SelectSingleNode(subNodeName);
            if (subNode == null)
            {
                subNode = _emptyNode;
            }
            return subNode;
        }

        #region read node

        public static bool Read(XmlNode node, string attName, bool defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            // Boolean.Parse accepts the "True"/"False" text that the bool writer produces,
            // ignoring case; a malformed value throws rather than falling back to the default.
            return att != null ? Boolean.Parse(att.Value) : defVal;
        }

        public static decimal Read(XmlNode node, string attName, decimal defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            // Parsed with the current culture, matching the decimal writer's ToString(); the
            // double, float and int overloads instead use the invariant culture on both sides.
            return att != null ? Decimal.Parse(att.Value) : defVal;
        }

        public static double Read(XmlNode node, string attName, double defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            return att != null ? Double.Parse(att.Value, System.Globalization.CultureInfo.InvariantCulture) : defVal;
        }

        public static float Read(XmlNode node, string attName, float defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            return att != null ? Single.Parse(att.Value, System.Globalization.CultureInfo.InvariantCulture) : defVal;
        }

        public static int Read(XmlNode node, string attName, int defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            return att != null ? Int32.Parse(att.Value, System.Globalization.CultureInfo.InvariantCulture) : defVal;
        }

        public static string Read(XmlNode node, string attName, string defVal)
        {
            XmlAttribute att = node.Attributes[attName];
            return att != null ? att.Value : defVal;
        }

        public static Size Read(XmlNode node, string attName, Size defVal)
        {
            XmlAttribute attWidth = node.Attributes[attName + "Width"];
            XmlAttribute attHeight = node.Attributes[attName + "Height"];
            // Both attributes must be present: for attName "Min" it reads MinWidth and MinHeight,
            // and if only one exists the default is returned.
            return attWidth != null && attHeight != null ? new Size(Int32.Parse(attWidth.Value), Int32.Parse(attHeight.Value)) : defVal;
        }

        public static Thickness Read(XmlNode node, string attName, Thickness defVal)
        {
            XmlAttribute attTop = node.Attributes[attName + "Top"];
            XmlAttribute attLeft = node.Attributes[attName + "Left"];
            XmlAttribute attRight = node.Attributes[attName + "Right"];
            XmlAttribute attBottom = node.Attributes[attName + "Bottom"];
            // Attributes are looked up by name and then passed in the constructor's left, top,
            // right, bottom order, so the order in which the writer emits them does not matter.
            return attTop != null && attLeft != null && attRight != null && attBottom != null ? new Thickness(Int32.Parse(attLeft.Value), Int32.Parse(attTop.Value), Int32.Parse(attRight.Value), Int32.Parse(attBottom.Value)) : defVal;
        }

        public static Rectangle Read(XmlNode node, string attName, Rectangle defVal)
        {
            XmlAttribute attX = node.Attributes[attName + "X"];
            XmlAttribute attY = node.Attributes[attName + "Y"];
            XmlAttribute attWidth = node.Attributes[attName + "Width"];
            XmlAttribute attHeight = node.Attributes[attName + "Height"];
            return attX != null && attY != null && attWidth != null && attHeight != null
                ? new Rectangle(Int32.Parse(attX.Value), Int32.Parse(attY.Value), Int32.Parse(attWidth.Value), Int32.Parse(attHeight.Value))
                : defVal;
        }

        public static Image ReadImage(XmlNode node, string prefix)
        {
            XmlAttribute attFile = node.Attributes[prefix + "File"];
            if (attFile != null)
            {
                string one = attFile.Value;
                // Relative paths are resolved against the directory of the document the node was
                // loaded from; a node with no base URI keeps the path as written.
                if (!Path.IsPathRooted(one) && node.BaseURI.Length > 0)
                {
                    // Substring(6) drops exactly the six characters of the prefix checked on the
                    // next line.
                    string two = Path.GetDirectoryName(node.BaseURI);
                    // remove the file URI prefix from the directory name
                    if (two.StartsWith(@"file:\"))
                        two = two.Substring(6);
                    one = Path.Combine(two, one);
                }
                // A missing file is not an error; reading falls through to the Base64 attribute,
                // and null is returned when neither yields an image.
                if (File.Exists(one))
                {
                    return Image.FromFile(one);
                }
            }
            XmlAttribute attBase64 = node.Attributes[prefix + "Base64"];
            if (attBase64 != null)
            {
                return BinarySerializer.ImageFromBase64String(attBase64.Value);
            }
            return null;
        }
        #endregion

        #region write node

        public static void Write(XmlWriter writer, string attName, bool value, bool defVal)
        {
            // Skipping values equal to the default is what lets the matching Read overload return
            // that default when the attribute is absent.
            if (value != defVal)
                writer.WriteAttributeString(attName, value.ToString());
        }

        public static void Write(XmlWriter writer, string attName, decimal value, decimal defVal)
        {
            if (value != defVal)
                writer.WriteAttributeString(attName, value.ToString());
        }

        public static void Write(XmlWriter writer, string attName, double value, double defVal)
        {
            // Equals treats NaN as equal to NaN, so a NaN value with a NaN default is skipped,
            // whereas != would have written it.
            if (!value.Equals(defVal))
                writer.WriteAttributeString(attName, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Write(XmlWriter writer, string attName, float value, float defVal)
        {
            if (!value.Equals(defVal))
                writer.WriteAttributeString(attName, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Write(XmlWriter writer, string attName, int value, int defVal)
        {
            if (value != defVal)
                writer.WriteAttributeString(attName, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Write(XmlWriter writer, string attName, string value, string defVal)
        {
            // A null value is never written, so reading it back gives defVal even when that
            // default is non-null.
            if (value != null && value != defVal)
                writer.WriteAttributeString(attName, value);
        }

        public static void Write(XmlWriter writer, string attName, Size value, Size defVal)
        {
            // All four attributes are written together whenever the value differs, which satisfies
            // the reader's rule that every part must be present.
            if (value != defVal)
            {
                writer.WriteAttributeString(attName + "Width", value.Width.ToString());
                writer.WriteAttributeString(attName + "Height", value.Height.ToString());
            }
        }

        public static void Write(XmlWriter writer, string attName, Thickness value, Thickness defVal)
        {
            if (value != defVal)
            {
                writer.WriteAttributeString(attName + "Top", value.Top.ToString());
                writer.WriteAttributeString(attName + "Left", value.Left.ToString());
                writer.WriteAttributeString(attName + "Right", value.Right.ToString());
                writer.WriteAttributeString(attName + "Bottom", value.Bottom.ToString());
            }
        }

        public static void Write(XmlWriter writer, string attName, Rectangle value, Rectangle defVal)
        {
            if (value != defVal)
            {
                writer.WriteAttributeString(attName + "X", value.X.ToString());
                writer.WriteAttributeString(attName + "Y", value.Y.ToString());
                writer.WriteAttributeString(attName + "Width", value.Width.ToString());
                writer.WriteAttributeString(attName + "Height", value.Height.ToString());
            }
        }

        public static void WriteImage(XmlWriter writer, string prefix, Image image)
        {
            // Only the Base64 attribute is produced, never the file attribute; a null image writes
            // nothing, so ReadImage then returns null unless a file attribute exists.
            if (image != null)
            {
                string str = BinarySerializer.ImageToBase64String(image);
                writer.WriteAttributeString(prefix + "Base64", str);
            }
        }
        #endregion
    }
}

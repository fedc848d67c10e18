/*
 * Converts images to and from base64 text, either as strings or inside XML, keeping each image's
 * own encoded format. SaveImage writes what LoadImage reads back from a node's text. A null image
 * round-trips as no text and then as null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace C1.Win.Util
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    public static class BinarySerializer
    {
        public static String ImageToBase64String(Image image)
        {
            if (image != null)
            {
                using (var stream = new MemoryStream())
                {
                    // An image built in memory reports MemoryBmp as its raw format, so it is
                    // written as PNG instead.
                    ImageFormat format = image.RawFormat;
                    if (ImageFormat.MemoryBmp.Equals(format))
                        format = ImageFormat.Png;
                    image.Save(stream, format);
                    return System.Convert.ToBase64String(stream.ToArray());
                }
            }
            else
            {
                // Returns an empty string, not null, for a missing image; ImageFromBase64String
                // maps it back to null.
                return string.Empty;
            }
        }

        public static Image ImageFromBase64String(String base64String)
        {
            if (!string.IsNullOrEmpty(base64String))
            {
                // Malformed base64 throws here rather than returning null.
                // The stream stays open for the lifetime of the image, as GDI+ requires.
                var stream = new MemoryStream(System.Convert.FromBase64String(base64String));
                {
                    return Image.FromStream(stream);
                }
            }
            else
            {
                return null;
            }
        }

        public static void SaveImage(XmlWriter writer, Image image)
        {
            if (image != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    ImageFormat format = image.RawFormat;
                    if (ImageFormat.MemoryBmp.Equals(format))
                        format = ImageFormat.Png;
                    image.Save(stream, format);
                    // GetBuffer returns the whole internal array, which can be longer than the
                    // data, so only the first Length bytes are encoded.
                    writer.WriteBase64(stream.GetBuffer(), 0,(int)stream.Length);
                }
            }
        }

        /// <summary>
        /// Throws if node is null; empty inner text yields null.
        /// </summary>
        public static Image LoadImage(XmlNode node)
        {
            return ImageFromBase64String(node.InnerText);
        }
    }
}

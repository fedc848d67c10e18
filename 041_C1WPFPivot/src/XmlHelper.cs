using System;
using System.Xml;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Reads the attributes of view definitions.
    /// </summary>
    internal static class XmlHelper
    {
        /// <summary>
        /// The attribute <paramref name="name"/> of the reader's element as a bool; <paramref name="defaultValue"/> when missing or not a bool.
        /// </summary>
        internal static bool GetBoolAttribute(XmlReader reader, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(reader.GetAttribute(name), out value) ? value : defaultValue;
        }

        /// <summary>
        /// The attribute <paramref name="name"/> as a value of <paramref name="defaultValue"/>'s enum type; <paramref name="defaultValue"/>
        /// when missing or not one of its names.
        /// </summary>
        internal static object GetEnumAttribute(XmlReader reader, string name, Enum defaultValue)
        {
            string text = reader.GetAttribute(name);
            Type type = defaultValue.GetType();
            return text != null && Enum.IsDefined(type, text) ? Enum.Parse(type, text) : defaultValue;
        }
    }
}

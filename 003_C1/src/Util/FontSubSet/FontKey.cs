using System;
using System.Drawing;

namespace C1.Util
{
    /// <summary>
    /// Identifies a font face: the family name and the bold and italic styles.
    /// </summary>
    public struct FontKey : IEquatable<FontKey>
    {
        private readonly string _name;
        private readonly FontStyle _style;

        /// <summary>
        /// Only the bold and italic bits are kept, so the style takes one of four values.
        /// </summary>
        public FontKey(string name, bool bold, bool italic)
        {
            _name = name;
            _style = (bold ? FontStyle.Bold : FontStyle.Regular) | (italic ? FontStyle.Italic : FontStyle.Regular);
        }

        public string Name { get { return _name; } }
        public FontStyle Style { get { return _style; } }
        public bool Bold { get { return (_style & FontStyle.Bold) != 0; } }
        public bool Italic { get { return (_style & FontStyle.Italic) != 0; } }

        public bool Equals(FontKey other)
        {
            // Family names match regardless of case. GetHashCode uses the same comparer, so keys
            // that are equal here hash alike.
            return _style == other._style && string.Equals(_name, other._name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is FontKey && Equals((FontKey)obj);
        }

        public override int GetHashCode()
        {
            // A null name hashes as 0; default(FontKey) has a null name and regular style.
            return (_name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_name)) ^ (int)_style;
        }
    }
}

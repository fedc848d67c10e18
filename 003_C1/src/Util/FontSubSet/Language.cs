using System;

namespace C1.Util
{
    /// <summary>
    /// The language of a text format, as an OpenType language system tag packed big-endian.
    /// </summary>
    public enum Language : uint
    {
        /// <summary>The script's default language system.</summary>
        Default = 0
    }
}

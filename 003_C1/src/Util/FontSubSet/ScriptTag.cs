using System;

namespace C1.Util
{
    /// <summary>
    /// OpenType script tags: the four characters packed big-endian, as the script list stores them.
    /// </summary>
    public enum ScriptTag : uint
    {
        /// <summary>No script given; it is found from the characters.</summary>
        None = 0,
        /// <summary>The default script.</summary>
        DFLT = 0x44464C54,
        /// <summary>Text of no known script.</summary>
        Unknown = 0x7A7A7A7A
    }
}

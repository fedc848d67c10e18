using System;

namespace C1.Util
{
    /// <summary>
    /// OpenType language system tags: the four characters packed big-endian, as the script
    /// tables store them; 0 stands for a script's default language system.
    /// </summary>
    internal enum LanguageTag : uint
    {
    }
}

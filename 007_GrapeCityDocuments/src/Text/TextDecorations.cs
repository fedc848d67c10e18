using System;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Describes the text decorations that can be applied to a piece of text.
    /// </summary>
    [Flags]
    internal enum TextDecorations
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Line passes through into text.
        /// </summary>
        Strikethrough = 1 << 0,
        /// <summary>
        /// Line is drawn under text.
        /// </summary>
        Underline = 1 << 1
    }
}

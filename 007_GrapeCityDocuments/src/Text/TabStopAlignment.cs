namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Describes alignment of contents at tab stops.
    /// </summary>
    /// <seealso cref="TabStop.Alignment"/>
    /// <seealso cref="TabStop"/>
    /// <seealso cref="TextFormat.SetTabStops(System.Collections.Generic.IReadOnlyList{TabStop})"/>
    internal enum TabStopAlignment
    {
        /// <summary>
        /// Content is aligned to left at left-to-right flow or right at right-to-left flow.
        /// </summary>
        Leading,
        /// <summary>
        /// Content is aligned to right at left-to-right flow or left at right-to-left flow.
        /// </summary>
        Trailing,
        /// <summary>
        /// Content is aligned by center.
        /// </summary>
        Center,
        /// <summary>
        /// Content is aligned by the separator; 
        /// e.g. the decimal point.
        /// </summary>
        Separator
    }
}

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Describes alignment of paragraph content across and along 
    /// <see cref="TextRenderer.TextFlow"/>.
    /// </summary>
    /// <seealso cref="TextFormat.HorizontalAlignment"/>
    internal enum TextAlignment
    {
        /// <summary>
        /// Logical start of line; left for LR text, right for RL text.
        /// </summary>
        Leading,
        /// <summary>
        /// Logical end of line; right for LR text, left for RL text.
        /// </summary>
        Trailing,
        /// <summary>
        /// Center of the line.
        /// </summary>
        Center,
        /// <summary>
        /// Contents are justified between logical start and logical end of the line.
        /// The terminating line of paragraph is <see cref="Leading"/>.
        /// </summary>
        Justified,
        /// <summary>
        /// Contents are distributed from start to end of the line.
        /// </summary>
        Distributed
    }
}

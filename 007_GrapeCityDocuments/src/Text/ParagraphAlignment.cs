namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Describes alignment of paragraph along <see cref="TextRenderer.TextFlow"/>.
    /// </summary>
    /// <seealso cref="TextFormat.ParagraphAlignment"/>
    internal enum ParagraphAlignment
    {
        /// <summary>
        /// Logical start of flow.
        /// </summary>
        Near,
        /// <summary>
        /// Logical end of flow.
        /// </summary>
        Far,
        /// <summary>
        /// Center of flow.
        /// </summary>
        Center,
        /// <summary>
        /// Paragraphs are justified between logical start and logical end of flow.
        /// </summary>
        Justified,
        /// <summary>
        /// Paragraphs are distributed from start to end of flow.
        /// </summary>
        Distributed
    }
}

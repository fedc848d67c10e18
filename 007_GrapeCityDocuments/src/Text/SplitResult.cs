namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Result of line splitting operation.
    /// </summary>
    /// <seealso cref="TextAnalyzer.SplitLine(int, float)"/>
    /// <seealso cref="TextAnalyzer.SplitLine(TextRange, float)"/>
    internal enum SplitResult
    {
        /// <summary>
        /// Partial range was successfully split.
        /// </summary>
        Split,
        /// <summary>
        /// The range fits all available width in one line.
        /// </summary>
        FitAll,
        /// <summary>
        /// The range does not fit even one characters.
        /// </summary>
        CannotSplit
    }
}

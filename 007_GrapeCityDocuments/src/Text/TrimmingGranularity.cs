using System;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Defines trimming granularity.
    /// </summary>
    /// <seealso cref="InlineObject.GetMetrics(int, int)"/>
    /// <seealso cref="TextAnalyzer.GetLineMetrics(int, int, TrimmingGranularity)"/>
    /// <seealso cref="TextAnalyzer.SplitLine(int, float, TrimmingGranularity)"/>
    /// <seealso cref="TextAnalyzer.SplitLine(TextRange, float, TrimmingGranularity)"/>
    [Flags]
    internal enum TrimmingGranularity
    {
        /// <summary>
        /// Line is not trimmed;
        /// the layout width is used as specified.
        /// </summary>
        None = 0,
        /// <summary>
        /// Text is trimmed to the nearest character.
        /// </summary>
        Character = 1,
        /// <summary>
        /// Text is trimmed to the nearest word.
        /// </summary>
        Word = 2
    }
}

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Defines font width class values.
	/// </summary>
	/// <remarks>
	/// Specifies a relative change from the normal aspect ratio (width to height ratio)
	/// as specified by a font designer for the glyphs in a font.
	/// </remarks>
	internal static class Os2WidthClass
    {
        /// <summary>
        /// Ultra-condensed.
        /// </summary>
        public const int UltraCondensed = 1;
        /// <summary>
        /// Extra-condensed.
        /// </summary>
        public const int ExtraCondensed = 2;
        /// <summary>
        /// Condensed.
        /// </summary>
        public const int Condensed = 3;
        /// <summary>
        /// Semi-condensed.
        /// </summary>
        public const int SemiCondensed = 4;
        /// <summary>
        /// Normal (Medium).
        /// </summary>
        public const int Normal = 5;
        /// <summary>
        /// Semi-expanded.
        /// </summary>
        public const int SemiExpanded = 6;
        /// <summary>
        /// Expanded.
        /// </summary>
        public const int Expanded = 7;
        /// <summary>
        /// Extra-expanded.
        /// </summary>
        public const int ExtraExpanded = 8;
        /// <summary>
        /// Ultra-expanded.
        /// </summary>
        public const int UltraExpanded = 9;
    }
}

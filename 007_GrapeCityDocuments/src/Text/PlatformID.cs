namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Defines supported platform id.
	/// </summary>
	internal static class PlatformID
    {
        /// <summary>
        /// Unicode.
        /// </summary>
        public const int Unicode = 0;
        /// <summary>
        /// Macintosh.
        /// </summary>
        public const int Macintosh = 1;
        /// <summary>
        /// ISO (deprecated, 7bit ASCII).
        /// </summary>
        public const int ISO = 2;
        /// <summary>
        /// Microsoft.
        /// </summary>
        public const int Windows = 3;
        /// <summary>
        /// User-defined.
        /// </summary>
        public const int Custom = 4;
    }
}

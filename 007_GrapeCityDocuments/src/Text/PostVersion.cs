namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Defines font postscript table version.
    /// </summary>
    internal static class PostVersion
    {
        /// <summary>
        /// Version 1.0.
        /// </summary>
        public const int V10 = 0x_0001_0000;
        /// <summary>
        /// Version 2.0.
        /// </summary>
        public const int V20 = 0x_0002_0000;
        /// <summary>
        /// Version 2.5.
        /// </summary>
        public const int V25 = 0x_0002_5000;
        /// <summary>
        /// Version 3.0.
        /// </summary>
        public const int V30 = 0x_0003_0000;
    }
}

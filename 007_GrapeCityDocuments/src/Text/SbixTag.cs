namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Describes type of <see cref="GlyphBitmap"/> retrieved from font sbix table.
    /// </summary>
    internal enum SbixTag
    {
        /// <summary>
        /// Unknown bitmap type.
        /// </summary>
        Unknown,
        /// <summary>
        /// Jpeg bitmap.
        /// </summary>
        jpg,
        /// <summary>
        /// Png bitmap.
        /// </summary>
        png,
        /// <summary>
        /// Tiff bitmap.
        /// </summary>
        tiff,
        /// <summary>
        /// The graphic is a duplicate of another glyph.
        /// </summary>
        dupe
    }
}

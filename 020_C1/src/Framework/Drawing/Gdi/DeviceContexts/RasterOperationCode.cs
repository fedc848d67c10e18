namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    /// <summary>
    /// These are GDI ternary raster-operation codes passed to blit calls as they stand.
    /// </summary>
    public enum RasterOperationCode
    {
        /// <summary>
        /// Invert and DestinationInvert share 0x00550009, so Enum.ToString on that value may return
        /// either name.
        /// </summary>
        Invert = 5570569, // 0x00550009
        Blackness = 66, // 0x00000042
        Whiteness = 16711778, // 0x00FF0062
        SourceCopy = 13369376, // 0x00CC0020
        SourcePaint = 15597702, // 0x00EE0086
        SourceAnd = 8913094, // 0x008800C6
        SourceInvert = 6684742, // 0x00660046
        SourceErase = 4457256, // 0x00440328
        NotSourceCopy = 3342344, // 0x00330008
        NotSourceErase = 1114278, // 0x001100A6
        MergeCopy = 12583114, // 0x00C000CA
        MergePaint = 12255782, // 0x00BB0226
        PatCopy = 15728673, // 0x00F00021
        PatPaint = 16452105, // 0x00FB0A09
        PatInvert = 5898313, // 0x005A0049
        PatAnd = 10485961, // 0x00A000C9
        PatOr = 16384137, // 0x00F50225
        DestinationInvert = 5570569, // 0x00550009
    }
}

namespace C1.Framework.Drawing.Gdi
{
    /// <summary>
    /// Family values use the high nibble. OR them with FontPitch into one byte, e.g. Swiss |
    /// Variable = 0x22.
    /// </summary>
    public enum FontFamily : byte
    {
        Default = 0,
        Roman = 16, // 0x10
        Swiss = 32, // 0x20
        Modern = 48, // 0x30
        Script = 64, // 0x40
        Decorative = 80, // 0x50
    }
}

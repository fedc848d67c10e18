/*
 * Byte-sized font pitch values, with Default as zero.
 */
namespace C1.Framework.Drawing.Gdi
{
    public enum FontPitch : byte
    {
        Default = 0,
        Fixed = 1,
        Variable = 2,
    }
}

/*
 * Measurement units starting at World = 0, with Complex = -1 set apart below that range.
 */
namespace C1.Framework.Drawing.Gdi
{
    public enum GraphicsUnit
    {
        Complex = -1, // 0xFFFFFFFF
        World = 0,
        Display = 1,
        Pixel = 2,
        Point = 3,
        Inch = 4,
        Document = 5,
        Millimeter = 6,
    }
}

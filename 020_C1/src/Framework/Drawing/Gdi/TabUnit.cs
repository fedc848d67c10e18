/*
 * Tab measurement unit: Pixel is zero and the default, and Character is one.
 */
namespace C1.Framework.Drawing.Gdi
{
    public enum TabUnit
    {
        Pixel = 0,
        Character = 1,
    }
}

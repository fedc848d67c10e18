/*
 * Polygon fill rules numbered from 1; the zero default names neither rule.
 */
namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    public enum PolyFillMode
    {
        Alternate = 1,
        Winding = 2,
    }
}

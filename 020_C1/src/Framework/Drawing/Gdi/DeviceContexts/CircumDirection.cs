/*
 * Arc drawing directions numbered from 1; a zero value names neither direction.
 */
namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    public enum CircumDirection
    {
        Counterclockwise = 1,
        Clockwise = 2,
    }
}

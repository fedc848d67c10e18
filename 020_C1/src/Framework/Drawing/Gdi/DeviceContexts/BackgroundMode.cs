/*
 * Two background modes numbered from 1, so the zero default matches neither named member.
 */
namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    public enum BackgroundMode
    {
        Transparent = 1,
        Opaque = 2,
    }
}

/*
 * Graphics modes numbered from 1; the zero default matches no named member.
 */
namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    public enum GraphicsMode
    {
        Compatible = 1,
        Advance = 2,
    }
}

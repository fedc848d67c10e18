/*
 * Three hotkey prefix modes numbered 0 to 2, with None as the default.
 */
namespace C1.Framework.Drawing.Gdi
{
    public enum HotkeyPrefix
    {
        None = 0,
        Show = 1,
        Hide = 2,
    }
}

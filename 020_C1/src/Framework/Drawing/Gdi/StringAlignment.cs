/*
 * Alignment values in which Center, not Near, is zero and therefore the default.
 */
namespace C1.Framework.Drawing.Gdi
{
    public enum StringAlignment
    {
        Center = 0,
        Far = 1,
        Near = 2,
    }
}

/*
 * Whether a transform is appended or prepended; Append is the zero default.
 */
namespace C1.Framework.Drawing.Gdi
{
    public enum TransformOrder
    {
        Append = 0,
        Prepend = 1,
    }
}

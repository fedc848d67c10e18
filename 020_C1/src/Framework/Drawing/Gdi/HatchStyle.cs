/*
 * Six hatch patterns numbered 0 to 5, with Horizontal as the default.
 */
namespace C1.Framework.Drawing.Gdi
{
    public enum HatchStyle
    {
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3,
        Cross = 4,
        DiagonalCross = 5,
    }
}

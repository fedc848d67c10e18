/*
 * Three relation directions numbered 0 to 2, with Normal as the default.
 */
namespace C1.Framework.Text.Lexicons
{
    public enum RelationDirections
    {
        Normal = 0,
        Reverse = 1,
        Bidirectional = 2,
    }
}

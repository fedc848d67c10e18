/*
 * Combo drop-down styles: Default is zero and DropDownList is one.
 */
#nullable disable
namespace C1.Win.Input
{
    public enum DropDownStyle
    {
        Default = 0,
        DropDownList = 1,
    }
}

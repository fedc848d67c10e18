/*
 * Space allowance: none, narrow, wide or both, numbered 0 to 3.
 */
namespace C1.Win.Input.GrapeCity.Editors
{
    enum AllowSpace
    {
        None,
        Narrow,
        Wide,
        Both,
    }
}

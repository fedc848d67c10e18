/*
 * Declares an empty internal class that has no members or behaviour.
 */
namespace C1.Win.Input.Utils
{
    internal class FormatInfo
    {
    }
}

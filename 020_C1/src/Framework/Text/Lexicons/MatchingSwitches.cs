/*
 * Matching switches, where None is zero and Priority is one.
 */
namespace C1.Framework.Text.Lexicons
{
    public enum MatchingSwitches
    {
        None = 0,
        Priority = 1,
    }
}

/*
 * A one-method contract that matches text starting from a given index.
 */
namespace C1.Framework.Text.Lexicons
{
    public interface IPattern
    {
        int Match(string text, int startIndex);
    }
}

/*
 * A one-method contract that maps input text to a filtered string.
 */
namespace C1.Framework.Text.Lexicons
{
    public interface ITextFilter
    {
        string Filter(string text);
    }
}

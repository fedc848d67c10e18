/*
 * Six trimming modes numbered 0 to 5, with None as the default.
 */
namespace C1.Framework.Drawing.Gdi
{
    public enum StringTrimming
    {
        None = 0,
        Character = 1,
        Word = 2,
        EllipsisCharacter = 3,
        EllipsisWord = 4,
        EllipsisPath = 5,
    }
}

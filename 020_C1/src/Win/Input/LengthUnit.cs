/*
 * Unit for lengths: Char (zero and the default) or Byte.
 */
namespace C1.Win.Input
{
    public enum LengthUnit
    {
        Char,
        Byte,
    }
}

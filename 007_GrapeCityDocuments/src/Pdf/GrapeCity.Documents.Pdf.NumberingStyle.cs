/*
 * Page numbering styles, with Unset and Unknown placed after the five formatting styles.
 */
namespace GrapeCity.Documents.Pdf
{
  internal enum NumberingStyle
  {
    DecimalArabic,
    UppercaseRoman,
    LowercaseRoman,
    UppercaseLetters,
    LowercaseLetters,
    Unset,
    Unknown,
  }
}

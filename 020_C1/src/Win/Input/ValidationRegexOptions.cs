using System;

#nullable disable
namespace C1.Win.Input
{
    /// <summary>
    /// Each value equals the same-named System.Text.RegularExpressions.RegexOptions member, so a
    /// cast to RegexOptions keeps the meaning.
    /// </summary>
    [Flags]
    public enum ValidationRegexOptions
    {
        /// <summary>
        /// IgnoreCase (1) and Compiled (8) have no member here.
        /// </summary>
        None = 0,
        /// <summary>
        /// Exclude unnamed capture. Only named (?&lt;name&gt;...) captures are considered valid.
        /// </summary>
        ExplicitCapture = 4,
        /// <summary>
        /// Eliminates unescaped white space from the pattern and enables comments marked with #. This value is equivalent to the inline (?x) option.
        /// </summary>
        IgnorePatternWhitespace = 32, // 0x00000020
        /// <summary>
        /// Multiline mode. Changes the meaning of ^ and $ so they match at the beginning and end, respectively, of any line, and not just the beginning and end of the entire string. For more information, see the "Multiline Mode" section in the .NET regular expressions overview. This value is equivalent to the inline (?m) option.
        /// </summary>
        Multiline = 2,
        /// <summary>
        /// Specifies that the search will be from right to left instead of from left to right.
        /// </summary>
        RightToLeft = 64, // 0x00000040
        /// <summary>
        /// Single-line mode. Changes the meaning of the dot (.) so it matches every character (instead of every character except \n). This value is equivalent to the inline (?s) option.
        /// </summary>
        Singleline = 16, // 0x00000010
        /// <summary>
        /// Enable ECMAScript-compliant behavior for the expression. This value can be used only with the IgnoreCase, Multiline, and Compiled values. The use of this value with any other values results in an exception.
        /// </summary>
        ECMAScript = 256, // 0x00000100
    }
}

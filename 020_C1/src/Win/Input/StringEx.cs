/*
 * Trims whitespace from the start, the end or both ends of a string, as chosen by two flags.
 */
using System;

namespace C1.Win.Input
{
    static class StringEx
    {
        internal static string TrimSpaces(this string text, bool trimStart, bool trimEnd)
        {
            // Null passes through unchanged. With both flags false, the text comes back untouched.
            if (text != null)
            {
                if (trimEnd)
                {
                    if (trimStart)
                        return text.Trim();
                    else
                        return text.TrimEnd();
                }
                else if (trimStart)
                {
                    return text.TrimStart();
                }
            }
            return text;
        }
    }
}

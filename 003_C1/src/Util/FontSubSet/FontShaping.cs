using System;

namespace C1.Util
{
    /// <summary>
    /// Text tests that choosing a font for shaping needs.
    /// </summary>
    internal static class FontShaping
    {
        /// <summary>
        /// True when the text holds a right-to-left (Hebrew or Arabic type) character.
        /// </summary>
        public static bool IsRightToLeft(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                var cp = char.IsSurrogatePair(text, i) ? char.ConvertToUtf32(text, i++) : text[i];
                var bidiClass = UCDTables.GetBidiClass(cp);
                if (bidiClass == BidiClass.R || bidiClass == BidiClass.AL)
                    return true;
            }
            return false;
        }
    }
}

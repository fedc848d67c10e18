using System;

namespace C1.Util
{
    /// <summary>
    /// Word_Break property values (UAX #29).
    /// </summary>
    internal enum WordBreak : byte
    {
        /// <summary>
        /// The member order fixes the byte values read from UCDTables.bin. Other must stay 0
        /// because GetWordBreak returns it as the default.
        /// </summary>
        Other,
        CR,
        LF,
        Newline,
        Extend,
        ZWJ,
        Regional_Indicator,
        Format,
        Katakana,
        Hebrew_Letter,
        ALetter,
        Single_Quote,
        Double_Quote,
        MidNumLet,
        MidLetter,
        MidNum,
        Numeric,
        ExtendNumLet,
        E_Base,
        E_Modifier,
        Glue_After_Zwj,
        E_Base_GAZ
    }
}

using System;

namespace C1.Util.Localization
{
    /// <summary>
    /// The language used to localize the strings of a control's parts.
    /// </summary>
    public enum Language
    {
        Default,
        English
    }
}

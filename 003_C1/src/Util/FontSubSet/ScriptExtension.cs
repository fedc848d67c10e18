using System;

namespace C1.Util
{
    /// <summary>
    /// The Script_Extensions set of a code point: 0 when it has none, otherwise the number of the
    /// set in the character tables (see <see cref="UCDTables.ExtensionToScriptCodes"/>).
    /// </summary>
    internal enum ScriptExtension : byte
    {
        None = 0
    }
}

using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how cells start editing.
    /// </summary>
    [Flags]
    public enum EditFlags
    {
        None = 0,
        EditOnRequest = 1,
        DelayedCommit = 0x10,
        All = EditOnRequest
    }
}

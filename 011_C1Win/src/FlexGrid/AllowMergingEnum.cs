using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how cells with equal contents merge.
    /// </summary>
    public enum AllowMergingEnum
    {
        None,
        Free,
        RestrictRows,
        RestrictCols,
        RestrictAll,
        FixedOnly,
        Spill,
        Nodes,
        Custom,
        Default = None
    }
}

using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the relation of a node to another one.
    /// </summary>
    public enum NodeTypeEnum
    {
        Root,
        FirstChild,
        LastChild,
        FirstSibling,
        LastSibling,
        NextSibling,
        PreviousSibling,
        Parent
    }
}

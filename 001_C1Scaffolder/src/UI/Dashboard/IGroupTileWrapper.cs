using System.Collections.Generic;

namespace C1.Scaffolder.UI.Dashboard
{
    /// <summary>
    /// A node of the dashboard layout tree: a group or a tile, wrapping its model object.
    /// </summary>
    internal interface IGroupTileWrapper
    {
        IGroupTileWrapper Parent { get; }

        IList<IGroupTileWrapper> Children { get; }

        object Object { get; }

        bool IsSelected { get; set; }

        bool IsDropTarget { get; set; }
    }
}

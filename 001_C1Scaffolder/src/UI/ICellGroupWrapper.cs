using System.Collections.Generic;

namespace C1.Scaffolder.UI
{
    /// <summary>
    /// A node of the multi-row layout tree: a cell group or a cell.
    /// </summary>
    internal interface ICellGroupWrapper
    {
        ICellGroupWrapper Parent { get; }

        IList<ICellGroupWrapper> Children { get; }

        object Object { get; }
    }
}

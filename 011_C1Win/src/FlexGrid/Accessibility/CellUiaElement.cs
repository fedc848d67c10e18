using System;
using System.Windows.Automation.Provider;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The UI Automation element of a cell.
    /// </summary>
    internal class CellUiaElement
    {
    }
}

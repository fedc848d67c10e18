using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The accessible object of a cell.
    /// </summary>
    internal class CellAccessibleObject : AccessibleObject
    {
    }
}

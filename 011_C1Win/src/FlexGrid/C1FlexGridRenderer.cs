using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Draws the cells of a grid; the grid calls it when set.
    /// </summary>
    public abstract class C1FlexGridRenderer
    {
    }
}

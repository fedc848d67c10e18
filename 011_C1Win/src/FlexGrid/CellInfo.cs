using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The sparse per-cell data: style, check, image and user data.
    /// </summary>
    internal class CellInfo
    {
    }
}

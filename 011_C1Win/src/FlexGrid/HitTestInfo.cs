using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// What lies at a point of the grid.
    /// </summary>
    public struct HitTestInfo
    {
        internal HitTestInfo(int x, int y, int row, int col, HitTestTypeEnum type, bool inFilterIcon) : this()
        {
        }
    }
}

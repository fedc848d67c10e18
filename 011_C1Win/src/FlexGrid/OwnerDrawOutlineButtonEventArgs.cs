using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the OwnerDrawOutlineButton event.
    /// </summary>
    public class OwnerDrawOutlineButtonEventArgs : OwnerDrawCellEventArgs
    {
        internal OwnerDrawOutlineButtonEventArgs(C1FlexGridBase grid, Graphics g, int row, int col, int level, CellStyle style, Rectangle rc, string text, Image img)
            : base(grid, g, row, col, style, rc, text, img)
        {
            Level = level;
        }

        /// <summary>Gets the outline level of the button.</summary>
        public int Level { get; }
    }
}

using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the OwnerDrawCell and CellFormatting events.
    /// </summary>
    public class OwnerDrawCellEventArgs : EventArgs
    {
        private C1FlexGridBase _grid;

        /// <summary>
        /// Initializes a new instance of the <see cref="OwnerDrawCellEventArgs"/> class.
        /// </summary>
        public OwnerDrawCellEventArgs(C1FlexGridBase grid, Graphics g, int row, int col, CellStyle style, Rectangle rc, string text, Image img)
            : this(grid, g, row, col, style, rc, text, null, -1, img, null)
        {
        }

        internal OwnerDrawCellEventArgs(C1FlexGridBase grid, Graphics g, int row, int col, CellStyle style, Rectangle rc, string text, string search, int startSearchIndex, Image img, Sparkline sparkline)
        {
            _grid = grid;
            Graphics = g;
            Row = row;
            Col = col;
            Style = style;
            Bounds = rc;
            Text = text;
            Search = search;
            StartSearchIndex = startSearchIndex;
            Image = img;
            Sparkline = sparkline;
            // an empty rectangle means the grid only measures the cell
            Measuring = rc.IsEmpty;
        }

        /// <summary>Gets the graphics to draw on.</summary>
        public Graphics Graphics { get; }
        /// <summary>Gets the index of the row.</summary>
        public int Row { get; }
        /// <summary>Gets the index of the column.</summary>
        public int Col { get; }
        /// <summary>Gets the bounds of the cell.</summary>
        public Rectangle Bounds { get; }
        /// <summary>Gets or sets the style used to draw the cell.</summary>
        public CellStyle Style { get; set; }
        /// <summary>Gets or sets the text of the cell.</summary>
        public string Text { get; set; }
        /// <summary>Gets or sets the image of the cell.</summary>
        public Image Image { get; set; }
        /// <summary>Gets or sets whether the handler drew the cell.</summary>
        public bool Handled { get; set; }
        /// <summary>Gets whether the grid is only measuring the cell.</summary>
        public bool Measuring { get; }

        internal string Search { get; }
        internal int StartSearchIndex { get; }
        internal Sparkline Sparkline { get; }
        internal C1.Win.FlexGrid.Util.Styles.Style StyleDisplay
        {
            get { return Style != null ? Style._style : null; }
        }

        /// <summary>
        /// Draws the given parts of the cell with its current style, text and image.
        /// </summary>
        public void DrawCell(DrawCellFlags flags)
        {
            _grid.DrawCellBase(Graphics, Row, Col, StyleDisplay, Bounds, Text, Search, StartSearchIndex, Image, flags, Sparkline);
        }

        /// <summary>
        /// Draws the whole cell.
        /// </summary>
        public void DrawCell()
        {
            DrawCell(DrawCellFlags.All);
        }
    }

    /// <summary>
    /// Represents the method that handles the OwnerDrawCell event.
    /// </summary>
    public delegate void OwnerDrawCellEventHandler(object sender, OwnerDrawCellEventArgs e);
}

namespace C1.Chart
{
    /// <summary>
    /// A rectangle in device coordinates, as the chart engine and the series exchange it.
    /// </summary>
    public struct _Rect
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="_Rect"/> structure.
        /// </summary>
        public _Rect(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gets or sets the x-coordinate of the left edge.
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// Gets or sets the y-coordinate of the top edge.
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Gets the x-coordinate of the right edge.
        /// </summary>
        public double Right
        {
            get { return Left + Width; }
        }

        /// <summary>
        /// Gets the y-coordinate of the bottom edge.
        /// </summary>
        public double Bottom
        {
            get { return Top + Height; }
        }

        /// <summary>
        /// Determines whether the point lies inside the rectangle (right and bottom edges excluded).
        /// </summary>
        public bool Contains(double x, double y)
        {
            return x >= Left && x < Right && y >= Top && y < Bottom;
        }
    }
}

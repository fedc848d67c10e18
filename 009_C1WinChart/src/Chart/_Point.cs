namespace C1.Chart
{
    /// <summary>
    /// A point, in device coordinates or as fractions of a rectangle.
    /// </summary>
    public struct _Point
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="_Point"/> structure.
        /// </summary>
        public _Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Gets or sets the x-coordinate.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the y-coordinate.
        /// </summary>
        public double Y { get; set; }
    }
}

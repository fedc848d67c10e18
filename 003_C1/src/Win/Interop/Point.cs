namespace C1.Win.Interop
{
    /// <summary>
    /// A point with double coordinates (the System.Windows.Point alternative used by <see cref="Matrix"/>).
    /// </summary>
    public struct Point
    {
        /// <summary>Initializes a new point.</summary>
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>Gets or sets the X coordinate.</summary>
        public double X { get; set; }

        /// <summary>Gets or sets the Y coordinate.</summary>
        public double Y { get; set; }

        /// <summary>Returns "X; Y".</summary>
        public override string ToString()
        {
            return string.Format("{0}; {1}", X, Y);
        }
    }
}

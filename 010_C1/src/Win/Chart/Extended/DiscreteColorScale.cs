using C1.Chart;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C1.Win.Chart.Extended.Localization;

namespace C1.Win.Chart.Extended
{
    /// <summary>
    /// Defines discrete color scale for a heatmap based on a list of intervals and corresponding colors.
    /// </summary>
    public class DiscreteColorScale : DiscreteColorScaleBase
    {
        /// <summary>
        /// Represents discrete color scale interval, similar to a key/value pair.
        /// </summary>
        public class Interval : IInterval
        {
            /// <summary>
            /// Gets or sets the color of the interval.
            /// </summary>
            public Color Color { get; set; }

            /// <summary>
            /// Gets or sets the maximum value of the interval.
            /// </summary>
            public double Max { get; set; }

            /// <summary>
            /// Gets or sets the minimum value of the interval.
            /// </summary>
            public double Min { get; set; }

            /// <summary>
            /// Gets or sets the name of the interval.
            /// </summary>
            public string Name { get; set; }
            
            /// <summary>
            /// The shared scale code reads colours as ARGB integers, so the Color property is
            /// converted here.
            /// </summary>
            int IInterval.Color
            {
                get
                {
                    return Color.ToArgb();
                }
            }

            /// <summary>
            /// Initializes new instance of the DiscreteColorScale.Interval class.
            /// </summary>
            /// <param name="min">Minimum value of the interval.</param>
            /// <param name="max">Maximum value of the interval.</param>
            /// <param name="color">Color of the interval.</param>
            /// <param name="name">Name of the interval.</param>
            public Interval(double min, double max, Color color, string name)
            {
                Min = min;
                Max = max;
                Color = color;
                Name = name;
            }
        }

        /// <summary>
        /// Gets or sets the collection of intervals defining the discrete color scale.
        /// </summary>
        [C1Description("DiscreteColorScale.Intervals", "Gets or sets the collection of intervals defining the discrete color scale.")]
        public List<Interval> Intervals { get; set; }

        override protected IList<IInterval> GetIntervals()
        {
            if (Intervals == null)
            {
                return null;
            }
            // The list is copied into a new IInterval list each call; edits to Intervals show up
            // on the next lookup.
            return Intervals.ToList<IInterval>();
        }
    }
}

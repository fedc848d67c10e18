using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace C1.Chart
{
    /// <summary>
    /// Defines color scale based on a list of colors. The linear color interpolation from the list is used.
    /// </summary>
    public abstract class GradientColorScaleBase : IColorScale, ILegendItemsProvider
    {
        /// <summary>
        /// Gets the list of colors.
        /// Colors are first converted to integer values (as <see cref="System.Drawing.Color.ToArgb"/> does),
        /// and color interpolation between them is performed, to produce target color that is converted then to 
        /// <see cref="System.Drawing.Color"/>.
        /// </summary>
        protected internal abstract IList<int> GetColors();

        /// <summary>
        /// Gets or sets the minimum value for the scale.
        /// </summary>
        public double Min { get; set; }

        /// <summary>
        /// Gets or sets the maximum value for the scale.
        /// </summary>
        public double Max { get; set; }

        /// <summary>
        /// Converts the given value into a color using the color list and linear color interpolation.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>Integer representation of color.</returns>
        int IColorScale.Convert(double value)
        {
            var colors = GetColors();
            int n = colors != null ? colors.Count : 0;
            if (n == 0)
            {
                return 0;
            }
            // The value is mapped to a fractional index; for example, Min 0, Max 10 and 3 colours
            // turn value 5 into d = 1, the middle colour. If Min equals Max, the division gives
            // NaN or infinity.
            var d = (colors.Count - 1) * (value - Min) / (Max - Min);
            int i = (int)d;
            // Values outside Min..Max get 0, which is transparent black.
            if (i < 0 || d < 0 || d > colors.Count - 1)
            {
                return 0;
            }
            // The exact top value returns the last colour directly, since interpolating would read
            // colours[n].
            if (d == n - 1)
            {
                return colors[n - 1];
            }
            var clr =  _Color.Interpolate(new _Color(colors[i]), new _Color(colors[i + 1]), d - i);
            return clr.ToArgb();
        }

        /// <summary>
        /// Always returns null, since color scale doesn't have its own axis.
        /// Axis of the Heatmap should be used.
        /// </summary>
        IColorAxis IColorScale.Axis
        {
            get { return null; }
        }

        int ILegendItemsProvider.GetLegendItemLength()
        {
            var colors = GetColors();
            if (colors == null)
            {
                return 0;
            }
            return colors.Count;
        }

        string ILegendItemsProvider.GetLegendItemName(int index)
        {
            var colors = GetColors();
            if (colors == null || index < 0 || index >= colors.Count)
            {
                return null;
            }
            // Legend labels are evenly spaced values; for example, Min 0, Max 10 and 3 colours
            // give 0, 5 and 10. With one colour this divides by zero.
            return (Min + index * (Max - Min) / (colors.Count - 1)).ToString();
        }

        _Style ILegendItemsProvider.GetLegendItemStyle(int index)
        {
            var colors = GetColors();
            if (colors == null || index < 0 || index >= colors.Count)
            {
                return null;
            }
            return new _Style { Fill = colors[index] };
        }
    }

    /// <summary>
    /// Defines discrete color scale for a heatmap. Interavls are used to map a value into corresponding color.
    /// </summary>
    public abstract class DiscreteColorScaleBase : IColorScale, ILegendItemsProvider
    {
        /// <summary>
        /// Represents a discrete color scale interval, similar to a key/value pair.
        /// </summary>
        protected interface IInterval
        {
            /// <summary>
            /// Gets the minimum value of the interval.
            /// </summary>
            double Min { get; }

            /// <summary>
            /// Gets the maximum value of the interval.
            /// </summary>
            double Max { get; }

            /// <summary>
            /// Gets the color of the interval.
            /// </summary>
            int Color { get; }

            /// <summary>
            /// Gets the name of the interval.
            /// </summary>
            string Name { get; }
        }

        /// <summary>
        /// Gets the collection of intervals.
        /// </summary>
        /// <returns>The list of <see cref="IInterval"/>.</returns>
        protected abstract IList<IInterval> GetIntervals();

        int IColorScale.Convert(double value)
        {
            var intervals = GetIntervals();
            if (intervals != null)
            {
                for (int i = 0; i < intervals.Count; i++)
                {
                    // Both interval ends are inclusive and the first match wins, so a value on a
                    // shared boundary takes the earlier interval's colour; unmatched values get 0.
                    if (value >= intervals[i].Min && value <= intervals[i].Max)
                    {
                        return intervals[i].Color;
                    }
                }
            }
            return 0;
        }

        IColorAxis IColorScale.Axis
        {
            get { return null; }
        }

        int ILegendItemsProvider.GetLegendItemLength()
        {
            var intervals = GetIntervals();
            if (intervals == null)
            {
                return 0;
            }
            return intervals.Count;
        }

        string ILegendItemsProvider.GetLegendItemName(int index)
        {
            var intervals = GetIntervals();
            // Only the upper bound is checked, so a negative index is not caught here.
            if (intervals == null || index >= intervals.Count)
            {
                return null;
            }
            return intervals[index].Name;
        }

        _Style ILegendItemsProvider.GetLegendItemStyle(int index)
        {
            var intervals = GetIntervals();
            if (intervals == null || index >= intervals.Count)
            {
                return null;
            }
            return new _Style { Fill = intervals[index].Color, Stroke = Color.Black.ToArgb() };
        }
    }

    internal class _Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public _Color() { }
        /// <summary>
        /// The default alpha of 1 is a byte value, which is almost fully transparent, not opaque.
        /// </summary>
        public _Color(byte r, byte g, byte b, byte a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }
        public _Color(int clr)
        {
            R = (byte)((clr >> 16) & 0xff);
            G = (byte)((clr >> 8) & 0xff);
            B = (byte)(clr & 0xff);
            A = (byte)((clr >> 24) & 0xff);
        }

        public int ToArgb()
        {
            // This reassembles the ARGB layout used by the int constructor; an alpha of 128 or
            // more makes the result negative.
            return (B) + (G << 8) + (R << 16) + (A << 24);
        }

        public static _Color Interpolate(_Color clr1, _Color clr2, double pos)
        {
            double a = clr1.A + (clr2.A - clr1.A) * pos;
            double r = clr1.R + (clr2.R - clr1.R) * pos;
            double g = clr1.G + (clr2.G - clr1.G) * pos;
            double b = clr1.B + (clr2.B - clr1.B) * pos;
            // Channels are cut off toward zero instead of rounded.
            return new _Color((byte)r, (byte)g, (byte)b, (byte)a);
        }
    }

    internal interface ILegendItemsProvider
    {
        int GetLegendItemLength();
        string GetLegendItemName(int index);
        _Style GetLegendItemStyle(int index);
    }
}

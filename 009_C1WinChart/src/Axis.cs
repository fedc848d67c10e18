using System;
using System.Collections.Generic;
using System.Globalization;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// An axis of the chart: it maps data values to the plot area and draws its line, tick marks and labels.
    /// </summary>
    public class Axis : IAxis, IStyleProvider
    {
        private readonly AxisType _axisType;
        private IChart _chart;
        private double _min, _max = 1;
        private double? _majorUnit;
        private string _format;

        /// <summary>
        /// Initializes a new instance of the <see cref="Axis"/> class: a horizontal axis below the plot area.
        /// </summary>
        public Axis()
            : this(AxisType.X, Position.Bottom)
        {
        }

        internal Axis(AxisType axisType, Position position)
        {
            _axisType = axisType;
            Position = position;
            MajorTickMarks = TickMark.Outside;
            AxisLine = true;
            TickLength = 5;
        }

        /// <summary>
        /// Gets the axis type.
        /// </summary>
        public virtual AxisType AxisType
        {
            get { return _axisType; }
        }

        /// <summary>
        /// Gets or sets the side of the plot area where the axis stands.
        /// </summary>
        [C1Description("Axis.Position", "Gets or sets the side of the plot area where the axis stands.")]
        public Position Position { get; set; }

        /// <summary>
        /// Gets or sets whether the axis runs in the reverse direction.
        /// </summary>
        [C1Description("Axis.Reversed", "Gets or sets whether the axis runs in the reverse direction.")]
        public bool Reversed { get; set; }

        /// <summary>
        /// Gets or sets how the major tick marks are drawn.
        /// </summary>
        [C1Description("Axis.MajorTickMarks", "Gets or sets how the major tick marks are drawn.")]
        public TickMark MajorTickMarks { get; set; }

        /// <summary>
        /// Gets or sets whether the axis line is drawn.
        /// </summary>
        [C1Description("Axis.AxisLine", "Gets or sets whether the axis line is drawn.")]
        public bool AxisLine { get; set; }

        /// <summary>
        /// Gets or sets the length of the tick marks in pixels.
        /// </summary>
        [C1Description("Axis.TickLength", "Gets or sets the length of the tick marks in pixels.")]
        public int TickLength { get; set; }

        IChart IAxis.Chart
        {
            get { return _chart; }
            set { _chart = value; }
        }

        _Rect IAxis.Rect
        {
            get { return Rect; }
        }

        internal _Rect Rect { get; set; }

        double IAxis.Convert(double value)
        {
            return Convert(value);
        }

        internal double Convert(double value)
        {
            double f = _max != _min ? (value - _min) / (_max - _min) : 0.5;
            if (Reversed)
            {
                f = 1 - f;
            }
            return AxisType == AxisType.X ? Rect.Left + f * Rect.Width : Rect.Bottom - f * Rect.Height;
        }

        void IAxis.UpdateActualLimits(DataType dataType, double min, double max, double? majorUnit, string format)
        {
            _min = min;
            _max = max;
            _majorUnit = majorUnit;
            _format = format;
        }

        /// <summary>
        /// Gets the thickness the axis takes beside the plot area: its labels and tick marks.
        /// </summary>
        /// <param name="engine">The engine that measures the labels.</param>
        /// <param name="maxWidth">The most the axis may take.</param>
        protected virtual double GetHeight(IRenderEngine engine, double maxWidth)
        {
            double h = 0;
            foreach (var label in GetLabels())
            {
                var size = engine.MeasureString(label.Value);
                h = Math.Max(h, AxisType == AxisType.X ? size.Height : size.Width);
            }
            h += (MajorTickMarks == TickMark.None ? 0 : TickLength) + 2;
            return Math.Min(h, maxWidth);
        }

        internal double Measure(IRenderEngine engine, double maxWidth)
        {
            return GetHeight(engine, maxWidth);
        }

        /// <summary>
        /// The label values: multiples of the major unit within the range; without a unit, a round step that gives about five labels.
        /// </summary>
        internal List<KeyValuePair<double, string>> GetLabels()
        {
            var labels = new List<KeyValuePair<double, string>>();
            double range = _max - _min;
            double step = _majorUnit ?? 0;
            if (step <= 0 && range > 0)
            {
                double raw = range / 5, mag = Math.Pow(10, Math.Floor(Math.Log10(raw))), norm = raw / mag;
                step = (norm < 1.5 ? 1 : norm < 3 ? 2 : norm < 7 ? 5 : 10) * mag;
            }
            if (step <= 0 || double.IsNaN(step) || double.IsInfinity(step))
            {
                return labels;
            }
            for (double k = Math.Ceiling(_min / step); k * step <= _max + step * 1e-9; k++)
            {
                double v = Math.Round(k * step, 12);
                labels.Add(new KeyValuePair<double, string>(v, v.ToString(_format ?? "G", CultureInfo.CurrentCulture)));
            }
            return labels;
        }

        /// <summary>
        /// Draws the axis in its rectangle; an axis that renders its own lets it go first.
        /// </summary>
        internal void Render(IRenderEngine engine)
        {
            var custom = this as ICustomRendering;
            if (custom == null || custom.OnRendering(engine))
            {
                var r = Rect;
                int tick = MajorTickMarks == TickMark.None ? 0 : TickLength;
                engine.SetStroke(System.Drawing.Color.Gray.ToArgb());
                engine.SetFill(null);
                bool horizontal = AxisType == AxisType.X;
                bool near = Position == Position.Bottom || Position == Position.Right;
                double edge = horizontal ? (near ? r.Top : r.Bottom) : (near ? r.Left : r.Right);
                double dir = near ? 1 : -1;
                if (AxisLine)
                {
                    if (horizontal)
                    {
                        engine.DrawLine(r.Left, edge, r.Right, edge);
                    }
                    else
                    {
                        engine.DrawLine(edge, r.Top, edge, r.Bottom);
                    }
                }
                foreach (var label in GetLabels())
                {
                    double pos = Convert(label.Key);
                    var size = engine.MeasureString(label.Value);
                    if (horizontal)
                    {
                        if (tick > 0)
                        {
                            engine.DrawLine(pos, edge, pos, edge + dir * tick);
                        }
                        double y = near ? edge + tick + 1 : edge - tick - 1 - size.Height;
                        engine.DrawString(label.Value, pos - size.Width / 2, y);
                    }
                    else
                    {
                        if (tick > 0)
                        {
                            engine.DrawLine(edge, pos, edge + dir * tick, pos);
                        }
                        double x = near ? edge + tick + 1 : edge - tick - 1 - size.Width;
                        engine.DrawString(label.Value, x, pos - size.Height / 2);
                    }
                }
            }
            if (custom != null)
            {
                custom.OnRendered(engine);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// The chart control: it lays out the plot area, its axes and the axes its series bring, draws the series,
    /// their data labels and the legend, and finds the data point under a point.
    /// </summary>
    public class FlexChart : Control, IChart, IHitTester
    {
        private const int Gap = 8, Swatch = 12;

        private readonly SeriesCollection _series = new SeriesCollection();
        private readonly Axis _axisX = new Axis(AxisType.X, Position.Bottom);
        private readonly Axis _axisY = new Axis(AxisType.Y, Position.Left);
        private readonly List<HitRegion> _hits = new List<HitRegion>();
        private _Rect _plotRect;
        private bool _rotated;
        private string _dataLabelFormat;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexChart"/> class.
        /// </summary>
        public FlexChart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            ((IAxis)_axisX).Chart = this;
            ((IAxis)_axisY).Chart = this;
            _series.CollectionChanged += OnSeriesChanged;
        }

        /// <summary>
        /// Occurs before a data label is drawn; the handler may change its text.
        /// </summary>
        public event EventHandler<RenderDataLabelEventArgs> RenderDataLabel;

        /// <summary>
        /// Gets the series of the chart.
        /// </summary>
        [C1Description("FlexChart.Series", "Gets the series of the chart.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SeriesCollection Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Gets the horizontal axis.
        /// </summary>
        [C1Description("FlexChart.AxisX", "Gets the horizontal axis.")]
        public Axis AxisX
        {
            get { return _axisX; }
        }

        /// <summary>
        /// Gets the vertical axis.
        /// </summary>
        [C1Description("FlexChart.AxisY", "Gets the vertical axis.")]
        public Axis AxisY
        {
            get { return _axisY; }
        }

        /// <summary>
        /// Gets or sets whether the chart is rotated: the series swap what they lay along X and Y.
        /// </summary>
        [C1Description("FlexChart.Rotated", "Gets or sets whether the chart is rotated.")]
        [DefaultValue(false)]
        public bool Rotated
        {
            get { return _rotated; }
            set
            {
                _rotated = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the composite format of the data labels, such as "{0:0.0}"; null shows no labels.
        /// </summary>
        [C1Description("FlexChart.DataLabelFormat", "Gets or sets the composite format of the data labels; null shows no labels.")]
        [DefaultValue(null)]
        public string DataLabelFormat
        {
            get { return _dataLabelFormat; }
            set
            {
                _dataLabelFormat = value;
                Invalidate();
            }
        }

        IList<ISeries> IChart.Series
        {
            get { return _series.List; }
        }

        IAxis IChart.AxisX
        {
            get { return _axisX; }
        }

        IAxis IChart.AxisY
        {
            get { return _axisY; }
        }

        bool IChart.IsRotated()
        {
            return _rotated;
        }

        _Rect IChart.GetPlotRect()
        {
            return _plotRect;
        }

        void IHitTester.Add(_Rect rect, int seriesIndex, int pointIndex, double x, double y)
        {
            _hits.Add(new HitRegion { Rect = rect, SeriesIndex = seriesIndex, PointIndex = pointIndex, X = x, Y = y });
        }

        /// <summary>
        /// Finds the data point drawn under a point of the control, as of the last paint.
        /// </summary>
        /// <param name="pt">The point in client coordinates.</param>
        /// <returns>The point's series, index, values and value, or null when no data point is there.</returns>
        public HitTestInfo HitTest(Point pt)
        {
            var list = _series.List;
            for (int i = _hits.Count - 1; i >= 0; i--)
            {
                var hit = _hits[i];
                if (hit.Rect.Contains(pt.X, pt.Y) && hit.SeriesIndex >= 0 && hit.SeriesIndex < list.Count)
                {
                    return new HitTestInfo(list[hit.SeriesIndex] as Series, hit.PointIndex, hit.X, hit.Y);
                }
            }
            return null;
        }

        /// <summary>
        /// Raises the <see cref="RenderDataLabel"/> event.
        /// </summary>
        protected virtual void OnRenderDataLabel(RenderDataLabelEventArgs e)
        {
            var handler = RenderDataLabel;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Draws the chart.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var engine = new GdiRenderEngine(e.Graphics, Font, ForeColor))
            {
                Render(engine, ClientRectangle);
            }
        }

        private void OnSeriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Series s in e.NewItems)
                {
                    s.Chart = this;
                }
            }
            Invalidate();
        }

        private void Render(IRenderEngine engine, Rectangle bounds)
        {
            _hits.Clear();
            var list = _series.List;

            // axis ranges from the series values
            UpdateLimits(_axisX, list, 0);
            UpdateLimits(_axisY, list, 1);
            var axes = new List<Axis> { _axisX, _axisY };
            foreach (var provider in list.OfType<IAxesProvider>())
            {
                var more = provider.GetAxes();
                if (more != null)
                {
                    axes.AddRange(more.Cast<Axis>());
                }
            }

            // legend on the right
            var legend = new List<KeyValuePair<_Style, string>>();
            foreach (var s in list)
            {
                for (int i = 0; i < s.GetLegendItemLength(); i++)
                {
                    legend.Add(new KeyValuePair<_Style, string>(s.GetLegendItemStyle(i), s.GetLegendItemName(i) ?? string.Empty));
                }
            }
            double legendWidth = legend.Count == 0 ? 0 : legend.Max(item => engine.MeasureString(item.Value).Width) + Swatch + 3 * 4;
            var inner = new _Rect(bounds.Left + Gap, bounds.Top + Gap, bounds.Width - 2 * Gap - legendWidth, bounds.Height - 2 * Gap);

            // plot area inside the axes; the axes stack outwards on each side
            var size = new Dictionary<Axis, double>();
            var sides = new double[4];
            foreach (var axis in axes)
            {
                size[axis] = axis.Measure(engine, (axis.AxisType == AxisType.X ? inner.Height : inner.Width) / 3);
                sides[(int)axis.Position] += size[axis];
            }
            _plotRect = new _Rect(inner.Left + sides[(int)Position.Left], inner.Top + sides[(int)Position.Top],
                Math.Max(1, inner.Width - sides[(int)Position.Left] - sides[(int)Position.Right]),
                Math.Max(1, inner.Height - sides[(int)Position.Top] - sides[(int)Position.Bottom]));
            var p = _plotRect;
            var offset = new double[4];
            foreach (var axis in axes)
            {
                double h = size[axis], o = offset[(int)axis.Position];
                offset[(int)axis.Position] += h;
                switch (axis.Position)
                {
                    case Position.Left: axis.Rect = new _Rect(p.Left - o - h, p.Top, h, p.Height); break;
                    case Position.Right: axis.Rect = new _Rect(p.Right + o, p.Top, h, p.Height); break;
                    case Position.Top: axis.Rect = new _Rect(p.Left, p.Top - o - h, p.Width, h); break;
                    default: axis.Rect = new _Rect(p.Left, p.Bottom + o, p.Width, h); break;
                }
            }

            // series, then their data labels
            foreach (var s in list.OfType<Series>())
            {
                s.OnRendering(engine);
            }
            if (_dataLabelFormat != null)
            {
                foreach (var hit in _hits.ToList())
                {
                    var s = (Series)list[hit.SeriesIndex];
                    var value = s.GetItem(hit.PointIndex);
                    var center = new PointF((float)(hit.Rect.Left + hit.Rect.Width / 2), (float)(hit.Rect.Top + hit.Rect.Height / 2));
                    var e = new RenderDataLabelEventArgs(engine, string.Format(CultureInfo.CurrentCulture, _dataLabelFormat, value), s, hit.PointIndex, center);
                    OnRenderDataLabel(e);
                    if (!string.IsNullOrEmpty(e.Text))
                    {
                        var ts = engine.MeasureString(e.Text);
                        engine.DrawString(e.Text, center.X - ts.Width / 2, center.Y - ts.Height / 2);
                    }
                }
            }

            engine.SetFill(null);
            engine.SetStroke(Color.Gray.ToArgb());
            engine.DrawRect(p.Left, p.Top, p.Width, p.Height);
            foreach (var axis in axes)
            {
                axis.Render(engine);
            }

            // legend items: a swatch and the name
            double y = inner.Top;
            foreach (var item in legend)
            {
                double x = inner.Right + Gap;
                var style = item.Key ?? new _Style();
                engine.SetFill(style.Fill);
                engine.SetStroke(style.Stroke);
                engine.DrawRect(x, y + 2, Swatch, Swatch);
                engine.DrawString(item.Value, x + Swatch + 4, y);
                y += Math.Max(Swatch + 4, engine.MeasureString(item.Value).Height);
            }
        }

        private static void UpdateLimits(IAxis axis, IList<ISeries> list, int dim)
        {
            double min = double.NaN, max = double.NaN;
            foreach (var s in list)
            {
                var values = s.GetValues(dim);
                if (values != null && values.Length > 0)
                {
                    min = double.IsNaN(min) ? values.Min() : Math.Min(min, values.Min());
                    max = double.IsNaN(max) ? values.Max() : Math.Max(max, values.Max());
                }
            }
            axis.UpdateActualLimits(DataType.Numeric, double.IsNaN(min) ? 0 : min, double.IsNaN(max) ? 1 : max, null, null);
        }

        private struct HitRegion
        {
            public _Rect Rect;
            public int SeriesIndex, PointIndex;
            public double X, Y;
        }
    }
}

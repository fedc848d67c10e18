/*
 * Axis that shows a gradient color scale as a colored bar instead of tick marks. Its orientation
 * comes from Position, and its height grows to make room for the bar. Drawing goes to a
 * ColorAxisRenderer, which calls back into GetScale and CreateGradientBrush.
 */
using C1.Chart;
using C1.Win.Chart.Extended.Localization;

namespace C1.Win.Chart.Extended
{
    /// <summary>
    /// Specifies an axis to which <see cref="GradientColorScale"/> associates.
    /// </summary>
    public class ColorAxis : Axis, IColorAxis
    {
        ColorAxisRenderer _rend;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorAxis"/> class.
        /// </summary>
        public ColorAxis()
        {
            base.MajorTickMarks = TickMark.None;
            base.AxisLine = false;
            // TickLength also sets the bar thickness: the renderer draws bands TickLength - 4 = 8
            // thick.
            base.TickLength = 12;

            _rend = new ColorAxisRenderer(this);
        }

        /// <summary>
        /// Gets the axis type.
        /// </summary>
        [C1Description("ColorAxis.AxisType", "Gets the axis type.")]
        override public AxisType AxisType
        {
            get
            {
                return (Position == Position.Left || Position == Position.Right) ? AxisType.Y : AxisType.X;
            }
        }

        /// <summary>
        /// GradientColorScale assigns this whenever its axis is requested through IColorScale.Axis.
        /// </summary>
        internal GradientColorScale Scale { get; set; }

        override protected double GetHeight(IRenderEngine engine, double maxWidth)
        {
            // Adds TickLength only when major tick marks are off, reserving room for the bar.
            return base.GetHeight(engine, maxWidth) + (MajorTickMarks == TickMark.None ? TickLength : 0);
        }

        void ICustomRendering.OnRendered(IRenderEngine engine)
        {
        }

        bool ICustomRendering.OnRendering(IRenderEngine engine)
        {
            return _rend.OnRendering(engine);
        }

        object IColorAxis.CreateGradientBrush(int clr1, int clr2, _Point pt1, _Point pt2, _Rect r)
        {
            // Unit points are scaled by Width + 1 and Height + 1. So (1,0) on a band at Left 10,
            // Width 50 maps to x = 61, one past the band's right edge.
            System.Drawing.Point p1 = new System.Drawing.Point((int)(r.Left + (r.Width + 1) * pt1.X), (int)(r.Top + (r.Height + 1) * pt1.Y));
            System.Drawing.Point p2 = new System.Drawing.Point((int)(r.Left + (r.Width + 1) * pt2.X), (int)(r.Top + (r.Height + 1) * pt2.Y));
            return new System.Drawing.Drawing2D.LinearGradientBrush(p1, p2, System.Drawing.Color.FromArgb(clr1), System.Drawing.Color.FromArgb(clr2));
        }

        IColorScale IColorAxis.GetScale()
        {
            return Scale;
        }
    }
}

/*
 * Draws a color axis's gradient bar. Consecutive pairs of scale colors each fill one equal band of
 * the axis rectangle with a linear gradient, so the bands join into one strip.
 */
using System.Drawing.Drawing2D;

namespace C1.Chart
{
    internal class ColorAxisRenderer
    {
        IColorAxis ax;

        public ColorAxisRenderer(IColorAxis ax)
        {
            this.ax = ax;
        }

        public bool OnRendering(IRenderEngine engine)
        {
            // Only gradient scales are drawn. Any other scale, or fewer than two colors, leaves
            // the axis without a bar.
            var gScale = (ax.GetScale() as GradientColorScaleBase);
            var colors = gScale != null ? gScale.GetColors() : null;
            if(colors != null && colors.Count > 1)
            {
                var r = ax.Rect;
                // There are n bands for n + 1 colors. For example, 3 colors give 2 bands, each
                // r.Width / 2 long on an X axis.
                int n = colors.Count - 1;
                // Each band is inset 4 from the outer edge and is 4 thinner than TickLength.
                int shift = 4;
                for (int i = 0; i < n; i++)
                {
                    if (ax.AxisType == AxisType.X)
                    {
                        // Reversed mirrors the band order: with n = 2, band i = 0 lands in slot 1.
                        int j = ax.Reversed ? n - 1 - i : i;
                        var r1 = ax.Position == Position.Top
                            ? new _Rect(r.Left + j * r.Width / n, r.Top + shift, r.Width / n, ax.TickLength - shift)
                            : new _Rect(r.Left + j * r.Width / n, r.Bottom - ax.TickLength, r.Width / n, ax.TickLength - shift);
                        var pt1 = ax.Reversed ? new _Point(1, 0) : new _Point(0, 0);
                        var pt2 = ax.Reversed ? new _Point(0, 0) : new _Point(1, 0);
                        var b = ax.CreateGradientBrush(colors[i], colors[i + 1], pt1, pt2, r1);
                        engine.SetFill(b);
                        engine.SetStroke(null);
                        engine.DrawRect(r1.Left, r1.Top, r1.Width, r1.Height);
                    }
                    else
                    {
                        // Unreversed vertical slots run bottom-up, so the first colors sit lowest.
                        // The gradient points (0,1) to (0,0) likewise run upward within the band.
                        int j = ax.Reversed ? i : n - 1 - i;
                        var r1 = ax.Position == Position.Left
                            ? new _Rect(r.Left + shift, r.Top + j * r.Height / n, ax.TickLength - shift, r.Height / n)
                            : new _Rect(r.Right - ax.TickLength, r.Top + j * r.Height / n, ax.TickLength - shift, r.Height / n);
                        var pt1 = ax.Reversed ? new _Point(0, 0) : new _Point(0, 1);
                        var pt2 = ax.Reversed ? new _Point(0, 1) : new _Point(0, 0);
                        var b = ax.CreateGradientBrush(colors[i], colors[i + 1], pt1, pt2, r1);
                        engine.SetFill(b);
                        engine.SetStroke(null);
                        engine.DrawRect(r1.Left, r1.Top, r1.Width, r1.Height - 1);
                    }
                }
            }
            // Returns true whether or not a bar was drawn.
            return true;
        }
    }
}

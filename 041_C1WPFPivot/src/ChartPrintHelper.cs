using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// Prints a chart: a picture of it on a canvas.
    /// </summary>
    internal static class ChartPrintHelper
    {
        /// <summary>
        /// A canvas of <paramref name="bounds"/>' size holding a picture of the chart laid out to that size.
        /// </summary>
        internal static Canvas ChartToCanvas(FlexPivotChart chart, Rect bounds)
        {
            FrameworkElement element = chart._elementChart ?? (FrameworkElement)chart;
            element.Measure(bounds.Size);
            element.Arrange(bounds);
            var bitmap = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            var canvas = new Canvas { Width = bounds.Width, Height = bounds.Height };
            canvas.Children.Add(new Image { Source = bitmap, Width = bounds.Width, Height = bounds.Height });
            return canvas;
        }
    }
}

using System.Drawing;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Provides data for the FlexChart.RenderDataLabel event.
    /// </summary>
    public class RenderDataLabelEventArgs : RenderSymbolEventArgs
    {
        /// <summary>
        /// A text of the data labels. Its value can be modified.
        /// </summary>
        [C1Description("RenderDataLabelEventArgs.Text", "Data label text. It can be changed in event handler.")]
        public string Text
        {
            get;
            set;
        }
        internal RenderDataLabelEventArgs(IRenderEngine engine, string text, ISeries series, int index, PointF point) : base(engine, series as Series, index, point)
        {
            // Text starts as the label text the chart produced; a handler can replace it before
            // the label is drawn.
            Text = text;
        }
    }
}

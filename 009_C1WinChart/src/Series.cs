using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// The base of the chart's series: it holds the data source and draws itself in the chart's plot area.
    /// </summary>
    public class Series : ISeries, IStyleProvider, IDisposable
    {
        private object _dataSource;
        private string _bindingX;

        /// <summary>
        /// Gets the chart the series belongs to, or null when it is in none.
        /// </summary>
        [Browsable(false)]
        public IChart Chart { get; internal set; }

        /// <summary>
        /// Gets or sets the data source of the series.
        /// </summary>
        [C1Description("Series.DataSource", "Gets or sets the data source of the series.")]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the name of the property or column that holds the x-values.
        /// </summary>
        [C1Description("Series.BindingX", "Gets or sets the name of the property or column that holds the x-values.")]
        public string BindingX
        {
            get { return _bindingX; }
            set
            {
                _bindingX = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Redraws the chart of the series.
        /// </summary>
        protected void Invalidate()
        {
            var control = Chart as Control;
            if (control != null)
            {
                control.Invalidate();
            }
        }

        /// <summary>
        /// Draws the series; the chart calls it with the plot area laid out.
        /// </summary>
        /// <returns>True when the chart's standard rendering of the series type should follow.</returns>
        protected internal virtual bool OnRendering(IRenderEngine engine)
        {
            return true;
        }

        /// <summary>
        /// Gets the array of X (dim 0) or Y (dim 1) values.
        /// </summary>
        public virtual double[] GetValues(int dim)
        {
            return null;
        }

        /// <summary>
        /// Gets the chart type of the series, or null for the chart's own.
        /// </summary>
        protected virtual ChartType? GetChartType()
        {
            return null;
        }

        /// <summary>
        /// Gets the data value at the given index.
        /// </summary>
        protected internal virtual object GetItem(int i)
        {
            return null;
        }

        int ISeries.GetLegendItemLength()
        {
            return 0;
        }

        string ISeries.GetLegendItemName(int index)
        {
            return null;
        }

        _Style ISeries.GetLegendItemStyle(int index)
        {
            return null;
        }

        /// <summary>
        /// Releases the series from its chart; the collection calls it when the series is removed.
        /// </summary>
        public void Dispose()
        {
            Chart = null;
        }
    }
}

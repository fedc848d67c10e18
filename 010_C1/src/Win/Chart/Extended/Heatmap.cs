using C1.Chart;
using System;
using System.Collections.Generic;
using System.Linq;
using C1.Win.Chart.Extended.Localization;

namespace C1.Win.Chart.Extended
{
    /// <summary>
    /// Specifies a heatmap.
    /// </summary>
    public class Heatmap : Series, IHeatmap
    {
        /// <summary>
        /// The helper does all data reading, rendering and legend work; this class only stores the
        /// grid placement and forwards to it.
        /// </summary>
        private HeatmapHelper _helper;
        /// <summary>
        /// With start -0.5 and step 1, the cell for index k spans k-0.5 to k+0.5, so it is centred
        /// on the whole number k.
        /// </summary>
        private double _startX = -0.5, _startY = -0.5, _stepX = 1.0, _stepY = 1.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="Heatmap"/> class.
        /// </summary>
        public Heatmap()
        {
            _helper = new HeatmapHelper(this);
        }

        /// <summary>
        /// Gets or sets the starting data x-value. The default value is -0.5.
        /// </summary>
        [C1Description("Heatmap.StartX", "Gets or sets the starting data x-value. The default value is -0.5.")]
        public double StartX
        {
            get
            {
                return _startX;
            }
            set
            {
                // The change check avoids a redraw when the same value is assigned again.
                if (value != _startX)
                {
                    _startX = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting data y-value. The default value is -0.5.
        /// </summary>
        [C1Description("Heatmap.StartY", "Gets or sets the starting data y-value. The default value is -0.5.")]
        public double StartY
        {
            get
            {
                return _startY;
            }
            set
            {
                if (value != _startY)
                {
                    _startY = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the data step by x-coordinate. The default value is 1.
        /// </summary>
        [C1Description("Heatmap.StepX", "Gets or sets the data step by x-coordinate. The default value is 1.")]
        public double StepX
        {
            get
            {
                return _stepX;
            }
            set
            {
                if (value != _stepX)
                {
                    _stepX = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the data step by y-coordinate. The default value is 1.
        /// </summary>
        [C1Description("Heatmap.StepY", "Gets or sets the data step by y-coordinate. The default value is 1.")]
        public double StepY
        {
            get
            {
                return _stepY;
            }
            set
            {
                if (value != _stepY)
                {
                    _stepY = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color scale for the heatmap. The color scale defines trasformation from data value to color.
        /// </summary>
        [C1Description("Heatmap.ColorScale", "Gets or sets the color scale for the heatmap. The color scale defines trasformation from data value to color.")]
        public IColorScale ColorScale { get; set; }

        List<IAxis> IAxesProvider.GetAxes()
        {
            // Only a gradient scale with an Axis set supplies an axis; a discrete scale always
            // yields null here, so no colour bar is added.
            IColorAxis ca = ColorScale != null ? ColorScale.Axis : null;
            if (ca != null)
            {
                ((IAxis)ca).Chart = Chart;
                return new List<IAxis>() { (IAxis)ca };
            }
            return null;
        }

        override protected bool OnRendering(IRenderEngine engine)
        {
            // Returning false after drawing the cells suppresses the base Area rendering.
            _helper.RenderData(engine);
            return false;
        }

        /// <summary>
        /// Gets the array of X or Y values.
        /// </summary>
        /// <param name="dim">Zero-based index, where 0 belongs to X and 1 to Y.</param>
        /// <returns>Array of X or Y values.</returns>
        override public double[] GetValues(int dim)
        {
            return _helper.GetValues(dim);
        }

        int ISeries.GetLegendItemLength()
        {
            return _helper.GetLegendItemLength();
        }

        string ISeries.GetLegendItemName(int index)
        {
            return _helper.GetLegendItemName(index);
        }

        _Style ISeries.GetLegendItemStyle(int index)
        {
            return _helper.GetLegendItemStyle(index);
        }

        /// <summary>
        /// Area is reported as the chart type, but OnRendering never lets the base series draw it.
        /// </summary>
        override protected ChartType? GetChartType()
        {
            return ChartType.Area;
        }

        override protected object GetItem(int i)
        {
            return _helper.GetItem(i);
        }
    }
}

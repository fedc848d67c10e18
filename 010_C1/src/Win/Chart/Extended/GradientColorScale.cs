using C1.Chart;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C1.Win.Chart.Extended.Localization;

namespace C1.Win.Chart.Extended
{
    /// <summary>
    /// Defines gradient color scale for a heatmap based on a list of colors.
    /// </summary>
    public class GradientColorScale : GradientColorScaleBase, IColorScale
    {
        /// <summary>
        /// Get or sets the list of colors for the scale.
        /// </summary>
        [C1Description("GradientColorScale.Colors", "Get or sets the list of colors for the scale.")]
        public List<Color> Colors { get; set; }

        /// <summary>
        /// Gets or sets the color axis for the scale.
        /// </summary>
        [C1Description("GradientColorScale.Axis", "Gets or sets the color axis for the scale.")]
        public ColorAxis Axis { get; set; }

        IColorAxis IColorScale.Axis
        {
            get
            {                
                // Reading the axis ties it to this scale and copies Min and Max into its limits,
                // so the bar labels match the colour mapping; changes to Min or Max take effect on
                // the next read.
                if (Axis != null)
                {
                    Axis.Scale = this;
                    ((IAxis)Axis).UpdateActualLimits(DataType.Numeric, Min, Max, null, null);
                }
                return Axis;
            }
        }

        override protected internal IList<int> GetColors()
        {
            if (Colors == null)
            {
                return null;
            }
            // Colours become ARGB integers because the shared scale code interpolates on integers.
            return Colors.Select(c => c.ToArgb()).ToList();
        }
    }
}

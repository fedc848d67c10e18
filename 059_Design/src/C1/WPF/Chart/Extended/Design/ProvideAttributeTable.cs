[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Chart.Extended.Design.ProvideAttributeTable))]

namespace C1.WPF.Chart.Extended.Design
{
    /// <summary>
    /// The override only hides properties with NoBrowsable calls; the base class builds the
    /// designer attribute table.
    /// </summary>
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        /// <summary>
        /// Add some Hook in this method, you can manually set the <see cref="System.ComponentModel.BrowsableAttribute"/> on some property.
        /// </summary>
        protected override void AttributeTableHook()
        {
            // Hide some properties.
            // One Parameter
            NoBrowsable("TrendLine");
            // Each name is a separate entry, so every one of these series or analysis properties
            // must be listed to be hidden.
            NoBrowsable("MovingAverage");
            NoBrowsable("YFunctionSeries");
            NoBrowsable("ParametricFunctionSeries");
        }
    }
}

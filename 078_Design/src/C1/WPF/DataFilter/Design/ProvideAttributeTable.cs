namespace C1.WPF.DataFilter.Design
{
    /// <summary>
    /// Represents the class that provides an attribute to the Visual Studio Designer.
    /// </summary>
    public class ProvideAttributeTable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProvideAttributeTable"/> class.
        /// </summary>
        public ProvideAttributeTable()
        {
        }

    }
}
#pragma warning restore 1591

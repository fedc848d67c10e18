namespace C1.WPF.VisualStudio.Design
{
    using Microsoft.VisualStudio.DesignTools.Extensibility;
    using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

    /// <summary>
    /// Provides a list of attributes to be applied to dependency property metadata or other platform
    /// entries. 
    /// </summary>
    public class ProvideAttributeTable : IProvideAttributeTable
    {
#pragma warning disable CA1810 // Initialize reference type static fields inline
        static ProvideAttributeTable()
#pragma warning restore CA1810 // Initialize reference type static fields inline
        {
        }

        /// <summary>
        /// Gets the attribute table
        /// </summary>
        public AttributeTable AttributeTable
        {
            // Each read builds a fresh table, so callers get a separate instance every time.
            get
            {
                var builder = new AttributeTableBuilder();
                this.SetupThemeTypes(builder);

                return builder.CreateTable();
            }
        }
        
        private void SetupThemeTypes(AttributeTableBuilder builder)
        {
            // The theme type is named by a string rather than typeof, so this assembly needs no
            // compile-time reference to it. ToolboxBrowsableAttribute.No keeps it out of the
            // toolbox.
            builder.AddCustomAttributes(
                "C1.WPF.Theming.ExpressionLight." + "C1ThemeExpressionLight",
                ToolboxBrowsableAttribute.No);
        }
    }
}

/*
 * Supplies design-time metadata to the Visual Studio designer: the assembly-level ProvideMetadata
 * attribute names this provider, and each read of AttributeTable builds a new table that hides one
 * type from the toolbox.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
    /// <summary>
    /// Class provides metadata for the design-time.
    /// </summary>
    public class ProvideAttributeTable : IProvideAttributeTable
    {
        /// <summary>
        /// Get the table containing attribute information.
        /// </summary>
        public AttributeTable AttributeTable
        {
            get
            {
                AttributeTableBuilder builder = new AttributeTableBuilder();
                // The type is named by a string, so a misspelled or renamed type is not caught at
                // compile time.
                builder.AddCustomAttributes("C1.WPF.Theming.Material.C1ThemeMaterial", ToolboxBrowsableAttribute.No);
                return builder.CreateTable();
            }
        }
    }
}

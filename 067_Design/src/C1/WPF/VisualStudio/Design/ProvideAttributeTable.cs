/*
 * Hides the C1ThemeMaterialDark type from the Visual Studio designer toolbox. The assembly-level
 * ProvideMetadata attribute names the provider class, whose AttributeTable getter builds a fresh
 * table on each read.
 */
using C1.WPF.Theming.MaterialDark;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
    public class ProvideAttributeTable : IProvideAttributeTable
    {
        public AttributeTable AttributeTable
        {
            get
            {
                var builder = new AttributeTableBuilder();
                // Targets the type by its full name string rather than the Type object.
                builder.AddCustomAttributes(
                  typeof(C1ThemeMaterialDark).FullName, ToolboxBrowsableAttribute.No);
                return builder.CreateTable();
            }
        }
    }
}

/*
 * Supplies design-time metadata to the Visual Studio designer: the assembly attribute points the
 * designer at this provider, whose AttributeTable getter builds a table marking the C1Theme type
 * as not browsable in the toolbox.
 */
[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
    using Microsoft.VisualStudio.DesignTools.Extensibility;
    using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

    public class ProvideAttributeTable : IProvideAttributeTable
    {
        public AttributeTable AttributeTable
        {
            get
            {
                // Each get builds a new table; nothing is cached between calls.
                AttributeTableBuilder builder = new AttributeTableBuilder();

                // Hide component from the toolbox
                builder.AddCustomAttributes("C1.WPF.Theming.C1Theme", new System.Attribute[] { ToolboxBrowsableAttribute.No });

                return builder.CreateTable();
            }
        }
    }
}

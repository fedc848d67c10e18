/*
 * Supplies design-time metadata to the Visual Studio WPF designer. The assembly-level
 * ProvideMetadata attribute points the designer at this class, and its AttributeTable getter hides
 * four Office2016 theme types from the toolbox.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
    public class ProvideAttributeTable : IProvideAttributeTable
    {
        static ProvideAttributeTable()
        {
        }

        public AttributeTable AttributeTable
        {
            get
            {
                // Each read of the property builds a fresh table, because nothing is cached
                // between calls.
                var builder = new AttributeTableBuilder();

                // Types are named by full string, so the compiler cannot catch a misspelled or
                // renamed type.
                builder.AddCustomAttributes("C1.WPF.Theming.Office2016.C1ThemeOffice2016Base", ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes("C1.WPF.Theming.Office2016.C1ThemeOffice2016Colorful", ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes("C1.WPF.Theming.Office2016.C1ThemeOffice2016DarkGray", ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes("C1.WPF.Theming.Office2016.C1ThemeOffice2016White", ToolboxBrowsableAttribute.No);
                
                return builder.CreateTable();
            }
        }
    }
}

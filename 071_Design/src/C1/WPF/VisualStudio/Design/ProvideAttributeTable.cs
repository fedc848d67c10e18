/*
 * Supplies Visual Studio designer metadata that keeps four Office 2010 theme classes out of the
 * toolbox. The assembly-level ProvideMetadata attribute points the designer to this class, which
 * reads AttributeTable to get the table.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Microsoft.VisualStudio.DesignTools.Extensibility;

namespace C1.WPF.VisualStudio.Design
{
    /// <summary>
    /// The attribute table provider.
    /// </summary>
    public class ProvideAttributeTable : IProvideAttributeTable
    {
        /// <summary>
        /// Gets the attribute table.
        /// </summary>
        /// <value>The attribute table.</value>
        public AttributeTable AttributeTable
        {
            // Each read builds a new builder and table; nothing is cached between calls.
            get
            {
                AttributeTableBuilder builder = new AttributeTableBuilder();
                // Types are named by full-name strings, so each string must match a theme class
                // name exactly.
                builder.AddCustomAttributes("C1.WPF.Theming.Office2010.C1ThemeOffice2010Base", ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes("C1.WPF.Theming.Office2010.C1ThemeOffice2010Black", ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes("C1.WPF.Theming.Office2010.C1ThemeOffice2010Blue", ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes("C1.WPF.Theming.Office2010.C1ThemeOffice2010Silver", ToolboxBrowsableAttribute.No);
                return builder.CreateTable();
            }
        }
    }
}

/*
 * Registers design-time metadata through the assembly-level ProvideMetadata attribute, so the
 * Visual Studio designer reads this class's table, which hides one theme type from the toolbox.
 */
using System.Windows;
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
                AttributeTableBuilder builder = new AttributeTableBuilder();
                // The type is named by string, so a misspelled name is not caught at compile time.
                builder.AddCustomAttributes("C1.WPF.Theming.ExpressionDark.C1ThemeExpressionDark", ToolboxBrowsableAttribute.No);
                return builder.CreateTable();
            }
        }
    }
}

/*
 * Registers design-time metadata with the WPF designer: the assembly attribute points the designer
 * at ProvideAttributeTable, whose table hides the MaterialDark theme type from the toolbox.
 */
using C1.WPF.Theming.MaterialDark;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using System;

[assembly: Microsoft.Windows.Design.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]
namespace C1.WPF.VisualStudio.Design
{
    public class ProvideAttributeTable : IProvideAttributeTable
    {
        public AttributeTable AttributeTable
        {
            get
            {
                // Each read of the property builds and returns a new table.
                var builder = new AttributeTableBuilder();
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.MaterialDark.C1ThemeMaterialDark), new Attribute[] { ToolboxBrowsableAttribute.No });
                return builder.CreateTable();
            }
        }
    }
}

/*
 * Gives the WPF designer an attribute table that hides the C1ThemeC1Blue type from the toolbox;
 * the assembly-level ProvideMetadata attribute names this class.
 */
using System;
using System.Windows;  

using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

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
                // Each read of the property builds a new table.
                AttributeTableBuilder builder = new AttributeTableBuilder();

                builder.AddCustomAttributes("C1.WPF.Theming.C1Blue.C1ThemeC1Blue", new Attribute[] { ToolboxBrowsableAttribute.No });

                return builder.CreateTable();
            }
        }
    }
}

/*
 * Supplies design-time metadata to the Visual Studio designer: the assembly-level ProvideMetadata
 * attribute points it at this class, whose AttributeTable getter builds a table that hides one
 * type, named by string, from the toolbox.
 */
using System;
using System.Windows;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
    /// <summary>
    /// Provide new meta data info about some type.
    /// </summary>
    public class ProvideAttributeTable : IProvideAttributeTable
    {

        public AttributeTable AttributeTable
        {
            get
            {
                // Each read of the property builds a new table, since nothing is cached between
                // calls.
                AttributeTableBuilder builder = new AttributeTableBuilder();

                // this theme not support desing time
                builder.AddCustomAttributes("C1.WPF.Theming.WhistlerBlue.C1ThemeWhistlerBlue", new Attribute[] { ToolboxBrowsableAttribute.No } );

                return builder.CreateTable();
            }
        }
    }
}

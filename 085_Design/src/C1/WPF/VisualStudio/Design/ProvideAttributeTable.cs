/*
 * Supplies design-time metadata to the WPF designer: the attribute table marks C1ThemeMaterial
 * with ToolboxBrowsableAttribute.No, so the designer leaves that type out of the toolbox.
 */
using System.Windows;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Model;
using Microsoft.Windows.Design.PropertyEditing;
using Microsoft.Windows.Design.Extensibility;
using C1.WPF.Theming.Material;
using System.Windows.Markup;

namespace C1.WPF.VisualStudio.Design
{
    public class ProvideAttributeTable :	IProvideAttributeTable
    {
        public AttributeTable AttributeTable
        {
            get {
                // A new builder and table are made on each read of the property, so no state is
                // kept between reads.
                AttributeTableBuilder builder = new AttributeTableBuilder();
                builder.AddCustomAttributes(typeof(C1ThemeMaterial), ToolboxBrowsableAttribute.No);

                return builder.CreateTable();
            }
        }

    }
}

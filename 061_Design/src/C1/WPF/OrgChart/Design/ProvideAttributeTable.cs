using System.ComponentModel;
using System.Windows;
using C1.WPF.OrgChart;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.OrgChart.Design.ProvideAttributeTable))]

namespace C1.WPF.OrgChart.Design
{
    /// <summary>
    /// Provides design-time metadata for assemblies used with Visual Studio.NET in design mode.
    /// </summary>
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {

        protected override void AttributeTableHook()
        {
            // The control is registered before its properties get attributes.
            Main("C1OrgChart");
            // Hides ChildNodes from the property grid so the child collection is not edited there.
            AddCustomAttributes("C1OrgChart", "ChildNodes", BrowsableAttribute.No);
            // StringConverter lets the Header property be typed as plain text in the property
            // grid.
            AddCustomAttributes("C1OrgChart", "Header", new TypeConverterAttribute(typeof(StringConverter)));
        }
    }
}

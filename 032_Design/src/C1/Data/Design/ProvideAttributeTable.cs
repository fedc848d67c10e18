/*
 * Design-time metadata: the assembly attribute names this class as provider, and its hook sets up
 * the main control entry before attaching converters.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.Data.Design.ProvideAttributeTable))]

namespace C1.Data.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            //create main control attribute table
            base.Main("C1DataSource", default(bool?));

            // Both filter properties get a StringConverter, so the designer converts their values
            // as strings.
            AddCustomAttributes("C1.Data.DataSource.FilterDescriptor", "IgnoredValue", new TypeConverterAttribute(typeof(StringConverter)));
            AddCustomAttributes("C1.Data.DataSource.FilterDescriptor", "Value", new TypeConverterAttribute(typeof(StringConverter)));
        }
    }
}

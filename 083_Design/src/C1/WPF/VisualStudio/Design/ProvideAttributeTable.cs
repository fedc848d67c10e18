/*
 * Registers this provider with the WPF designer, whose table marks the Office 2016 black theme
 * type as hidden from the toolbox.
 */
[assembly: Microsoft.Windows.Design.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design {
    using Microsoft.Windows.Design;
    using Microsoft.Windows.Design.Metadata;

    public class ProvideAttributeTable : IProvideAttributeTable {
        static ProvideAttributeTable() {
        }

        public AttributeTable AttributeTable {
            get {
                // Each read builds and returns a new table; nothing is cached between calls.
                AttributeTableBuilder builder1 = new AttributeTableBuilder();
                builder1.AddCustomAttributes(typeof(C1.WPF.Theming.Office2016.C1ThemeOffice2016Black), ToolboxBrowsableAttribute.No);
                return builder1.CreateTable();
            }
        }
    }
}

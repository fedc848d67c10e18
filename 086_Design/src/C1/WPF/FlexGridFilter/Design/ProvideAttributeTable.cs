/*
 * Registers design-time metadata by pointing the designer at ProvideAttributeTable, whose
 * AttributeTable getter builds a new table on each read that marks two control types, named by
 * full type name, as hidden from the toolbox.
 */
[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.FlexGridFilter.Design.ProvideAttributeTable))]

namespace C1.WPF.FlexGridFilter.Design {
    using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

    public class ProvideAttributeTable : IProvideAttributeTable {
        public AttributeTable AttributeTable {
            get {
                AttributeTableBuilder builder = new AttributeTableBuilder();
                HideClasses(
                    builder,
                    "C1.WPF.FlexGridFilter.ColumnFilterEditor",
                    "C1.WPF.FlexGridFilter.HyperlinkButton"
                );

                return builder.CreateTable();
            }
        }

        /// <summary>
        /// Each name passed gets its own ToolboxBrowsable No attribute; an empty list adds nothing.
        /// </summary>
        private void HideClasses(AttributeTableBuilder builder, params string[] types) {
            foreach (var type in types) {
                builder.AddCustomAttributes(type,
                  Microsoft.VisualStudio.DesignTools.Extensibility.ToolboxBrowsableAttribute.No);
            }
        }
    }
}

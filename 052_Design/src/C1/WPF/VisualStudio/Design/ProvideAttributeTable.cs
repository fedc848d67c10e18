using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design {
    /// <summary>
    /// Design time AttributeTable for C1 controls.
    /// </summary>
    public class ProvideAttributeTable : IProvideAttributeTable {
        /// <summary>
        /// Gets an attribute table containing design-time attributes.
        /// </summary>
        public AttributeTable AttributeTable {
            // A new table is built on every read, so each caller gets its own instance.
            get {
                var builder = new AttributeTableBuilder();
                // The type is named by a string, so a rename of the theme class silently stops
                // hiding it from the toolbox.
                builder.AddCustomAttributes("C1.WPF.Theming.ShinyBlue.C1ThemeShinyBlue", ToolboxBrowsableAttribute.No);

                return builder.CreateTable();
            }
        }
    }
}

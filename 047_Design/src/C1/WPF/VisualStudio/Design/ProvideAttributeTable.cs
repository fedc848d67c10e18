/*
 * Registers this class through the assembly-level ProvideMetadata attribute as the designer
 * metadata provider, whose table hides four theme classes from the Visual Studio toolbox.
 */
[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
    using Microsoft.VisualStudio.DesignTools.Extensibility;
    using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

	/// <summary>
    /// The attribute table of C1.WPF.Theming.Office2013 components.
    /// </summary>
    public class ProvideAttributeTable : IProvideAttributeTable
    {
        /// <summary>
        /// Gets the attribute table.
        /// </summary>
        public AttributeTable AttributeTable
        {
            get
            {
                // A new builder is created on each read of the property, so every call returns a
                // freshly built table rather than a cached one.
                AttributeTableBuilder builder = new AttributeTableBuilder();

                // Types are given as full-name strings rather than typeof, so the compiler does
                // not check these names.
                builder.AddCustomAttributes(
                    "C1.WPF.Theming.Office2013.C1ThemeOffice2013Base",
                    ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(
                    "C1.WPF.Theming.Office2013.C1ThemeOffice2013DarkGray",
                    ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(
                    "C1.WPF.Theming.Office2013.C1ThemeOffice2013LightGray",
                    ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(
                    "C1.WPF.Theming.Office2013.C1ThemeOffice2013White",
                    ToolboxBrowsableAttribute.No);

                // CreateTable packs the four registrations into the table the designer reads.
                return builder.CreateTable();
            }
        }
    }
}

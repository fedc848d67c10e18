using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using System;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
    /// <summary>
    /// Object for table attribute that used in the definition of 
    /// supplemental metadata used in the designer.
    /// </summary>
    public class ProvideAttributeTable : IProvideAttributeTable
    {

        /// <summary>
        /// Constructor initializes a new instance of the <see cref="ProvideAttributeTable"/> class.
        /// </summary>
        public ProvideAttributeTable()
        {
        }

        /// <summary>
        /// Gets the Attribute table.
        /// </summary>
        /// <value>
        /// The table of attribute data.
        /// </value>
        public AttributeTable AttributeTable
        {
            // Each read builds a fresh table rather than caching one instance.
            get
            {
                AttributeTableBuilder builder = new AttributeTableBuilder();

                // Metadata is keyed by the full type name string, so the theme assembly need not
                // be referenced here; a rename there silently stops this from applying.
                builder.AddCustomAttributes(
                    "C1.WPF.Theming.BureauBlack.C1ThemeBureauBlack",
                    new Attribute[] {
                        ToolboxBrowsableAttribute.No
                    }
                );
                // The builder is discarded after this, so the table is its only output.
                return builder.CreateTable();
            }
        }
    }
}

/*
 * Supplies design-time metadata to the WPF designer. The assembly-level ProvideMetadata attribute
 * points the designer at this class, and the designer then reads AttributeTable to get extra
 * attributes for the listed types. The getter marks the ribbon theme base class and nine concrete
 * ribbon theme classes with ToolboxBrowsableAttribute.No, which keeps them off the toolbox.
 */
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;

[assembly: Microsoft.Windows.Design.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
    /// <summary>
    /// Defines an extensibility object that provides
    /// an attribute table that contains design-time attribute metadata for the
    /// control.
    /// </summary>
    public class ProvideAttributeTable : IProvideAttributeTable
    {
        #region IProvideAttributeTable Members

        /// <summary>
        /// Gets an attribute table that contains design-time attribute metadata for the
        /// ribbon theme types.
        /// </summary>
        /// <returns>
        /// An attribute table that contains design-time metadata.
        /// </returns>
        public AttributeTable AttributeTable
        {
            // Each read builds a new builder and a new table, and nothing is cached, so repeated
            // reads return separate tables with the same contents.
            get
            {
                AttributeTableBuilder builder = new AttributeTableBuilder();
                // Each type is listed explicitly, so a ribbon theme type that is not added here
                // gets no entry from this table.
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonBase), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonCosmopolitan), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonCosmopolitanDark), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonOffice2013DarkGray), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonOffice2013LightGray), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonOffice2013White), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonOffice2016Black), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonOffice2016Colorful), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonOffice2016DarkGray), ToolboxBrowsableAttribute.No);
                builder.AddCustomAttributes(typeof(C1.WPF.Theming.Ribbon.C1ThemeRibbonOffice2016White), ToolboxBrowsableAttribute.No);

                // All AddCustomAttributes calls must come before this call for their attributes to
                // be part of the returned table.
                return builder.CreateTable();
            }
        }
        #endregion
    }
}

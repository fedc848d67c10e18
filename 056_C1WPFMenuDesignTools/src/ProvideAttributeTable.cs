/*
 * Supplies Visual Studio design-time metadata for the menu controls: the assembly-level
 * ProvideMetadata attribute registers this class, and its hook attaches attributes to properties
 * named by type-name strings.
 */
using System.ComponentModel;
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Menu.DesignTools.ProvideAttributeTable))]

namespace C1.WPF.Menu.DesignTools
{
    public class ProvideAttributeTable : C1.WPF.Core.DesignTools.ProvideAttributeTableBase
    {
        #region non-public methods

        protected override void AttributeTableHook()
        {
            // StringConverter lets the designer edit Header as plain text.
            Builder.AddCustomAttributes("C1.WPF.Menu.C1MenuItem", "Header", new TypeConverterAttribute(typeof(StringConverter)));
            Builder.AddCustomAttributes("C1.WPF.Menu.C1MenuItem", "Items", new Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.NewItemTypesAttribute(new string[] { "C1.WPF.Menu.C1MenuItem", "C1.WPF.Menu.C1Separator" }));            
            // The menu and its items offer the same two child types, so nested submenus can hold
            // items and separators.
            Builder.AddCustomAttributes("C1.WPF.Menu.C1Menu", "Items", new Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.NewItemTypesAttribute(new string[] { "C1.WPF.Menu.C1MenuItem", "C1.WPF.Menu.C1Separator" }));
        }

        #endregion
    }
}

/*
 * Supplies design-time metadata for the grid control: the assembly-level ProvideMetadata attribute
 * names ProvideAttributeTable to the Visual Studio designer, and its hook adds attributes to grid
 * types through the inherited Builder.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using C1.WPF.Core.DesignTools;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Grid.DesignTools.ProvideAttributeTable))]

namespace C1.WPF.Grid.DesignTools
{
    using System.Windows;

    using System.ComponentModel.Design;
    using System.Diagnostics.CodeAnalysis;

    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            // Types are named by string, so a renamed or moved type is not caught at compile time.
            Builder.AddCustomAttributes("C1.WPF.Grid.FlexGrid", "Columns", CategoryAttributeEx.Common);
            // ToolboxBrowsable false keeps these four helper types out of the designer toolbox.
            Builder.AddCustomAttributes("C1.WPF.Grid.CheckListBehavior", new ToolboxBrowsableAttribute(false));
            Builder.AddCustomAttributes("C1.WPF.Grid.EmptyGridBehavior", new ToolboxBrowsableAttribute(false));
            Builder.AddCustomAttributes("C1.WPF.Grid.FlexGridDetailProvider", new ToolboxBrowsableAttribute(false));
            Builder.AddCustomAttributes("C1.WPF.Grid.FullTextFilterBehavior", new ToolboxBrowsableAttribute(false));
        }
    }
}

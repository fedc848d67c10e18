/*
 * Registers Visual Studio designer metadata for the data filter controls. The assembly-level
 * ProvideMetadata attribute points the designer at this class. Its override of the base hook adds
 * attributes through Builder, naming target types by string. One property of the filter control is
 * hidden, and six presenter types get toolbox visibility turned off.
 */
using System;
using System.ComponentModel;

using Microsoft.VisualStudio.DesignTools.Extensibility;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.DataFilter.DesignTools.ProvideAttributeTable))]

namespace C1.WPF.DataFilter.DesignTools
{
    public class ProvideAttributeTable : C1.WPF.Core.DesignTools.ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            // Four attributes together hide Filters from the property grid, from serialized
            // designer output and from IntelliSense, and mark it invisible at design time.
            Builder.AddCustomAttributes(
                "C1.WPF.DataFilter.C1DataFilter",
                "Filters", new Attribute[]
                {
                    new DesignTimeVisibleAttribute(false),
                    DesignerSerializationVisibilityAttribute.Hidden,
                    BrowsableAttribute.No,
                    new EditorBrowsableAttribute(EditorBrowsableState.Never)
                });

            // Type names are plain strings, so a rename or typo is not caught at compile time.
            Builder.AddCustomAttributes(
                "C1.WPF.DataFilter.BoolFilterPresenter", new Attribute[]
                {
                    new ToolboxBrowsableAttribute(false)
                });

            Builder.AddCustomAttributes(
                "C1.WPF.DataFilter.CheckListFilterPresenter", new Attribute[]
                {
                    new ToolboxBrowsableAttribute(false)
                });

            Builder.AddCustomAttributes(
                "C1.WPF.DataFilter.CustomFilterPresenter", new Attribute[]
                {
                    new ToolboxBrowsableAttribute(false)
                });

            Builder.AddCustomAttributes(
                "C1.WPF.DataFilter.RangeFilterPresenter", new Attribute[]
                {
                    new ToolboxBrowsableAttribute(false)
                });

            Builder.AddCustomAttributes(
                "C1.WPF.DataFilter.DateRangeFilterPresenter", new Attribute[]
                {
                    new ToolboxBrowsableAttribute(false)
                });

            // Each presenter, this last one included, needs its own call.
            Builder.AddCustomAttributes(
                "C1.WPF.DataFilter.NumericRangeFilterPresenter", new Attribute[]
                {
                    new ToolboxBrowsableAttribute(false)
                });
        }
    }
}

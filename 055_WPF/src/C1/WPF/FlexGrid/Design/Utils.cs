/*
 * Supplies design-time attributes for C1FlexGridGroupPanel through ProvideAttributeTable, which
 * the assembly-level ProvideMetadata attribute names; also adds a helper that builds lists by
 * runtime type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.FlexGrid.Design.ProvideAttributeTable))]

internal static class Utils
{
    internal static object CreateListOfType(this Type type)
    {
        // Closes List<> over the given type at runtime, so typeof(int) yields a new empty
        // List<int>, returned as object.
        return Activator.CreateInstance(typeof(List<>).MakeGenericType(new Type[] { type }));
    }
}

namespace C1.WPF.FlexGrid.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            // Each call names the panel by string; together they set its toolbox category, show it
            // in the toolbox and attach an about context-menu feature.
            AddCustomAttributes("C1FlexGridGroupPanel", new Attribute[] { new Microsoft.VisualStudio.DesignTools.Extensibility.ToolboxCategoryAttribute("VelteNor/Panels", false) });

            AddCustomAttributes("C1FlexGridGroupPanel",
                new Attribute[] { Microsoft.VisualStudio.DesignTools.Extensibility.ToolboxBrowsableAttribute.Yes });

            AddCustomAttributes("C1FlexGridGroupPanel",
                new Attribute[] { new Microsoft.VisualStudio.DesignTools.Extensibility.Features.FeatureAttribute(
                    typeof(C1.Design.AboutContextMenuProvider)) });
        }
    }
}

/*
 * Registers design-time metadata for the accordion expander: the assembly-level ProvideMetadata
 * attribute names this class, whose hook gives the control a description and puts three of its
 * properties into property-grid categories.
 */
using C1.WPF.Core.DesignTools;
using System.ComponentModel;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Accordion.DesignTools.ProvideAttributeTable))]

namespace C1.WPF.Accordion.DesignTools
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        #region ** overrider

        protected override void AttributeTableHook()
        {
            
            // Types and properties are named by string, so renaming them in the control compiles
            // but detaches these attributes.
            Builder.AddCustomAttributes("C1.WPF.Accordion.C1Expander", new DescriptionAttribute("Represents a control with a header and a collapsible/expandable content."));
            Builder.AddCustomAttributes("C1.WPF.Accordion.C1Expander", "ExpandDirection", new CategoryAttribute("Layout")); 
            Builder.AddCustomAttributes("C1.WPF.Accordion.C1Expander", "IsExpandable", new CategoryAttribute("Behavior")); 
            Builder.AddCustomAttributes("C1.WPF.Accordion.C1Expander", "IsExpanded", new CategoryAttribute("Behavior"));  
        }

        #endregion
    }
}

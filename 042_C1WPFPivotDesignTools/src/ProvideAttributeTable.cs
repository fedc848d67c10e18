/*
 * Supplies Visual Studio design-time metadata for the pivot controls, registered through the
 * assembly-level ProvideMetadata attribute that names this class. Its hook marks ten internal
 * helper types, such as option panels, editors and the draggable item, with
 * ToolboxBrowsable(false) so they stay out of the designer toolbox.
 */
using C1.WPF.Core.DesignTools;
using Microsoft.VisualStudio.DesignTools.Extensibility;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Pivot.DesignTools.ProvideAttributeTable))]

namespace C1.WPF.Pivot.DesignTools
{
	/// <summary>
	/// Inherits from ProvideAttributeTableBase and provides attributes for the 
	/// different controls within the assembly.
	/// </summary>
	public class ProvideAttributeTable : ProvideAttributeTableBase
	{
		/// <summary>
		/// Types are named by fully qualified strings rather than typeof, so renaming or moving any
		/// listed type silently stops its attribute from applying.
		/// </summary>
		protected override void AttributeTableHook()
		{
			
			Builder.AddCustomAttributes("C1.WPF.Pivot.PivotHeaderOptions", new ToolboxBrowsableAttribute(false));
			Builder.AddCustomAttributes("C1.WPF.Pivot.PrintPageTemplate", new ToolboxBrowsableAttribute(false));
			Builder.AddCustomAttributes("C1.WPF.Pivot.PivotContentOptions", new ToolboxBrowsableAttribute(false));
			Builder.AddCustomAttributes("C1.WPF.Pivot.C1FormatEditor", new ToolboxBrowsableAttribute(false));
			Builder.AddCustomAttributes("C1.WPF.Pivot.PivotFieldEditor", new ToolboxBrowsableAttribute(false));
			Builder.AddCustomAttributes("C1.WPF.Pivot.PivotFilterEditor", new ToolboxBrowsableAttribute(false));
			Builder.AddCustomAttributes("C1.WPF.Pivot.PivotMarginOptions", new ToolboxBrowsableAttribute(false));
			Builder.AddCustomAttributes("C1.WPF.Pivot.PivotReportOptions", new ToolboxBrowsableAttribute(false));
			Builder.AddCustomAttributes("C1.WPF.Pivot.CustomFilterEditor", new ToolboxBrowsableAttribute(false));
			// Any new helper type that should stay out of the toolbox needs its own line here.
			Builder.AddCustomAttributes("C1.WPF.Pivot.DraggableItem", new ToolboxBrowsableAttribute(false));
		}
	}
}

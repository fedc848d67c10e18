/*
 * Adds design-time metadata for the maps control: the assembly-level ProvideMetadata attribute
 * points the Visual Studio designer at this class, and its hook tags the Layers property so the
 * collection editor can offer five layer types.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using C1.WPF.Core.DesignTools;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Maps.DesignTools.ProvideAttributeTable))]


namespace C1.WPF.Maps.DesignTools
{
	public class ProvideAttributeTable : ProvideAttributeTableBase
	{
		protected override void AttributeTableHook()
		{
			// Types are named by string, so a misspelled name still compiles. Each call adds its
			// own NewItemTypesAttribute to the same Layers property, giving one new-item type per
			// call.
			base.Builder.AddCustomAttributes("C1.WPF.Maps.C1Maps", "Layers", new System.Attribute[] { new NewItemTypesAttribute("C1.WPF.Maps.MapItemsLayer") });
			base.Builder.AddCustomAttributes("C1.WPF.Maps.C1Maps", "Layers", new System.Attribute[] { new NewItemTypesAttribute("C1.WPF.Maps.MapTilesLayer") });
			base.Builder.AddCustomAttributes("C1.WPF.Maps.C1Maps", "Layers", new System.Attribute[] { new NewItemTypesAttribute("C1.WPF.Maps.MapVirtualLayer") });
			base.Builder.AddCustomAttributes("C1.WPF.Maps.C1Maps", "Layers", new System.Attribute[] { new NewItemTypesAttribute("C1.WPF.Maps.VectorLayer") });
			base.Builder.AddCustomAttributes("C1.WPF.Maps.C1Maps", "Layers", new System.Attribute[] { new NewItemTypesAttribute("C1.WPF.Maps.MapToolsLayer") });
		}
	}
}

/*
 * Supplies Visual Studio designer metadata that hides the Cosmopolitan theme type from the
 * toolbox; the assembly-level attribute below points the designer at ProvideAttributeTable, whose
 * getter builds that table.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
	public class ProvideAttributeTable : IProvideAttributeTable
	{
		public AttributeTable AttributeTable
		{
			get
			{
				AttributeTableBuilder builder = new AttributeTableBuilder();
				// The target type is named by string, so this assembly needs no reference to it,
				// and no compile-time check confirms the name.
				builder.AddCustomAttributes("C1.WPF.Theming.Cosmopolitan.C1ThemeCosmopolitan", ToolboxBrowsableAttribute.No);

				return builder.CreateTable();
			}
		}
	}
}

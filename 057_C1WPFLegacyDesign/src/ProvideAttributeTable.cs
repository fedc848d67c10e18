/*
 * Declares this class as the assembly's design-time metadata provider and passes two control names
 * to Part.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Legacy.Design.ProvideAttributeTable))]

namespace C1.WPF.Legacy.Design
{
	public class ProvideAttributeTable : ProvideAttributeTableBase
	{
		protected override void AttributeTableHook()
		{
			// Each call hands Part one control name as a plain string.
			Part("C1Cube");
			Part("C1CubePanel");
		}
	}
}

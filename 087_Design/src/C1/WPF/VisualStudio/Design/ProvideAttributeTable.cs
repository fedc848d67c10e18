using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
	/// <summary>
	/// Provides information about controls for Visual Studio toolbox.
	/// </summary>
	/// <remarks>
	/// This class implements <see cref="IProvideAttributeTable"/>
	/// interface to extend the standard metadata attributes.
	/// </remarks>
	public class ProvideAttributeTable : IProvideAttributeTable
	{
		/// <summary>
		/// Returns attribute table.
		/// </summary>
		public AttributeTable AttributeTable
		{
			// A new builder and table are made on every read, so each access returns a separate
			// table instance.
			get
			{
				AttributeTableBuilder tableBuilder = new AttributeTableBuilder();

				// The type is named by string, so the design assembly needs no reference to it; a
				// renamed theme class would silently stay visible in the toolbox.
				tableBuilder.AddCustomAttributes("C1.WPF.Theming.CosmopolitanDark.C1ThemeCosmopolitanDark", ToolboxBrowsableAttribute.No);
				return tableBuilder.CreateTable();
			}
		}
	}
}

/*
 * Registers this class through the assembly-level ProvideMetadata attribute as the designer
 * metadata provider, and its hook builds the table by passing two control names to Main and three
 * member names to NoBrowsable.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.FlexViewer.Design.ProvideAttributeTable))]

namespace C1.WPF.FlexViewer.Design
{
	public class ProvideAttributeTable : ProvideAttributeTableBase
	{
		protected override void AttributeTableHook()
		{
			Main("C1FlexViewer");
			Main("C1FlexViewerPane");

			NoBrowsable("MainToolbar");
			NoBrowsable("NotificationBar");
			NoBrowsable("SearchToolbar");
		}
	}
}

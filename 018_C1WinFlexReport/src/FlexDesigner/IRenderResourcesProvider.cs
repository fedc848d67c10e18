using System.Drawing;

namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// Gives the parts of the designer what they draw with.
	/// </summary>
	public interface IRenderResourcesProvider
	{
		DesignerTheme Theme { get; }

		Font CaptionFont { get; }
	}
}

using C1.Win.SuperTooltip;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// The HTML tooltip the editor shows under a word (an error, or an item's description).
	/// </summary>
	internal class SuperTooltipElement : C1SuperTooltipBase
	{
	}
}

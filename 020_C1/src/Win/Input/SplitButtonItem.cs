using System.ComponentModel;

namespace C1.Win.Input
{
	/// <summary>
	/// An item of a split button's drop-down.
	/// </summary>
	[ToolboxItem(false)]
	public class SplitButtonItem : Component
	{
		/// <summary>Gets or sets the text of the item.</summary>
		[DefaultValue("")]
		public string Text { get; set; } = "";
	}
}

using System.ComponentModel;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// A label that shows HTML text: formatted runs, images, tables and hyperlinks; clicking a link
	/// raises <see cref="C1SuperLabelBase.LinkClicked"/> with the link's address.
	/// </summary>
	[ToolboxItem(true)]
	public class C1SuperLabel : C1SuperLabelBase
	{
	}
}

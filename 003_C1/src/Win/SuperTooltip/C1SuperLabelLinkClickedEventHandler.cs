namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Represents the method that handles the LinkClicked event of a C1SuperLabel or C1SuperTooltip.
	/// </summary>
	public delegate void C1SuperLabelLinkClickedEventHandler(object sender, C1SuperLabelLinkClickedEventArgs e);
}

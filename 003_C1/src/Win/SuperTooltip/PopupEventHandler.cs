namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Represents the method that handles the Popup event of a C1SuperTooltip.
	/// </summary>
	public delegate void PopupEventHandler(object sender, PopupEventArgs e);
}

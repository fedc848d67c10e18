namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// Handles the editor's word hover events.
	/// </summary>
	internal delegate void WordLocationEventHandler(object sender, WordLocationEventArgs e);
}

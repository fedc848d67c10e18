namespace C1.Win.Input.View
{
	/// <summary>
	/// The view of a <see cref="C1Label"/>: styled content of text and icon.
	/// </summary>
	internal interface ILabelView : IContentView, IInputView
	{
	}
}

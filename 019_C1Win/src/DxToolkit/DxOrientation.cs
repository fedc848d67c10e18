namespace C1.Win.DxToolkit
{
	/// <summary>
	/// The axis along which a panel stacks its elements.
	/// </summary>
	internal enum DxOrientation
	{
		Horizontal,
		Vertical
	}
}

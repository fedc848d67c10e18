namespace C1.Win.Input.View
{
	/// <summary>
	/// The window messages the inner text box handles.
	/// </summary>
	internal static class WinMessageConstants
	{
		public const int WM_SETFOCUS = 0x0007;
		public const int WM_PAINT = 0x000F;
	}
}

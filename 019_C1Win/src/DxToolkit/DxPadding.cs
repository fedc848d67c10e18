namespace C1.Win.DxToolkit
{
	/// <summary>
	/// Inner spacing of a panel, in unscaled units.
	/// </summary>
	internal struct DxPadding
	{
		public float Left, Top, Right, Bottom;

		public DxPadding(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		/// <summary>
		/// Reads the sides scaled by <paramref name="k"/>; right-to-left swaps left and right.
		/// </summary>
		public void Read(out float left, out float top, out float right, out float bottom, float k, bool rtl)
		{
			left = (rtl ? Right : Left) * k;
			right = (rtl ? Left : Right) * k;
			top = Top * k;
			bottom = Bottom * k;
		}
	}
}

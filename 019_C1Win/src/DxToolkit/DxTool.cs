namespace C1.Win.DxToolkit
{
	/// <summary>
	/// Layout helpers shared by the Dx elements.
	/// </summary>
	internal static class DxTool
	{
		/// <summary>
		/// Mirrors a horizontal alignment for right-to-left layout: Near and Far swap.
		/// </summary>
		public static DxAlignment AdjustRtl(DxAlignment align, bool rtl)
		{
			if (rtl)
			{
				if (align == DxAlignment.Near)
					return DxAlignment.Far;
				if (align == DxAlignment.Far)
					return DxAlignment.Near;
			}
			return align;
		}

		/// <summary>
		/// A size in pixels, at least one pixel.
		/// </summary>
		public static float FixTo1(float value)
		{
			return value < 1f ? 1f : value;
		}
	}
}

namespace C1.WPF.Chart
{
	/// <summary>
	/// Specifies the supported image format for saving and rendering.
	/// </summary>
	public enum ImageFormat
	{
		/// <summary>
		/// Specifies the PNG image format. Available on all platforms.
		/// </summary>
		Png,
		/// <summary>
		/// Specifies the JPG image format. Available on all platforms.
		/// </summary>
		Jpeg,
		/// <summary>
		/// Specifies the BMP image format. Available on .NET 4.0/4.5/5.0 Desktop only. 
		/// </summary>
		Bmp,
		/// <summary>
		/// Specifies the SVG image format. Not available on Silverlight. 
		/// </summary>
		Svg
	}
}

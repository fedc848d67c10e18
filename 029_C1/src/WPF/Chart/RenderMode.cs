namespace C1.WPF.Chart
{
	/// <summary>
	/// Specifies how to render a C1Chart.
	/// </summary>
	public enum RenderMode
	{
		/// <summary>
		/// Default rendering mode is used.
		/// </summary>
		Default,
		/// <summary>
		/// Charts are rendered using C1 Libraries DirectX library.
		/// </summary>
		Direct2D
	}
}

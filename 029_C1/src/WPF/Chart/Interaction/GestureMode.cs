namespace C1.WPF.Chart.Interaction
{
	/// <summary>
	/// Specifies the area of the chart that receives pan and zoom gestures. 
	/// The default value is <see cref="XY"/>.
	/// </summary>
	public enum GestureMode
	{
		/// <summary>
		/// Specifies that no pan and zoom gestures are supported.
		/// </summary>
		None,
		/// <summary>
		/// Specifies that pan and zoom gestures are supported on the x-axis.
		/// </summary>
		X,
		/// <summary>
		/// Specifies that pan and zoom gestures are supported on the y-axis.
		/// </summary>
		Y,
		/// <summary>
		/// Specifies that pan and zoom gestures are supported on the entire plotting area.
		/// </summary>
		XY
	}
}

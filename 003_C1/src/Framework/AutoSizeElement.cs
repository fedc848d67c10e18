namespace C1.Framework
{
	/// <summary>
	/// How an <see cref="XView"/> sizes its element when the control is resized.
	/// </summary>
	public enum AutoSizeElement
	{
		/// <summary>The element keeps its size.</summary>
		None,
		/// <summary>The element takes the width of the control.</summary>
		Width,
		/// <summary>The element takes the height of the control.</summary>
		Height,
		/// <summary>The element takes the size of the control.</summary>
		Both
	}
}

using System.ComponentModel;
using System.Drawing;

namespace C1.Win.Document.Util
{

	/// <summary>
	/// Interface implemented by aggregated components (such as Cell in this case).
	/// <see cref="C1Cell"/>
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1Background
	{
		/// <summary>
		/// Background color.
		/// </summary>
		System.Drawing.Color GetColor();

		/// <summary>
		/// Background brush.
		/// </summary>
		C1Brush GetBrush();

		/// <summary>
		/// Background image.
		/// </summary>
		C1Image GetImage();

		/// <summary>
		/// Background image align attributes.
		/// </summary>
		IImageAlign GetImageAlign();
	}
}

using System.Drawing;

namespace C1.Win.Map
{
	/// <summary>
	/// The base class of the items that a <see cref="C1Map"/> draws over its layers, such as legends.
	/// </summary>
	public abstract class MapVisualItem : NotifyObject
	{
		/// <summary>
		/// Gets the rectangle the item was last drawn in.
		/// </summary>
		internal RectangleF Bounds { get; set; }

		internal abstract void Draw(Graphics g, C1Map map);
	}
}

/*
 * Builds a DxScrollBar by passing false to its base constructor, where DxVScrollBar passes true.
 */
using System.Drawing.Drawing2D;
using C1.Util.Win;

namespace C1.Win.DxToolkit
{
	internal class DxHScrollBar : DxScrollBar
	{
		public DxHScrollBar()
			: base(false)
		{

		}
	}
}

/*
 * Builds a DxScrollBar by passing true to its base constructor, where DxHScrollBar passes false.
 */
namespace C1.Win.DxToolkit
{
	internal class DxVScrollBar : DxScrollBar
	{
		public DxVScrollBar()
			: base(true)
		{

		}
	}
}

// Stand-in for C1.WPF.Grid's GridScaleMode: how a grid is scaled onto printed pages.
namespace C1.WPF.Grid
{
	public enum GridScaleMode
	{
		ActualSize,
		ShrinkToFit,
		FitPageWidth,
		FitPageHeight
	}
}

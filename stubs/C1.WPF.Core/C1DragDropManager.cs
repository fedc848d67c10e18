// Stand-in for C1.WPF.Core's C1DragDropManager.
namespace C1.WPF.Core
{
	public class C1DragDropManager
	{
	}
}

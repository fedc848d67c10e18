// Stand-in for C1.WPF.Ribbon's C1ToggleButtonTool: a tool strip toggle button.
using System.Windows.Controls.Primitives;

namespace C1.WPF.Ribbon
{
	public class C1ToggleButtonTool : ToggleButton
	{
	}
}

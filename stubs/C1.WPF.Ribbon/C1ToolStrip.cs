// Stand-in for C1.WPF.Ribbon's C1ToolStrip: a tool bar.
using System.Windows.Controls;

namespace C1.WPF.Ribbon
{
	public class C1ToolStrip : ToolBar
	{
	}
}

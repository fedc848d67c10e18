// Stand-in for C1.WPF.Ribbon's C1MenuTool: a tool strip drop-down menu.
using System.Windows.Controls;

namespace C1.WPF.Ribbon
{
	public class C1MenuTool : MenuItem
	{
	}
}

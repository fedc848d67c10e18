// Stand-in for C1.WPF.Ribbon's C1ButtonTool: a tool strip button.
using System.Windows.Controls;

namespace C1.WPF.Ribbon
{
	public class C1ButtonTool : Button
	{
	}
}

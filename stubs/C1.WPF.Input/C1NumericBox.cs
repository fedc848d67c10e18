// Stand-in for C1.WPF.Input's C1NumericBox: a number entry box.
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Input
{
	public class C1NumericBox : Control
	{
	}
}

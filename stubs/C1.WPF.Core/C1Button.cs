// Stand-in for C1.WPF.Core's C1Button: a clickable content control.
using System.Windows.Controls;

namespace C1.WPF.Core
{
	public class C1Button : Button
	{
	}
}

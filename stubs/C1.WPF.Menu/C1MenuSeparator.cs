// Stand-in for C1.WPF.Menu's C1MenuSeparator.
using System.Windows.Controls;

namespace C1.WPF.Menu
{
	public class C1MenuSeparator : Separator
	{
	}
}

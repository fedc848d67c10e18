// Stand-in for C1.WPF.TabControl's C1TabItem.
using System.Windows.Controls;

namespace C1.WPF.TabControl
{
	public class C1TabItem : TabItem
	{
	}
}

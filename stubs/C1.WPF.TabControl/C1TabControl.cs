// Stand-in for C1.WPF.TabControl's C1TabControl.
namespace C1.WPF.TabControl
{
	public class C1TabControl : System.Windows.Controls.TabControl
	{
	}
}

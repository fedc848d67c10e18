// Stand-in for C1.WPF.Menu's menus: plain WPF menus.
using System;
using System.Windows;
using System.Windows.Controls;
using C1.WPF.Core;

namespace C1.WPF.Menu
{
	public class C1Menu : System.Windows.Controls.Menu
	{
	}
}

// Stand-in for C1.WPF.Core's ViewEx: view helpers.
using System.ComponentModel;
using System.Windows;

namespace C1.WPF.Core
{
	public static class ViewEx
	{
		public static bool IsDesignTime(DependencyObject element)
		{
			return DesignerProperties.GetIsInDesignMode(element);
		}
	}
}

// Stand-in for C1.WPF.Core's Panel extensions.
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Core
{
	public static class PanelExtensions
	{
		public static void ClearChildren(this Panel panel)
		{
			panel.Children.Clear();
		}

		public static void AddChild(this Panel panel, UIElement child)
		{
			panel.Children.Add(child);
		}
	}
}

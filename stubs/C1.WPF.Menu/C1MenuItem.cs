// Stand-in for C1.WPF.Menu's C1MenuItem: a menu item whose Click names the item clicked.
using System;
using System.Windows;
using System.Windows.Controls;
using C1.WPF.Core;

namespace C1.WPF.Menu
{
	public class C1MenuItem : MenuItem
	{
		public new event EventHandler<SourcedEventArgs> Click;

		protected override void OnClick()
		{
			base.OnClick();
			if (Click != null)
				Click(this, new SourcedEventArgs(this));
		}
	}
}

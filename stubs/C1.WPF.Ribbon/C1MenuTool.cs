// Stand-in for C1.WPF.Ribbon's C1MenuTool: a tool strip drop-down menu of tools.
using System.Collections;
using System.Windows.Controls;

namespace C1.WPF.Ribbon
{
	public class C1MenuTool : MenuItem
	{
		/// <summary>Gets the tools of the menu.</summary>
		public IList Tools
		{
			get { return Items; }
		}
	}
}

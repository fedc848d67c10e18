// Stand-in for C1.WPF.Theming's C1ThemePart: one embedded XAML resource of an assembly.
using System.Reflection;

namespace C1.WPF.Theming
{
	public class C1ThemePart
	{
		public Assembly Assembly { get; set; }
		public string UriSource { get; set; }
	}
}

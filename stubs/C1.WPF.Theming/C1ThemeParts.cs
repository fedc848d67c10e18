// Stand-in for C1.WPF.Theming's C1ThemeParts: the XAML merged before and after a theme's shared styles.
using System.Collections.Generic;

namespace C1.WPF.Theming
{
	public class C1ThemeParts
	{
		public List<C1ThemePart> Before { get; set; }
		public List<C1ThemePart> After { get; set; }
	}
}

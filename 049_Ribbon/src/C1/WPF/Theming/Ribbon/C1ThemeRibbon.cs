/*
 * Defines a set of ribbon theme types built on C1Theme. C1ThemeRibbonBase passes the C1Theme
 * constructor its own assembly, the fixed names "RibbonBase" and "Ribbon", and a caller-supplied
 * assembly and overrides string. Each derived theme adds no members. Its parameterless constructor
 * only supplies that last pair: always the assembly of C1ThemeRibbonBase plus one embedded XAML
 * resource name. The themes therefore differ from one another only by that resource name.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Media3D;

namespace C1.WPF.Theming.Ribbon
{
	public class C1ThemeRibbonBase : C1Theme
	{
		/// <summary>
		/// Chains to the two-argument constructor with a null assembly and an empty overrides
		/// string, so the call to C1Theme is written in just one place.
		/// </summary>
		public C1ThemeRibbonBase()
			: this((Assembly)null, string.Empty)
		{
		}

		/// <summary>
		/// typeof(C1ThemeRibbonBase).Assembly fixes the first assembly to the one declaring this
		/// class, even when a subclass in another assembly calls this constructor; only the last
		/// two arguments vary.
		/// </summary>
		public C1ThemeRibbonBase(Assembly assembly, string overrides)
			: base(typeof(C1ThemeRibbonBase).Assembly, "RibbonBase", "Ribbon", assembly, overrides)
		{
		}
	}

	public class C1ThemeRibbonCosmopolitan : C1ThemeRibbonBase
	{
		/// <summary>
		/// The resource name is paired with the assembly of C1ThemeRibbonBase, not of this
		/// subclass; every theme below repeats this with its own XAML name.
		/// </summary>
		public C1ThemeRibbonCosmopolitan()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Cosmopolitan.xaml")
		{
		}
	}

	public class C1ThemeRibbonCosmopolitanDark : C1ThemeRibbonBase
	{
		public C1ThemeRibbonCosmopolitanDark()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.CosmopolitanDark.xaml")
		{
		}
	}

	public class C1ThemeRibbonOffice2013White : C1ThemeRibbonBase
	{
		public C1ThemeRibbonOffice2013White()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Office2013White.xaml")
		{
		}
	}

	public class C1ThemeRibbonOffice2013DarkGray : C1ThemeRibbonBase
	{
		public C1ThemeRibbonOffice2013DarkGray()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Office2013DarkGray.xaml")
		{
		}
	}

	public class C1ThemeRibbonOffice2013LightGray : C1ThemeRibbonBase
	{
		public C1ThemeRibbonOffice2013LightGray()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Office2013LightGray.xaml")
		{
		}
	}

	public class C1ThemeRibbonOffice2016Colorful : C1ThemeRibbonBase
	{
		public C1ThemeRibbonOffice2016Colorful()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Office2016Colorful.xaml")
		{
		}
	}

	public class C1ThemeRibbonOffice2016DarkGray : C1ThemeRibbonBase
	{
		public C1ThemeRibbonOffice2016DarkGray()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Office2016DarkGray.xaml")
		{
		}
	}

	public class C1ThemeRibbonOffice2016White : C1ThemeRibbonBase
	{
		public C1ThemeRibbonOffice2016White()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Office2016White.xaml")
		{
		}
	}

	public class C1ThemeRibbonOffice2016Black : C1ThemeRibbonBase
	{
		public C1ThemeRibbonOffice2016Black()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Office2016Black.xaml")
		{
		}
	}

	public class C1ThemeRibbonMaterial : C1ThemeRibbonBase
	{
		public C1ThemeRibbonMaterial()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.Material.xaml")
		{
		}
	}

	public class C1ThemeRibbonMaterialDark : C1ThemeRibbonBase
	{
		public C1ThemeRibbonMaterialDark()
			: base(typeof(C1ThemeRibbonBase).Assembly, "C1.WPF.Theming.Ribbon.MaterialDark.xaml")
		{
		}
	}
}

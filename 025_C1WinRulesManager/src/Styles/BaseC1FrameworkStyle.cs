using System.Runtime.CompilerServices;
using C1.Win.Themes;

namespace C1.Win.RulesManager.Styles
{
	/// <summary>
	/// The base of the rules manager's styles: C1.Win's <see cref="C1.Win.Themes.BaseC1FrameworkStyle"/>
	/// whose styled property accessors take the name of the calling property when none is given.
	/// </summary>
	public abstract class BaseC1FrameworkStyle : C1.Win.Themes.BaseC1FrameworkStyle
	{
		internal BaseC1FrameworkStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props)
			: base(provider, name, props)
		{
		}

		/// <summary>Gets the value of the styled property named like the calling property.</summary>
		protected internal object GetProperty([CallerMemberName] string name = null)
		{
			return base.GetProperty(name);
		}

		/// <summary>Sets the value of the styled property named like the calling property.</summary>
		protected internal void SetProperty(object value, [CallerMemberName] string name = null)
		{
			base.SetProperty(value, name);
		}
	}
}

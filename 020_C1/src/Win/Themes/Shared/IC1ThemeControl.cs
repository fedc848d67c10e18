using System.Reflection;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// Reserved for Internal Use.
	/// </summary>
	[ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal interface IC1ThemeControl
	{
		/// <summary>
		/// Called with the new theme object when the theme changes.
		/// </summary>
		void ThemeChanged(object theme);
	}
}

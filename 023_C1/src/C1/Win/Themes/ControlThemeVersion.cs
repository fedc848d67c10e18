using System.Reflection;
using C1.Win.Themes;

namespace C1.Win.Themes
{
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	class ControlThemeVersion
	{
		/// <summary>
		/// Current C1.Win.Themes assembly version (used to determine when the design-time theme needs to be updated).
		/// </summary>
		public static readonly string Current = "1.1 5.0.20141.20";

		/// <summary>
		/// The oldest version of C1.Win.Themes assembly that can be parsed (this is the first version that contains the ControlThemeVersion class).
		/// </summary>
		public static readonly string Min = "1.0 5.0.20133.12";
	}
}

using System;

namespace C1.Win.Map.Localization
{
	/// <summary>
	/// Design-time description that reads its text from DesignStrings by key.
	/// </summary>
	[AttributeUsage(AttributeTargets.All),
	System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		public C1DescriptionAttribute(string key, string description)
			: base(typeof(DesignStrings), key, description)
		{ ; }
	}
}

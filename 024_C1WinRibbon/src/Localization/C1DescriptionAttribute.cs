using System;

namespace C1.Win.Ribbon.Localization
{
	/// <summary>
	/// Design-time description that reads its text from the ribbon's Strings by key.
	/// </summary>
	[AttributeUsage(AttributeTargets.All),
	System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		public C1DescriptionAttribute(string key, string description)
			: base(typeof(C1.Win.Ribbon.Strings), key, description)
		{ ; }
	}
}

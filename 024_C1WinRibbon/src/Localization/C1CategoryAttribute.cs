using System;

namespace C1.Win.Ribbon.Localization
{
	/// <summary>
	/// Category attribute whose display name is looked up through the ribbon's Strings.
	/// </summary>
	[AttributeUsage(AttributeTargets.All),
	System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		public C1CategoryAttribute(string categoryName)
			: base(typeof(C1.Win.Ribbon.Strings), categoryName)
		{ ; }
	}
}

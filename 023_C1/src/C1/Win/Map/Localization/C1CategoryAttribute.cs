using System;

namespace C1.Win.Map.Localization
{
	/// <summary>
	/// Category attribute whose display name is looked up through DesignStrings.
	/// </summary>
	[AttributeUsage(AttributeTargets.All),
	System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		public C1CategoryAttribute(string categoryName)
			: base(typeof(DesignStrings), categoryName)
		{ ; }
	}
}

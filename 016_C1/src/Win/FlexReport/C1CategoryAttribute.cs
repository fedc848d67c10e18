using System;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// Property-grid category whose text comes from the report's <see cref="Strings"/> by key.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
	{
		public C1CategoryAttribute(string category)
			: base(typeof(Strings), category)
		{
		}
	}
}

using System;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// Property-grid description whose text comes from the report's <see cref="Strings"/> by key.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
	{
		public C1DescriptionAttribute(string key, string description)
			: base(typeof(Strings), key, description)
		{
		}
	}
}

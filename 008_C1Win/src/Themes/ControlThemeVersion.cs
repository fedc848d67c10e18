/*
 * Declares two fixed version strings as static read-only fields, Current and Min, and nothing
 * else.
 */
using SmartAssembly.Attributes;
using System.Reflection;

using C1.Win.Themes;

namespace C1.Win.Themes
{
	[Obfuscation(ApplyToMembers = true, Exclude = true)]
	[DoNotObfuscateType]
	internal class ControlThemeVersion
	{
		public static readonly string Current = "1.1 5.0.20141.20";
		public static readonly string Min = "1.0 5.0.20133.12";
	}
}

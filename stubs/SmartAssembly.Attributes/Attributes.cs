// Stand-in for SmartAssembly.Attributes (the obfuscator's marker attributes): markers only, nothing reads them here.
using System;

namespace SmartAssembly.Attributes
{
	/// <summary>Marks a member whose name the obfuscator keeps.</summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false)]
	public sealed class DoNotObfuscateAttribute : Attribute
	{
	}

	/// <summary>Marks a type whose name and members' names the obfuscator keeps.</summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false)]
	public sealed class DoNotObfuscateTypeAttribute : Attribute
	{
	}
}

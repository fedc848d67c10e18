/*
 * Declares an attribute, usable on any target and not inherited, that stores a single name string
 * passed to its constructor and exposes it read-only.
 */
using System;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.Util.Licensing {
	[AttributeUsage(AttributeTargets.All, Inherited = false)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1AboutNameAttribute : Attribute {
		String _aboutName;

		public C1AboutNameAttribute(String aboutName) {
			_aboutName = aboutName;
		}

		public String AboutName {
			get { return _aboutName; }
		}
	}
}

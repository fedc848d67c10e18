// Stand-in for C1.WPF.Core's ApplyTemplateHelper: checks the parts a control's template gives.
using System;

namespace C1.WPF.Core
{
	public static class ApplyTemplateHelper
	{
		/// <summary>
		/// Adds a line to <paramref name="errors"/> when a required part is missing or a part is not of <paramref name="type"/>.
		/// </summary>
		public static void VerifyTemplateChild(Type type, string kind, string name, object part, bool required, ref string errors)
		{
			if (part == null)
			{
				if (required)
					errors += string.Format("Missing {0} '{1}'.\n", kind, name);
			}
			else if (!type.IsInstanceOfType(part))
			{
				errors += string.Format("The {0} '{1}' must be of type {2}.\n", kind, name, type.Name);
			}
		}
	}
}

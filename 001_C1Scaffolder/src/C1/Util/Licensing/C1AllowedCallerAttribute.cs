using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace C1.Util.Licensing
{
	/// <summary>
	/// Names the callers that may use a signed assembly without a licence: each token holds ';'-separated parts
	/// that must occur in this order in the caller's assembly name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal sealed class C1AllowedCallerAttribute : Attribute
	{
		public C1AllowedCallerAttribute(params string[] tokens)
		{
			Tokens = tokens;
		}

		private string[] Tokens { get; set; }

		/// <summary>
		/// True when a caller from another assembly on the stack matches a token of this signed assembly.
		/// </summary>
		internal static bool IsAllowedAssembly()
		{
			Assembly ours = Assembly.GetExecutingAssembly();
			string[] tokens = ((C1AllowedCallerAttribute[])ours.GetCustomAttributes(typeof(C1AllowedCallerAttribute), false)).SelectMany(a => a.Tokens).ToArray();
			if (tokens.Length == 0 || ours.GetName().GetPublicKeyToken() == null || ours.GetName().GetPublicKeyToken().Length == 0)
				return false;
			foreach (StackFrame frame in new StackTrace().GetFrames()) {
				MethodBase method = frame.GetMethod();
				Assembly caller = method == null || method.ReflectedType == null ? null : method.ReflectedType.Assembly;
				if (caller == null || caller == ours)
					continue;
				string name = caller.FullName;
				foreach (string token in tokens) {
					int index = 0;
					foreach (string part in token.Split(';')) {
						index = name.IndexOf(part, index, StringComparison.OrdinalIgnoreCase);
						if (index < 0)
							break;
						index += part.Length;
					}
					if (index >= 0)
						return true;
				}
			}
			return false;
		}
	}
}

using System.Reflection;
using System.Resources;

namespace C1.Framework
{
	/// <summary>
	/// Looks up a resource text by its key in the resources of <typeparamref name="T"/> (its static
	/// ResourceManager property); a key with no text gives the key itself.
	/// </summary>
	internal class SR<T>
	{
		public static string GetString(string name)
		{
			var property = typeof(T).GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			var manager = property?.GetValue(null, null) as ResourceManager;
			return manager?.GetString(name) ?? name;
		}
	}
}

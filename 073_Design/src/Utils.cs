/*
 * Builds an empty generic list at runtime for an element type known only as a Type value.
 */
using System;
using System.Collections.Generic;

internal static class Utils
{
	/// <summary>
	/// For example, typeof(int).CreateListOfType() returns a new List&lt;int&gt; typed as object.
	/// </summary>
	internal static object CreateListOfType(this Type type)
	{
		return Activator.CreateInstance(typeof(List<>).MakeGenericType(new Type[] { type }));
	}
}

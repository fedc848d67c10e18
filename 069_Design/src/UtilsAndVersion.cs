/*
 * Builds an empty List<T> for a Type known only at runtime, returned as object, and holds a
 * constant version string.
 */
using System;
using System.Collections.Generic;


internal static class Utils
{
	internal static object CreateListOfType(this Type type)
	{
		var listGenericType = typeof(List<>);
		var listType = listGenericType.MakeGenericType(type);
		var listObj = Activator.CreateInstance(listType);
		return listObj;
	}
}

internal class VersionInfo
	{
		internal const string Version = "20203.727";

	}

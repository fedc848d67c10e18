using System;
using System.Collections.Generic;

/// <summary>
/// Utility methods for C1.WPF.FlexViewer.Design.
/// </summary>
internal static class Utils
{
	internal static object CreateListOfType(this Type type)
	{
		// For example, typeof(int) yields a new empty List<int>, returned as object so callers
		// need no generic type.
		return Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
	}
}
